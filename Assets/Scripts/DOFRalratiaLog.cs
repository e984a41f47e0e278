/*
 * Sends purchase log packets to a log server over an asynchronous socket. Connect creates a fresh
 * client with its events subscribed, and on iOS connects it to the test or real host. Once
 * connected, OnConnet sends packetToSend, and OnReceive logs the server's result code and closes
 * the socket. Packets are built as a 2-byte length, a 2-byte command and a payload of fixed-width
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOFRalratiaLog : MonoBehaviour {
	[SerializeField]
	private RalratiaUser ralratiaeUser;
		
	public int iOSPort;
	
	private AsyncSocket.AsyncSocketInterface socket;
	/// <summary>
	/// Id of the client whose events still matter; it is -1 once that client is closed.
	/// </summary>
	private int currentSocket;

	private enum RalratiaLogType
	{
		BuyItemAndroidRequest = 0,
		BuyItemAndroidResult,
		BuyItemReg
	}

	private RalratiaLogType logType;
	
	public short commandBuyItemAndroidRequest = Network.GV_Packet.PG_CS_BUY_ITEM_ANDROID_REQUEST_V3;
	public short commandBuyItemAndroidResult = Network.GV_Packet.PG_CS_BUY_ITEM_ANDROID_RESULT_V3;
	public short commandBuyItemReg = Network.GV_Packet.PG_CS_BUY_ITEM_REG_V3;
	
	private byte[] packetToSend;
	
	private void PrepareLog()
	{
		bool shouldSend = false;
		
		switch (InterScene.Instance.settings.Platform)
		{
		case Platform.iOS:
			logType = RalratiaLogType.BuyItemReg;
			break;
		}
		
		if (shouldSend)
		{
			Connect();
		}
	}
	
	public void SuccessLog(int tier, int price, string itemCode)
	{
		Connect();
	}
	
	private void Connect()
	{
		CreateSocket(0);
		
		switch (InterScene.Instance.settings.Platform)
		{
		case Platform.iOS:
			if (!InterScene.Instance.settings.IsForRalratiaBuild)
			{
				// IsForRalratiaBuild picks the real host; other builds use the test host.
				socket.Connect(ralratiaeUser.appIDiOS.ToString(), ralratiaeUser.hostTest, iOSPort);
			}
			else
			{
				socket.Connect(ralratiaeUser.appIDiOS.ToString(), ralratiaeUser.hostReal, iOSPort);
			}
			break;
		}
	}
	
	/// <summary>
	/// Replaces the socket field with a new client and makes its id current, so OnError can tell a
	/// stale client's error from the current one's.
	/// </summary>
	private void CreateSocket(int id)
	{
		AsyncSocket.AsyncSocketClient client = new AsyncSocket.AsyncSocketClient(id);
		socket = client;
		client.OnConnet += OnConnet;
		client.OnClose += OnClose; 
		client.OnSend += OnSend;
		client.OnReceive += OnReceive;
		client.OnError += OnError;
		
		currentSocket = id;
	}
	
	private void OnReceive(object sender, AsyncSocket.AsyncSocketReceiveEventArgs e)
	{
		// Takes the fifth byte of the reply as a signed result code; 1 is logged as success, and
		// any other value is logged as the raw code.
		int result = (sbyte) e.ReceiveData[4];
		if (result == 1)
		{
			Debug.Log("Log Success");
		}
		else
		{
			Debug.Log("ACK: " + result);
		}
		currentSocket = -1;
		socket.Close();
	}
	
	private void OnError(object sender, AsyncSocket.AsyncSocketErrorEventArgs e)
	{
		if (e.AsyncSocketException != null)
		{
			Debug.Log("[" + e.ID + "] OnError : " + e.AsyncSocketException.ToString());
		}
		else
		{
			Debug.Log("[" + e.ID + "] OnError : ");
		}
		
		// Errors from an older client id are logged but do not drop the current socket.
		if (currentSocket == e.ID)
			socket = null;
	}
	
	private void OnConnet(object sender, AsyncSocket.AsyncSocketConnectionEventArgs e)
	{
		if (socket != null)
		{
			Debug.Log ("Log server connecter, send packet!");
			socket.Send(packetToSend);
		}
	}
	
	private void OnClose(object sender, AsyncSocket.AsyncSocketConnectionEventArgs e)
	{
		socket = null;
		currentSocket = -1;
	}
	
	private void OnSend (object sender, AsyncSocket.AsyncSocketSendEventArgs e)
	{
	}

	private byte[] BuyItemRegPacket(
		string uuid,
		string phone_number,
		string udid,
		string phone_model,
		int gid,
		string item_name,
		int item_price,
		string item_paycode,
		byte sale_code,
		string app_id,
		string app_ver,
		string lv_stage,
		int cur_slot,
		byte company_code
		)
	{
		// The payload size is fixed at 328 bytes, so the whole packet is 332 bytes.
		List<byte> result = new List<byte>();
		result.AddRange (StringToByteArray(uuid, 64));
		result.AddRange (StringToByteArray(phone_number, 64));
		result.AddRange (StringToByteArray(udid, 64));
		result.AddRange (StringToByteArray(phone_model, 20));
		result.AddRange (IntToByteArray(gid, 4));
		result.AddRange (StringToByteArray(item_name, 40));
		result.AddRange (IntToByteArray(item_price, 4));
		result.AddRange (StringToByteArray(item_paycode, 12));
		result.Add (sale_code);
		result.AddRange (StringToByteArray(app_id, 20));
		result.AddRange (StringToByteArray(app_ver, 10));
		result.AddRange (StringToByteArray(lv_stage, 20));
		result.AddRange (IntToByteArray(cur_slot, 4));
		result.Add (company_code);
      /*
		02. uuid         64 byte
   		03. phone_number 64 byte
		04. udid         64 byte
		05. phone_model  20 byte
		06. gid           4 byte
		07. item_name    40 byte
		08. item_price    4 byte
		09. item_paycode 12 byte
		10. sale_code     1 byte
		11. app_id       20 byte
		12. app_ver      10 byte
		13. lv_stage     20 byte
		14. cur_slot      4 byte
		15. company_code  1 byte
		*/
		
		return PacketGenerate(commandBuyItemReg, result.ToArray());
    }
	
	private byte[] PacketGenerate(short command, byte[] packetData)
	{
		// The length counts the 4 header bytes too, and both header fields use BitConverter's
		// platform byte order; for example, a 328-byte payload gives a length of 332.
		short length = (short) (packetData.Length + 4);
		byte[] lengthBytes = System.BitConverter.GetBytes(length);
		byte[] commandBytes = System.BitConverter.GetBytes(command);

		List<byte> result = new List<byte>(lengthBytes);
		result.AddRange (commandBytes);
		result.AddRange (packetData);
		
		return result.ToArray();
	}
	
	/// <summary>
	/// Pads the string with NUL characters to the field width before UTF-8 encoding, so "abc" at
	/// width 5 becomes a, b, c, 0, 0. A string longer than the width becomes all zero bytes instead
	/// of being cut.
	/// </summary>
	private static byte[] StringToByteArray(string str, int length)
	{
		if (length < str.Length)
		{
			return new byte[length];
		}
		
		return System.Text.Encoding.UTF8.GetBytes(str.PadRight(length, '\0'));
	}
	
	/// <summary>
	/// BitConverter gives 4 bytes for an int. A wider field is padded with trailing zero bytes, a
	/// narrower one keeps the first bytes, and width 4 returns the bytes unchanged.
	/// </summary>
	private static byte[] IntToByteArray(int integer, int length)
	{

		byte[] result = System.BitConverter.GetBytes(integer);
	
		if (result.Length < length)
		{
			List<byte> back = new List<byte>(result);
			back.AddRange (new byte[length - result.Length]);
			return back.ToArray();
		}
		else if (result.Length > length)
		{
			byte[] backing = new byte[length];
			System.Buffer.BlockCopy(result, 0, backing, 0, length);
			return backing;
		}
		
		return result;
	}
}
