/*
 * Carries an exception caught by the socket client together with the id of the client that caught
 * it, so one handler can serve several connections.
 */
using System;
using System.Net.Sockets;

namespace AsyncSocket
{
    /// <summary>
    /// AsyncSocketErrorEventArgs
    /// </summary>
    public class AsyncSocketErrorEventArgs: EventArgs
	{
        private readonly Exception exception;
        private readonly int id;

		/// <summary>
		/// 생성자, 예외 메시지와 전달한다.
		/// </summary>
		/// <param name="exception"></param>
        public AsyncSocketErrorEventArgs(int id, Exception exception)
		{
            this.id = id;
            this.exception = exception;
		}

        public Exception AsyncSocketException
        {
            get { return exception; }
        }

        public int ID
        {
            get { return id; }
        }
	}
}
