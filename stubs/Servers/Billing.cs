/*
 * The billing gateway and billing server stand-ins on 127.0.0.1, speaking the packets of
 * Network/GV_Packet*.cs (2-byte length, 2-byte command, body; host byte order). Each gateway port
 * (17080 iOS, 17081 Play, 17082 KT, 17083 LGU, 17084 SKT) answers any request with the server info
 * (265: "127.0.0.1" and the server's port). The server answers a buy request (532) with a BuySeq
 * (533), a buy result (534) with 535 and a purchase registration (530) with 531. A reply's byte at
 * offset 4 is both the ack and the start of its data, so every successful reply has '1' (0x31)
 * there: the address text, a BuySeq whose low byte is 0x31. More than five buy requests a day from
 * one phone number are refused with ACK_EXCEED_BUY_LIMIT_DAY (-7).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Network;

namespace Servers
{
	public class BillingServer
	{
		public static readonly int[] GatewayPorts = { 17080, 17081, 17082, 17083, 17084 };
		readonly Dictionary<string, int> buysToday = new Dictionary<string, int>();
		int nextBuySeq = 0x31;
		public int ServerPort;
		/// <summary>What the server was sent, one line a request.</summary>
		public readonly List<string> Received = new List<string>();
		/// <summary>The last price each phone number paid or asked for, cleared by a failed buy result (the web stand-in's, which adds the runes).</summary>
		public Dictionary<string, int> LastPrice = new Dictionary<string, int>();

		public void Start(int serverPort)
		{
			TcpListener server = Listen(serverPort, Serve);
			ServerPort = ((IPEndPoint)server.LocalEndpoint).Port;
			foreach (int port in GatewayPorts)
				Listen(port, request => Reply(265, Ascii("127.0.0.1", 16), BitConverter.GetBytes((short)ServerPort)));
		}

		TcpListener Listen(int port, Func<byte[], byte[]> answer)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			HttpServer.AcceptAll(listener, client => Exchange(client, answer));
			return listener;
		}

		static void Exchange(TcpClient client, Func<byte[], byte[]> answer)
		{
			using (client)
			using (NetworkStream s = client.GetStream())
			{
				try
				{
					byte[] head = ReadExactly(s, 4);
					int length = BitConverter.ToInt16(head, 0);
					byte[] packet = new byte[Math.Max(length, 4)];
					head.CopyTo(packet, 0);
					ReadExactly(s, length - 4).CopyTo(packet, 4);
					byte[] reply = answer(packet);
					s.Write(reply, 0, reply.Length);
					// The client closes the connection once it has the reply; the server's side stays open a
					// moment longer, so the client's own disconnect completes.
					s.ReadByte();
					System.Threading.Thread.Sleep(500);
				}
				catch (IOException)
				{
				}
			}
		}

		static byte[] ReadExactly(Stream s, int count)
		{
			byte[] data = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = s.Read(data, read, count - read);
				if (n <= 0)
					throw new IOException("closed");
				read += n;
			}
			return data;
		}

		static byte[] Ascii(string text, int width)
		{
			byte[] field = new byte[width];
			Encoding.ASCII.GetBytes(text).CopyTo(field, 0);
			return field;
		}

		static string Text(byte[] packet, int offset, int width)
		{
			return Encoding.UTF8.GetString(packet, offset, width).TrimEnd('\0');
		}

		static byte[] Reply(short command, params byte[][] body)
		{
			List<byte> data = new List<byte>();
			foreach (byte[] part in body)
				data.AddRange(part);
			short length = (short)(4 + data.Count);
			byte[] packet = new byte[length];
			BitConverter.GetBytes(length).CopyTo(packet, 0);
			BitConverter.GetBytes(command).CopyTo(packet, 2);
			data.CopyTo(packet, 4);
			return packet;
		}

		static byte[] Error(short command, sbyte ack)
		{
			return Reply(command, new[] { (byte)ack });
		}

		byte[] Serve(byte[] request)
		{
			lock (this)
			{
				short command = GV_Packet.GetCommandFromHeader(request);
				Received.Add(command + (command == GV_Packet.PG_CS_BUY_ITEM_ANDROID_RESULT_V3 ? " result " + request[204] + " error " + BitConverter.ToInt32(request, 205) : ""));
				switch (command)
				{
					case GV_Packet.PG_CS_BUY_ITEM_ANDROID_REQUEST_V3:
						{
							string phone = Text(request, 68, 64);
							string key = phone + DateTime.UtcNow.ToString("yyyyMMdd");
							int count;
							buysToday.TryGetValue(key, out count);
							if (count >= 5)
								return Error(GV_Packet.PG_SC_BUY_ITEM_ANDROID_REQUEST_V3, GV_Packet.ACK_EXCEED_BUY_LIMIT_DAY);
							buysToday[key] = count + 1;
							lock (LastPrice)
								LastPrice[phone] = BitConverter.ToInt32(request, 283);
							int buySeq = nextBuySeq;
							nextBuySeq += 256;
							Console.WriteLine("[billing] buy request from " + phone + ": " + Text(request, 231, 40) + " for " + LastPrice[phone] + ", BuySeq " + buySeq);
							return Reply(GV_Packet.PG_SC_BUY_ITEM_ANDROID_REQUEST_V3, BitConverter.GetBytes(buySeq));
						}
					case GV_Packet.PG_CS_BUY_ITEM_ANDROID_RESULT_V3:
						Console.WriteLine("[billing] buy result BuySeq " + BitConverter.ToInt32(request, 200) + ": result " + request[204] + " error " + BitConverter.ToInt32(request, 205));
						if (request[204] != 1)
							lock (LastPrice)
								LastPrice.Remove(Text(request, 68, 64));
						return Reply(GV_Packet.PG_SC_BUY_ITEM_ANDROID_RESULT_V3, new byte[] { 0x31 });
					case GV_Packet.PG_CS_BUY_ITEM_REG_V3:
						lock (LastPrice)
							LastPrice[Text(request, 68, 64)] = BitConverter.ToInt32(request, 260);
						Console.WriteLine("[billing] purchase registered: " + Text(request, 220, 40) + " for " + BitConverter.ToInt32(request, 260));
						return Reply(GV_Packet.PG_SC_BUY_ITEM_REG_V3, new byte[] { 0x31 });
				}
				return Error((short)(command + 1), GV_Packet.ACK_INVALID_DATA);
			}
		}
	}
}
