/*
 * Virtual no-op defaults for Connect, Send, Close and Update, with Connect and Send returning
 * true, so a subclass such as AsyncSocketClient overrides only what it implements.
 */
using System.Net.Sockets;

namespace AsyncSocket
{
    /// <summary>
    /// 소켓 인터페이스
    /// </summary>
    public class AsyncSocketInterface : AsyncSocketClass
    {
        public AsyncSocketInterface()
		{
			
		}

        public virtual bool Connect(string aid, string hostAddress, int port)
		{
			return true;
		}

        public virtual void Close()
        {

        }

        public virtual bool Send(byte[] buffer)
        {
			return true;
		}

        public virtual void Update()
        {

        }
    }
}
