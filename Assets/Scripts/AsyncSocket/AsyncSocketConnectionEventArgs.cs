/*
 * Carries only the id of the client whose connect or close finished; the client raises it for
 * both.
 */
using System;
using System.Net.Sockets;

namespace AsyncSocket
{
    public class AsyncSocketConnectionEventArgs : EventArgs
    {
        private readonly int id;

        public AsyncSocketConnectionEventArgs(int id)
        {
            this.id = id;
        }

        public int ID
        {
            get { return id; }
        }
    }
}
