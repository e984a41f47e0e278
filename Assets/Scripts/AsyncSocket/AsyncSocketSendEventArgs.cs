/*
 * Reports how many bytes one finished send wrote, as returned by EndSend, along with the id of the
 * sending client.
 */
using System;
using System.Net.Sockets;

namespace AsyncSocket
{
    public class AsyncSocketSendEventArgs: EventArgs
	{
        private readonly int id;
        private readonly int sendBytes;

        public AsyncSocketSendEventArgs(int id, int sendBytes)
		{
            this.id = id;
			this.sendBytes = sendBytes;
		}
		
        public int SendBytes
		{
            get { return sendBytes; }
		}

		public int ID
		{
            get { return id; }
        }
	}
}
