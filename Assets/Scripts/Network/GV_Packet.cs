/*
 * Holds the shared packet vocabulary: command codes for each request and response pair, the ack
 * codes a response carries, fixed byte widths for identifier strings, and helpers that read the
 * header. Every packet starts with a 2-byte length and a 2-byte command, written and read with
 * BitConverter in the host's byte order. EncodeBase64 rewrites a built packet so that its body
 * travels as Base64 text under a fresh header.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;

using UnityEngine;									// Debug.Log

namespace Network
{
    /// <summary>
    /// 기본 패킷
    /// </summary>
    public partial class GV_Packet
    {
        public const short LenUUID = 64;
        public const short LenUDID = 64;
        public const short LenPhoneNumber = 64;
        public const short LenPhoneModel = 20;

        /// <summary>
        /// 사은품 1.2a
        /// </summary>
        public const short PG_CS_REQUEST_GIFT = 0x0303;
        public const short PG_SC_REQUEST_GIFT = 0x0304;

        /// <summary>
        /// 서버 모니터 1.2e
        /// </summary>
        public const short PG_CS_GET_EXCEPTION_MESSAGE = 0x0104;
        public const short PG_SC_GET_EXCEPTION_MESSAGE = 0x0105;

        /// <summary>
        /// Server Info(1.2n)
        /// </summary>
        public const short PG_CS_GET_SERVER_INFO_V1 = 0x0108;
        public const short PG_SC_GET_SERVER_INFO_V1 = 0x0109;

        public const short PG_CS_BUY_ITEM_ANDROID_REQUEST_V3 = 0x0214;
        public const short PG_SC_BUY_ITEM_ANDROID_REQUEST_V3 = 0x0215;

        public const short PG_CS_BUY_ITEM_ANDROID_RESULT_V3 = 0x0216;
        public const short PG_SC_BUY_ITEM_ANDROID_RESULT_V3 = 0x0217;

        public const short PG_CS_BUY_ITEM_REG_V3 = 0x0212;
        public const short PG_SC_BUY_ITEM_REG_V3 = 0x0213;

        /// <summary>
        /// Packet Ack
        /// </summary>
        public const sbyte ACK_OK = 0x01;
        public const sbyte ACK_ERROR = -1;
        public const sbyte ACK_DB_ERROR = -2;
        public const sbyte ACK_NO_DATA = -3;
        public const sbyte ACK_INVALID_DATA = -4;
        public const sbyte ACK_EXCEED_DATA = -5;
        public const sbyte ACK_EXCEED_BUY_LIMIT_MONTH = -6;
        public const sbyte ACK_EXCEED_BUY_LIMIT_DAY = -7;
        public const sbyte ACK_DENY_CHARGE_USER = -8;
        public const sbyte ACK_DENY_CHARGE_IP = -9;
        public const sbyte ACK_EXCEED_DATA_PAY = -10;

        /// <summary>
        /// The ack codes as a type. A reply's first data byte, at offset 4, is its ack, and its parser
        /// also starts reading there (the server address text, the BuySeq, the gift record count):
        /// success is that byte when it is '1' (0x31).
        /// </summary>
        public enum ACK_TYPE : sbyte
        {
            ACK_SUCCESS = 0x31
        }

        /// <summary>
        /// Byte widths of the two header fields, so a packet body always starts at offset 4.
        /// </summary>
        public const short HeaderLength = 2;
        public const short HeaderCommand = 2;

        public static short GetLengthFromHeader(byte[] packet)
        {
            return System.BitConverter.ToInt16(packet, 0);
        }

        public static short GetCommandFromHeader(byte[] packet)
        {
            return System.BitConverter.ToInt16(packet, HeaderLength);
        }

        /// <summary>
        /// The ack is the first byte after the header, read as signed so it compares against ACK_OK
        /// and the negative ACK_ codes.
        /// </summary>
        public static sbyte GetAckFromHeader(byte[] packet)
        {
            return (sbyte)packet[HeaderLength + HeaderCommand];
        }

        /// <summary>
        /// Keeps the command, Base64-encodes everything after the four header bytes, and writes a
        /// new header in front of the ASCII text. Example: a 12-byte packet has an 8-byte body,
        /// which encodes to 12 characters, giving a 16-byte result whose length field says 12.
        /// </summary>
        public static byte[] EncodeBase64(byte[] srcPacket)
        {
            short cmd = GetCommandFromHeader(srcPacket);
            int srcLength = srcPacket.Length - HeaderLength - HeaderCommand;
            byte[] srcBuf = new byte[srcLength];
            Array.Copy(srcPacket, HeaderLength + HeaderCommand, srcBuf, 0, srcLength);
            byte[] temp = System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(srcBuf));

            int index = 0;
            // Unlike the request builders, this length counts only the encoded body, not the
            // header. The short cast would wrap for bodies over 32767 bytes.
            short destLength = (short)temp.Length;
            byte[] destBuf = new byte[HeaderLength + HeaderCommand + destLength];
            System.BitConverter.GetBytes(destLength).CopyTo(destBuf, index);
            index += HeaderLength;
            System.BitConverter.GetBytes(cmd).CopyTo(destBuf, index);
            index += HeaderCommand;
            Array.Copy(temp, 0, destBuf, index, destLength);

            return destBuf;
        }
    }
}
