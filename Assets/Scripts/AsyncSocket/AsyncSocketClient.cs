/*
 * Runs one TCP client connection with .NET's Begin/End calls and reports each outcome, tagged with
 * this client's id, through the inherited Connected, Received, Sent, Closed and ErrorOccured
 * members. Connect resolves the host and starts the connect. Its callback stores the socket in
 * conn and starts a read chain in which each read of some bytes posts the next. Send and Close use
 * conn, so they need a completed connect or a socket given to the constructor. Every step catches
 * its own exceptions and reports them through ErrorOccured instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace AsyncSocket
{
    public class AsyncSocketClient : AsyncSocketInterface
	{
		private Socket conn = null;			// Socket Object

        public AsyncSocketClient(int id)
		{
            this.id = id;
		}

        public AsyncSocketClient(int id, Socket conn)
		{
            this.id = id;
			this.conn = conn;
		}

        public Socket Connection
		{
			get { return conn; }
			set { conn = value; }
		}

        /// <summary>
        /// Returning true means the connect was only started; the real outcome arrives later as
        /// Connected or ErrorOccured. It returns false only when lookup or socket setup throws, for
        /// example when the host resolves to no IPv4 address and the endpoint gets none.
        /// </summary>
        public override bool Connect(string aid, string hostAddress, int port)
		{
            try
            {
                IPAddress[] IPs = Dns.GetHostAddresses(hostAddress);

                // Only the first resolved IPv4 address is tried, as the socket is IPv4.
                IPEndPoint ep = new IPEndPoint(Array.Find(IPs, (a) => a.AddressFamily == AddressFamily.InterNetwork), port);

                Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                client.BeginConnect(ep, OnConnectCallback, client);
            }
            catch (Exception e)
            {
                AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs(id, e);

                ErrorOccured(args);

                return false;
            }

			return true;
		}
		
		private void OnConnectCallback(IAsyncResult ar)
		{
			try
			{
				Socket worker = ar.AsyncState as Socket;
                // EndConnect throws if the connect failed, which skips the rest of this block and
                // reports the error instead.
                worker.EndConnect(ar);

				// conn must be set before Receive, because Receive builds its state from conn.
				conn = worker;
				Receive();

				AsyncSocketConnectionEventArgs args = new AsyncSocketConnectionEventArgs(id);
				Connected(args);
			}
			catch(Exception e)
			{
				// A connect that failed closes its socket; one that connected stays open when a handler throws.
				if (conn != ar.AsyncState)
					(ar.AsyncState as Socket).Close();
				AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs( id, e );
				ErrorOccured( args );
			}
		}

		public void Receive()
		{
			try
			{
				StateObject state = new StateObject(conn);
                state.Worker.BeginReceive(state.Buffer, 0, state.BufferSize, SocketFlags.None, OnReceiveCallBack, state);
			}
			catch(Exception e)
			{
				AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs( id, e );
				ErrorOccured( args );
			}			
		}

        private void OnReceiveCallBack(IAsyncResult ar)
		{
			try
			{
				StateObject state = ar.AsyncState as StateObject;
				int recv = state.Worker.EndReceive( ar );

                AsyncSocketReceiveEventArgs args = new AsyncSocketReceiveEventArgs(id, recv, state.Buffer);

				// A read of 0 bytes means the peer closed: it raises no Received and posts no next read.
				if(recv > 0)
				{
					Received( args );

					Receive();
                }
			}
			catch(Exception e)
			{
				AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs( id, e );
				ErrorOccured( args );
			}
		}

        public override bool Send(byte[] buffer)
        {
			try
			{
                Socket client = conn;
				// The socket is passed as the state so the callback ends the send on the socket
				// that started it. A null conn throws here, which is reported and makes Send
				// return false.
				client.BeginSend(buffer, 0, buffer.Length, SocketFlags.None, OnSendCallBack, client);
			}
			catch(Exception e)
			{
                AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs(id, e);
				ErrorOccured( args );

				return false;
			}

			return true;
        }

        private void OnSendCallBack(IAsyncResult ar)
		{
			try
			{
				Socket worker = ar.AsyncState as Socket;
				int sent = worker.EndSend( ar );

                AsyncSocketSendEventArgs args = new AsyncSocketSendEventArgs(id, sent);

				Sent( args );
			}
			catch(Exception e)
			{
				AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs( id, e );
				ErrorOccured( args );
			}
		}

        public override void Close()
        {
			try
			{
				Socket worker = conn;
				worker.Shutdown(SocketShutdown.Both);
				// Shutdown stops both directions first. BeginDisconnect with false does not keep
				// the socket for reuse, and the callback closes it before raising Closed.
				worker.BeginDisconnect(false, OnCloseCallBack, worker);
			}
			catch(Exception e)
			{
				if (conn != null)
					conn.Close();
				AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs( id, e );
				ErrorOccured( args );
			}
        }

		private void OnCloseCallBack(IAsyncResult ar)
		{
            try
            {
                Socket worker = ar.AsyncState as Socket;
                worker.EndDisconnect(ar);
                worker.Close();

                AsyncSocketConnectionEventArgs args = new AsyncSocketConnectionEventArgs(id);
                Closed(args);
            }
            catch (Exception e)
            {
                AsyncSocketErrorEventArgs args = new AsyncSocketErrorEventArgs(id, e);
                ErrorOccured(args);
            }
        }
    }
}
