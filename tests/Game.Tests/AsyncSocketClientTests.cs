/*
 * Tests AsyncSocketClient against a loopback TcpListener. Each test gives the client a number,
 * records the events it raises in a BlockingCollection and takes them in order, checking the
 * number they carry. The tests cover connect, send, receive and close in turn, a peer that closes
 * at once, a refused connect and a send with no connection.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AsyncSocket;
using Xunit;

public class AsyncSocketClientTests
{
	/// <summary>
	/// Blocks for the next queued event and fails the test with a message after 5000 ms, rather
	/// than hanging when an event never comes.
	/// </summary>
	static T Next<T>(BlockingCollection<T> events)
	{
		T item;
		Assert.True(events.TryTake(out item, 5000), "no event within 5 s");
		return item;
	}

	[Fact]
	public void ConnectSendReceiveAndCloseAreReportedWithTheClientsId()
	{
		// Port 0 lets the system pick a free port, which is read back below, so runs never depend
		// on a fixed port.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		BlockingCollection<string> events = new BlockingCollection<string>();

		AsyncSocketClient client = new AsyncSocketClient(7);
		client.OnConnet += (s, e) => events.Add("connect " + e.ID);
		client.OnSend += (s, e) => events.Add("send " + e.ID + " " + e.SendBytes);
		client.OnReceive += (s, e) => events.Add("receive " + e.ID + " " + Encoding.ASCII.GetString(e.ReceiveData, 0, e.ReceiveBytes));
		client.OnClose += (s, e) => events.Add("close " + e.ID);
		client.OnError += (s, e) => events.Add("error " + e.ID + " " + e.AsyncSocketException.Message);

		Assert.True(client.Connect("aid", "127.0.0.1", port));
		using (Socket server = listener.AcceptSocket())
		{
			Assert.Equal("connect 7", Next(events));

			Assert.True(client.Send(Encoding.ASCII.GetBytes("ping")));
			Assert.Equal("send 7 4", Next(events));
			byte[] got = new byte[4];
			int read = 0;
			// Receive may return fewer bytes than asked for, so it is called again until all four
			// have arrived.
			while (read < 4)
				read += server.Receive(got, read, 4 - read, SocketFlags.None);
			Assert.Equal("ping", Encoding.ASCII.GetString(got));

			server.Send(Encoding.ASCII.GetBytes("pong"));
			Assert.Equal("receive 7 pong", Next(events));

			// Closing also ends the pending read, which may report its cancellation first.
			client.Close();
			string closed = Next(events);
			while (closed.StartsWith("error 7"))
				closed = Next(events);
			Assert.Equal("close 7", closed);
		}
		listener.Stop();
	}

	[Fact]
	public void APeerThatClosesEndsTheReadChain()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		BlockingCollection<string> events = new BlockingCollection<string>();
		AsyncSocketClient client = new AsyncSocketClient(9);
		client.OnConnet += (s, e) => events.Add("connect");
		client.Connect("aid", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		// The server accepts and closes at once, so the client's pending read reaches end of
		// stream right after connecting.
		listener.AcceptSocket().Close();
		Assert.Equal("connect", Next(events));
		// Reads of 0 bytes posted again and again would keep a core busy every second; other work
		// of the test host (the JIT, what earlier tests left behind) may fill a second, not five.
		double quietest = double.MaxValue;
		// Takes up to five one-second windows and stops at the first that used under 500 ms of
		// process CPU: windows of 900 and then 300 ms end the loop after two and pass.
		for (int second = 0; second < 5 && quietest >= 500; second++) {
			TimeSpan cpu = System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime;
			System.Threading.Thread.Sleep(1000);
			quietest = Math.Min(quietest, (System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime - cpu).TotalMilliseconds);
		}
		Assert.True(quietest < 500);
		listener.Stop();
	}

	[Fact]
	public void RefusedConnectIsReportedAsAnError()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// Opening and then stopping a listener leaves a local port with nothing listening on it,
		// so the connect below is refused.
		listener.Stop();

		BlockingCollection<int> errors = new BlockingCollection<int>();
		AsyncSocketClient client = new AsyncSocketClient(3);
		// A connect event would queue -1 and fail the check for 3.
		client.OnConnet += (s, e) => errors.Add(-1);
		client.OnError += (s, e) => errors.Add(e.ID);

		client.Connect("aid", "127.0.0.1", port);
		Assert.Equal(3, Next(errors));
	}

	[Fact]
	public void SendBeforeConnectFailsWithAnError()
	{
		BlockingCollection<int> errors = new BlockingCollection<int>();
		AsyncSocketClient client = new AsyncSocketClient(5);
		client.OnError += (s, e) => errors.Add(e.ID);

		Assert.False(client.Send(new byte[] { 1 }));
		Assert.Equal(5, Next(errors));
	}
}
