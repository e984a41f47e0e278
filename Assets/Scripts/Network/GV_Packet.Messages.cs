/*
 * Builds the fixed-layout request packets and parses the responses for gifts, server notices,
 * server address lookup and in-app purchase registration. Each CS class writes a length field
 * equal to the whole packet size, its command code, and then its fields at fixed offsets into a
 * new zero-filled array exposed through Packet. Each SC class reads its fields starting at offset
 * 4, just past the header. Strings are UTF-8, cut to their field width or padded with zero bytes,
 * and integers use BitConverter's host byte order. The parsers check no lengths, so a short packet
 * makes BitConverter or Array.Copy throw.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;

using UnityEngine;									// Debug.Log

namespace Network
{
    public partial class GV_Packet
    {
        /// <summary>
        /// 사은품 1.2a
        /// </summary>
        public class CSRequestGift
        {

            /// <summary>
            /// Built once in the constructor and returned as-is by Packet, so callers get the same
            /// array every time.
            /// </summary>
            private byte[] _packet;

            /// <summary>
            /// Client Request
            /// </summary>
            /// <param name="ID"></param>
            /// <param name="gameID"></param>
            /// <param name="saleCode"></param>
            public CSRequestGift(string ID, int gameID, byte saleCode)
            {
                // 2 + 2 + 64 + 4 + 1 = 73 bytes: header, ID field, gameID and saleCode. The length
                // field stores all 73, header included.
                short length = sizeof(short) + sizeof(short) + LenUDID + sizeof(int) + sizeof(byte);
                short cmd = PG_CS_REQUEST_GIFT;
                int index = 0;

                _packet = new byte[length];
                BitConverter.GetBytes(length).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(cmd).CopyTo(_packet, index);
                index += sizeof(short);
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(ID);
                // An ID longer than 64 UTF-8 bytes is cut to 64, and a shorter one leaves the rest
                // of the field as zeros. A null ID throws from GetBytes.
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUDID));
                index += LenUDID;
                BitConverter.GetBytes(gameID).CopyTo(_packet, index);
                index += sizeof(int);
                // saleCode is the last byte, at offset 72.
                _packet[index] = saleCode;
                index += sizeof(byte);
            }

            public byte[] Packet
            {
                get { return _packet; }
            }
        }

        /// <summary>
        /// 사은품 정보
        /// </summary>
        public class SCRequestGift
        {
            /// <summary>
            /// Sum of the values of all type-0 records; records of other types are read past and
            /// dropped.
            /// </summary>
            public int gift_value;

            public SCRequestGift(byte[] packet)
            {
                int index = HeaderLength + HeaderCommand;
                // Offset 4, the byte GetAckFromHeader returns as the ack, is read here as the
                // record count, 0 to 255.
                byte num = packet[index];
                index++;
                gift_value = 0;

                // Each record is 8 bytes, an int type followed by an int value, starting at offset
                // 5. Example: count 3 with records (0, 100), (2, 7), (0, 50) gives gift_value 150.
                for (int i = 0; i < num; i++)
                {
                    int type = BitConverter.ToInt32(packet, index);
                    index += sizeof(int);
                    int value = BitConverter.ToInt32(packet, index);
                    index += sizeof(int);

                    if (type == 0)
                    {
                        gift_value += value;
                    }
                }
            }
        }

        public class CSGetExceptionMessage
        {
            private byte[] _packet;

            /// <summary>
            /// Client Request
            /// </summary>
            public CSGetExceptionMessage(int gameID, int ackNum)
            {
                // 2 + 2 + 4 + 4 = 12 bytes: header, gameID at offset 4 and ackNum at offset 8.
                short length = sizeof(short) + sizeof(short) + sizeof(int) + sizeof(int);
                short cmd = PG_CS_GET_EXCEPTION_MESSAGE;
                int index = 0;

                _packet = new byte[length];
                BitConverter.GetBytes(length).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(cmd).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(gameID).CopyTo(_packet, index);
                index += sizeof(int);
                BitConverter.GetBytes(ackNum).CopyTo(_packet, index);
            }

            public byte[] Packet
            {
                get { return _packet; }
            }
        }

        public class SCGetExceptionMessage
        {
            /// <summary>
            /// Fixed width of the message field, so a response must be at least 204 bytes or
            /// Array.Copy throws.
            /// </summary>
            private const short LenMessage = 200;
            public string Message { get; private set; }

            public SCGetExceptionMessage(byte[] packet)
            {
                int index = HeaderLength + HeaderCommand;

                byte[] temp = new byte[LenMessage];
                Array.Copy(packet, index, temp, 0, LenMessage);
                // Zero padding turns into spaces and Trim drops those at the ends, while zero
                // bytes between words remain as spaces.
                Message = System.Text.Encoding.UTF8.GetString(temp).Replace("\0", " ").Trim();
            }
        }

        /// <summary>
        /// Server Info(1.2n)
        /// </summary>
        public class CSGetServerInfo
        {
            private byte[] _packet;

            /// <summary>
            /// Client Request
            /// </summary>
            /// <param name="gameID"></param>
            /// <param name="phoneNumber"></param>
            public CSGetServerInfo(int gameID, string phoneNumber)
            {
                // 2 + 2 + 64 + 4 + 1 = 73 bytes. The writes put gameID at offset 4, the phone
                // number at 8 and a final byte at 72, an order different from this sum but with
                // the same total.
                short length = sizeof(short) + sizeof(short) + LenPhoneNumber + sizeof(int) + sizeof(byte);
                short cmd = PG_CS_GET_SERVER_INFO_V1;
                int index = 0;

                _packet = new byte[length];
                BitConverter.GetBytes(length).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(cmd).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(gameID).CopyTo(_packet, index);
                index += sizeof(int);
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(phoneNumber);
                // The phone number is cut to 64 UTF-8 bytes or zero-padded; a null value throws.
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenPhoneNumber));
                index += LenPhoneNumber;
                // The last byte is always written as 0.
                _packet[index] = 0;
                index++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }
        }

        /// <summary>
        /// 서버 정보
        /// </summary>
        public class SCGetServerInfo
        {
            /// <summary>
            /// Width of the address text field. The port follows it at offset 20, so a response
            /// needs at least 22 bytes.
            /// </summary>
            private const short LenIP = 16;

            public string IP { get; private set; }
            public short Port { get; private set; }

            public SCGetServerInfo(byte[] packet)
            {
                int index = HeaderLength + HeaderCommand;
                byte[] temp = new byte[LenIP];
                Array.Copy(packet, index, temp, 0, LenIP);
                index += LenIP;
                // Zero padding becomes spaces and Trim removes them, so a 9-character address
                // comes out without trailing padding.
                IP = System.Text.Encoding.UTF8.GetString(temp).Replace("\0", " ").Trim();
                // Read as a signed 16-bit value, so a port above 32767 comes back negative.
                Port = System.BitConverter.ToInt16(packet, index);
                index += sizeof(short);
            }
        }

        public class CSBuyItemAndroidRequest
        {
            /// <summary>
            /// Field widths local to this packet. The identifier fields use LenUUID,
            /// LenPhoneNumber, LenUDID and LenPhoneModel from GV_Packet.
            /// </summary>
            private const short LenAppVer = 10;
            private const short LenItemName = 40;
            private const short LenItemPaycode = 12;
            private const short LenLvStage = 20;

            private byte[] _packet;

            public CSBuyItemAndroidRequest(string UUID, string phoneNumber, string UDID, string phoneModel,
                string appVer, byte saleCode, int gameID, string itemName, string itemPaycode, int itemPrice, string lvStage, int curSlot, int lastBuySeq)
            {
                // Sum of all field widths, 315 bytes. Offsets: UUID 4, phone number 68, UDID 132,
                // model 196, app version 216, saleCode 226, gameID 227, item name 231, pay code
                // 271, price 283, stage 287, curSlot 307, lastBuySeq 311. Each term must stay in
                // step with the writes below.
                short length = HeaderLength + HeaderCommand + LenUUID + LenPhoneNumber + LenUDID + LenPhoneModel + LenAppVer + sizeof(byte) + sizeof(int) + LenItemName + LenItemPaycode + sizeof(int) + LenLvStage + sizeof(int) + sizeof(int);
                short cmd = PG_CS_BUY_ITEM_ANDROID_REQUEST_V3;
                int index = 0;

                _packet = new byte[length];
                BitConverter.GetBytes(length).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(cmd).CopyTo(_packet, index);
                index += sizeof(short);

                // UUID
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(UUID);
                // Every string field in this packet follows one rule: UTF-8, cut to the field
                // width in bytes or else zero-padded. A null argument throws.
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUUID));
                index += LenUUID;

                // phoneNumber
                temp = System.Text.Encoding.UTF8.GetBytes(phoneNumber);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenPhoneNumber));
                index += LenPhoneNumber;

                // UDID
                temp = System.Text.Encoding.UTF8.GetBytes(UDID);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUDID));
                index += LenUDID;

                // phoneModel
                temp = System.Text.Encoding.UTF8.GetBytes(phoneModel);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenPhoneModel));
                index += LenPhoneModel;

                // appVer
                temp = System.Text.Encoding.UTF8.GetBytes(appVer);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenAppVer));
                index += LenAppVer;

                // saleCode sits between the app version and gameID in this packet, unlike in
                // CSBuyItemReg.
                _packet[index] = saleCode;
                index++;

                BitConverter.GetBytes(gameID).CopyTo(_packet, index);
                index += sizeof(int);

                temp = System.Text.Encoding.UTF8.GetBytes(itemName);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenItemName));
                index += LenItemName;

                temp = System.Text.Encoding.UTF8.GetBytes(itemPaycode);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenItemPaycode));
                index += LenItemPaycode;

                BitConverter.GetBytes(itemPrice).CopyTo(_packet, index);
                index += sizeof(int);

                temp = System.Text.Encoding.UTF8.GetBytes(lvStage);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenLvStage));
                index += LenLvStage;

                BitConverter.GetBytes(curSlot).CopyTo(_packet, index);
                index += sizeof(int);
                // lastBuySeq is the final field, ending exactly at byte 315.
                BitConverter.GetBytes(lastBuySeq).CopyTo(_packet, index);
                index += sizeof(int);
            }

            public byte[] Packet
            {
                get { return _packet; }
            }
        }

        public class SCBuyItemAndroidRequest
        {
            /// <summary>
            /// Read as a 4-byte int directly after the header; a response shorter than 8 bytes
            /// throws.
            /// </summary>
            public int BuySeq { get; private set; }

            public SCBuyItemAndroidRequest(byte[] packet)
            {
                int index = HeaderLength + HeaderCommand;

                BuySeq = System.BitConverter.ToInt32(packet, index);
                index += sizeof(int);
            }
        }

        public class CSBuyItemAndroidResult
        {
            private byte[] _packet;

            public CSBuyItemAndroidResult(string UUID, string phoneNumber, string UDID, int gameID, int buySeq, byte result, int errCode, int subErrCode)
            {
                // 213 bytes in all. Offsets: UUID 4, phone number 68, UDID 132, gameID 196, buySeq
                // 200, result 204, errCode 205, subErrCode 209.
                short length = HeaderLength + HeaderCommand + LenUUID + LenPhoneNumber + LenUDID + sizeof(int) + sizeof(int) + sizeof(byte) + sizeof(int) + sizeof(int);
                short cmd = PG_CS_BUY_ITEM_ANDROID_RESULT_V3;
                int index = 0;

                _packet = new byte[length];
                BitConverter.GetBytes(length).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(cmd).CopyTo(_packet, index);
                index += sizeof(short);

                // UUID
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(UUID);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUUID));
                index += LenUUID;

                // phoneNumber
                temp = System.Text.Encoding.UTF8.GetBytes(phoneNumber);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenPhoneNumber));
                index += LenPhoneNumber;

                // UDID
                temp = System.Text.Encoding.UTF8.GetBytes(UDID);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUDID));
                index += LenUDID;

                BitConverter.GetBytes(gameID).CopyTo(_packet, index);
                index += sizeof(int);
                BitConverter.GetBytes(buySeq).CopyTo(_packet, index);
                index += sizeof(int);

                // result is a single byte, which puts the two error codes at offsets 205 and 209.
                _packet[index] = result;
                index++;

                BitConverter.GetBytes(errCode).CopyTo(_packet, index);
                index += sizeof(int);
                BitConverter.GetBytes(subErrCode).CopyTo(_packet, index);
                index += sizeof(int);
            }

            public byte[] Packet
            {
                get { return _packet; }
            }
        }

        /// <summary>
        ///  비동기 구조
        /// </summary>
        public class CSBuyItemReg
        {
            /// <summary>
            /// Widths for the fields that have no shared constant. The identifier fields use
            /// LenUUID, LenPhoneNumber, LenUDID and LenPhoneModel from GV_Packet.
            /// </summary>
            private const short LenAppVer = 10;
            private const short LenItemName = 40;
            private const short LenItemPaycode = 12;
            private const short LenLvStage = 20;
            private const short LenAppID = 20;

            private byte[] _packet;

            public CSBuyItemReg(string UUID, string phoneNumber, string UDID, string phoneModel, int gameID,
                string itemName, int itemPrice, string itemPaycode, byte saleCode, string appID, string appVer, string lvStage, int curSlot, byte companyCode)
            {
                // 332 bytes. Offsets: UUID 4, phone number 68, UDID 132, model 196, gameID 216,
                // item name 220, price 260, pay code 264, saleCode 276, app ID 277, app version
                // 297, stage 307, curSlot 327, companyCode 331. The field order differs from
                // CSBuyItemAndroidRequest.
                short length = HeaderLength + HeaderCommand + LenUUID + LenPhoneNumber + LenUDID + LenPhoneModel + sizeof(int) + LenItemName + sizeof(int) + LenItemPaycode + sizeof(byte) + LenAppID + LenAppVer + LenLvStage + sizeof(int) + sizeof(byte);
                short cmd = PG_CS_BUY_ITEM_REG_V3;
                int index = 0;

                _packet = new byte[length];
                BitConverter.GetBytes(length).CopyTo(_packet, index);
                index += sizeof(short);
                BitConverter.GetBytes(cmd).CopyTo(_packet, index);
                index += sizeof(short);

                // UUID
                byte[] temp = System.Text.Encoding.UTF8.GetBytes(UUID);
                // Same string rule as the other builders: UTF-8 cut to the field width or
                // zero-padded; a null value throws.
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUUID));
                index += LenUUID;

                // phoneNumber
                temp = System.Text.Encoding.UTF8.GetBytes(phoneNumber);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenPhoneNumber));
                index += LenPhoneNumber;

                // UDID
                temp = System.Text.Encoding.UTF8.GetBytes(UDID);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenUDID));
                index += LenUDID;

                // phoneModel
                temp = System.Text.Encoding.UTF8.GetBytes(phoneModel);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenPhoneModel));
                index += LenPhoneModel;

                BitConverter.GetBytes(gameID).CopyTo(_packet, index);
                index += sizeof(int);

                temp = System.Text.Encoding.UTF8.GetBytes(itemName);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenItemName));
                index += LenItemName;

                BitConverter.GetBytes(itemPrice).CopyTo(_packet, index);
                index += sizeof(int);

                temp = System.Text.Encoding.UTF8.GetBytes(itemPaycode);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenItemPaycode));
                index += LenItemPaycode;

                // saleCode comes after the pay code here, not after the app version as in
                // CSBuyItemAndroidRequest.
                _packet[index] = saleCode;
                index++;

                temp = System.Text.Encoding.UTF8.GetBytes(appID);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenAppID));
                index += LenAppID;

                temp = System.Text.Encoding.UTF8.GetBytes(appVer);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenAppVer));
                index += LenAppVer;

                temp = System.Text.Encoding.UTF8.GetBytes(lvStage);
                Array.Copy(temp, 0, _packet, index, Math.Min(temp.Length, LenLvStage));
                index += LenLvStage;

                BitConverter.GetBytes(curSlot).CopyTo(_packet, index);
                index += sizeof(int);

                // companyCode is the last byte, at offset 331.
                _packet[index] = companyCode;
                index++;
            }

            public byte[] Packet
            {
                get { return _packet; }
            }
        }
    }
}
