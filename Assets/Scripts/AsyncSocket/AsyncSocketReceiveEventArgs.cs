/*
 * Reports one finished read: the client id, the byte count from EndReceive and the whole receive
 * buffer, of which only the first ReceiveBytes bytes are new data.
 */
using System;
using System.Net.Sockets;

namespace AsyncSocket
{
    public class AsyncSocketReceiveEventArgs: EventArgs
	{
        private readonly int id;
		private readonly int receiveBytes;
		private readonly byte[] receiveData;

        public AsyncSocketReceiveEventArgs(int id, int receiveBytes, byte[] receiveData)
		{
            this.id = id;
			this.receiveBytes = receiveBytes;
			this.receiveData = receiveData;
		}
		
		public int ReceiveBytes
		{
			get { return receiveBytes; }
		}
		
		public byte[] ReceiveData
		{
			get { return receiveData; }
		}

		public int ID
		{
            get { return id; }
        }
	}
}
