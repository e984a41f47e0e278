/*
 * Wraps one Socket and exposes it read-only through Worker.
 */
using System;
using System.Net.Sockets;

namespace AsyncSocket
{
    public class AsyncSocketAcceptEventArgs: EventArgs
	{
		private readonly Socket conn;
		
		public AsyncSocketAcceptEventArgs(Socket conn)
		{
			this.conn = conn;
		}
		
		public Socket Worker
		{
			get { return conn; }
		}
	}
}
