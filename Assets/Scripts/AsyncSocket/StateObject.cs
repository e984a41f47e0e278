/*
 * Carries one pending read: the socket being read and a byte array for the read to fill. It is
 * passed as the async state so the receive callback can find both.
 */
using System;
using System.Net.Sockets;

namespace AsyncSocket
{
    public class StateObject
    {
        public const int BUFFER_SIZE = 8196;			// 버퍼 Max 사이즈
		private Socket worker;				            // 비동기 처리를 위한 Socket Object(Client, Server 공통으로 사용)
        private byte[] buffer;							// 받은 Data를 저장하기 위해 할당한 메모리 공간
		
		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="worker"></param>
		public StateObject( Socket worker )
		{
			this.worker = worker;
			// Each instance allocates its own zeroed array of BUFFER_SIZE bytes. AsyncSocketClient
			// makes a new instance for every read, so one read's buffer is never reused by the
			// next.
			buffer = new byte[ BUFFER_SIZE ];
		}

		/// <summary>
		/// Socket Object Property
		/// </summary>
		public Socket Worker
		{
			get { return worker; }
			set { worker = value; }
		}

		/// <summary>
		/// 받은 Data를 저장하는 Property
		/// </summary>
		public byte[] Buffer
		{
			get { return buffer; }
			set { buffer = value; }
		}

		/// <summary>
		/// 할당한 Buffer의 Max 사이즈를 설정하기 위한 Property
		/// </summary>
		public int BufferSize
		{
			get { return BUFFER_SIZE; }
		}
    }
}
