/*
 * A small HTTP/1.1 server on a loopback TCP port, enough for the game's requests: it reads the
 * request line (an origin or an absolute URL, as a client sends to a proxy), the headers and a
 * body of Content-Length bytes, answers through a handler and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
	public class HttpRequest
	{
		public string Method;
		public string Host;
		public string Path;
		public string Query = "";
		public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] Body = new byte[0];

		/// <summary>The form fields of a urlencoded body.</summary>
		public Dictionary<string, string> Form
		{
			get
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				foreach (string pair in Encoding.UTF8.GetString(Body).Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					form[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
				}
				return form;
			}
		}

		public static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace("+", " "));
		}
	}

	public class HttpReply
	{
		public int Status = 200;
		public string ContentType = "text/plain; charset=utf-8";
		public byte[] Body = new byte[0];

		public static HttpReply Text(string text)
		{
			return new HttpReply { Body = Encoding.UTF8.GetBytes(text) };
		}

		public static HttpReply Bytes(byte[] data)
		{
			return new HttpReply { ContentType = "application/octet-stream", Body = data };
		}

		public static HttpReply NotFound(string path)
		{
			return new HttpReply { Status = 404, Body = Encoding.UTF8.GetBytes("not found: " + path) };
		}
	}

	public class HttpServer
	{
		readonly TcpListener listener;
		readonly Func<HttpRequest, HttpReply> handler;

		public HttpServer(int port, Func<HttpRequest, HttpReply> handler)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			this.handler = handler;
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			AcceptAll(listener, Serve);
		}

		/// <summary>Serves each connection a started listener accepts on its own task, until it stops.</summary>
		public static void AcceptAll(TcpListener listener, Action<TcpClient> serve)
		{
			Task.Run(async () =>
			{
				while (true)
				{
					TcpClient client;
					try
					{
						client = await listener.AcceptTcpClientAsync();
					}
					catch (Exception)
					{
						return;
					}
					_ = Task.Run(() => serve(client));
				}
			});
		}

		static string ReadLine(Stream s)
		{
			StringBuilder line = new StringBuilder();
			int b;
			while ((b = s.ReadByte()) >= 0 && b != '\n')
				if (b != '\r')
					line.Append((char)b);
			return b < 0 && line.Length == 0 ? null : line.ToString();
		}

		void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				HttpReply reply;
				HttpRequest request = new HttpRequest();
				try
				{
					string first = ReadLine(stream);
					if (first == null)
						return;
					string[] parts = first.Split(' ');
					request.Method = parts[0];
					string line;
					while (!string.IsNullOrEmpty(line = ReadLine(stream)))
					{
						int colon = line.IndexOf(':');
						if (colon > 0)
							request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
					}
					string host;
					request.Headers.TryGetValue("Host", out host);
					Uri uri = new Uri(parts[1].StartsWith("/") ? "http://" + (host ?? "localhost") + parts[1] : parts[1]);
					request.Host = uri.Authority;
					request.Path = Uri.UnescapeDataString(uri.AbsolutePath);
					request.Query = uri.Query.TrimStart('?');
					string length;
					// Only a body with a Content-Length is read; a chunked body, which HTTP/1.1
					// also allows, stays unread and the handler gets an empty Body.
					if (request.Headers.TryGetValue("Content-Length", out length))
					{
						request.Body = new byte[int.Parse(length)];
						int read = 0;
						while (read < request.Body.Length)
						{
							int n = stream.Read(request.Body, read, request.Body.Length - read);
							if (n <= 0)
								break;
							read += n;
						}
					}
					reply = handler(request);
				}
				catch (Exception e)
				{
					reply = new HttpReply { Status = 500, Body = Encoding.UTF8.GetBytes(e.Message) };
				}
				Console.WriteLine("[web] " + request.Method + " " + request.Host + request.Path + " -> " + reply.Status);
				// Every status other than 200 gets the reason phrase "Error" rather than its
				// standard one, such as "Not Found" for 404.
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + reply.Status + (reply.Status == 200 ? " OK" : " Error") + "\r\nContent-Type: " + reply.ContentType
					+ "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n");
				try
				{
					stream.Write(head, 0, head.Length);
					stream.Write(reply.Body, 0, reply.Body.Length);
				}
				catch (IOException)
				{
				}
			}
		}
	}
}
