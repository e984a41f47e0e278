/*
 * Checks the byte layout of GV_Packet messages. Each test builds a request and reads its header
 * through GetLengthFromHeader and GetCommandFromHeader. It then reads fields straight out of the
 * buffer at fixed offsets with UTF8 and BitConverter. The offsets here are the only record of
 * where each field sits, so widening one field in GV_Packet moves every later offset and fails
 * these asserts.
 */
using System;
using System.Text;
using Network;
using Xunit;

public class GV_PacketTests
{
	[Fact]
	public void BuyRequestHasItsLengthCommandAndFieldsAtTheirOffsets()
	{
		byte[] p = new GV_Packet.CSBuyItemAndroidRequest("uuid", "01012345678", "udid", "model",
			"1.0", 9, 42, "Rune 10", "PAY1", 1100, "lv", 3, 77).Packet;

		Assert.Equal(315, p.Length);
		Assert.Equal(315, GV_Packet.GetLengthFromHeader(p));
		Assert.Equal(GV_Packet.PG_CS_BUY_ITEM_ANDROID_REQUEST_V3, GV_Packet.GetCommandFromHeader(p));
		// "uuid" fills only 4 bytes of its field, and p[8] being 0 shows that the rest of the
		// field is zero-filled.
		Assert.Equal("uuid", Encoding.UTF8.GetString(p, 4, 4));
		Assert.Equal(0, p[8]);
		// The phone field starts at 68, so the first string field is 64 bytes wide (4 + 64).
		Assert.Equal("01012345678", Encoding.UTF8.GetString(p, 68, 11));
		Assert.Equal(9, p[226]);
		Assert.Equal(42, BitConverter.ToInt32(p, 227));
		Assert.Equal("Rune 10", Encoding.UTF8.GetString(p, 231, 7));
		Assert.Equal(1100, BitConverter.ToInt32(p, 283));
		Assert.Equal(77, BitConverter.ToInt32(p, 311));
	}

	[Fact]
	public void RegistrationCutsLongStringsToTheirFieldWidth()
	{
		byte[] p = new GV_Packet.CSBuyItemReg(new string('u', 80), "010", "udid", "model", 42,
			"item", 1100, "PAY", 1, "app", "1.0", "lv", 2, 5).Packet;

		Assert.Equal(332, GV_Packet.GetLengthFromHeader(p));
		// An 80-character uuid is cut to its 64 bytes, and byte 68 holds the "0" that starts
		// "010", so nothing spills into the next field.
		Assert.Equal(new string('u', 64), Encoding.UTF8.GetString(p, 4, 64));
		Assert.Equal((byte)'0', p[68]);
		Assert.Equal(42, BitConverter.ToInt32(p, 216));
		Assert.Equal(1, p[276]);
		Assert.Equal(5, p[331]);
	}

	[Fact]
	public void EncodeBase64KeepsTheCommandAndEncodesTheBody()
	{
		byte[] src = new GV_Packet.CSGetExceptionMessage(42, 7).Packet;
		byte[] enc = GV_Packet.EncodeBase64(src);

		// The 8-byte body of two ints becomes 12 base64 characters after the 4-byte header, giving
		// 16.
		Assert.Equal(16, enc.Length);
		// The header's length field reads 12, although the encoded array is 16 bytes long.
		Assert.Equal(12, GV_Packet.GetLengthFromHeader(enc));
		Assert.Equal(GV_Packet.PG_CS_GET_EXCEPTION_MESSAGE, GV_Packet.GetCommandFromHeader(enc));
		byte[] body = Convert.FromBase64String(Encoding.ASCII.GetString(enc, 4, 12));
		Assert.Equal(42, BitConverter.ToInt32(body, 0));
		Assert.Equal(7, BitConverter.ToInt32(body, 4));
	}
}
