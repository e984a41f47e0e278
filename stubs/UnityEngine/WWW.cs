/*
 * Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient (which honours the standard
 * http_proxy setting), GET or form POST with headers; text, bytes, error, progress and isDone are
 * filled as the reply arrives. A coroutine that yields a WWW resumes once it is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly string address;
		volatile bool done;
		long received;
		long expected = -1;
		byte[] body;
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			address = url;
			if (url.StartsWith("file://") || url.StartsWith("jar:file://"))
			{
				Task.Run(() => ReadLocal(url));
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			string contentType = "application/x-www-form-urlencoded";
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string name = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
					if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						contentType = value;
					else
						request.Headers.TryAddWithoutValidation(name, value);
				}
			if (request.Content != null)
				request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			Task.Run(() => Fetch(request));
		}

		async Task Fetch(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage reply = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
				{
					expected = reply.Content.Headers.ContentLength ?? -1;
					using (Stream s = await reply.Content.ReadAsStreamAsync())
					using (MemoryStream m = new MemoryStream())
					{
						byte[] buffer = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							m.Write(buffer, 0, n);
							received += n;
						}
						body = m.ToArray();
					}
					if (!reply.IsSuccessStatusCode)
						failure = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				body = new byte[0];
			}
			done = true;
		}

		/// <summary>
		/// A file of the app: "jar:file://APP!/assets/NAME" is NAME under Assets/StreamingAssets (a
		/// folder there is read as a zip of its files, the asset bundle form); "file://PATH" a file.
		/// </summary>
		void ReadLocal(string url)
		{
			try
			{
				int assets = url.IndexOf("!/assets/");
				string path = assets >= 0
					? Path.Combine(Resources.Root, "..", "StreamingAssets", url.Substring(assets + "!/assets/".Length))
					: url.Substring("file://".Length);
				if (Directory.Exists(path))
				{
					using (MemoryStream m = new MemoryStream())
					{
						System.IO.Compression.ZipFile.CreateFromDirectory(path, m);
						body = m.ToArray();
					}
				}
				else
					body = File.ReadAllBytes(path);
				received = expected = body.Length;
			}
			catch (Exception e)
			{
				failure = e.Message;
				body = new byte[0];
			}
			done = true;
		}

		public string url
		{
			get { return address; }
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : expected > 0 ? (float)received / expected : 0f; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public byte[] bytes
		{
			get { return done ? body : new byte[0]; }
		}

		public string text
		{
			get { return done ? Encoding.UTF8.GetString(body) : ""; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(1, 1);
				t.LoadImage(bytes);
				return t;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && failure == null)
					try { bundle = new AssetBundle(body); } catch (InvalidDataException) { }
				return bundle;
			}
		}

		/// <summary>
		/// Does nothing in this stub, so a download still running carries on and fills the object;
		/// Unity's Dispose aborts an unfinished download and frees it.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Neither caches nor checks version here: each call downloads anew; Unity keeps asset
		/// bundles in a cache by version and loads a cached one from disk.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		}

		public static string UnEscapeURL(string s)
		{
			return Uri.UnescapeDataString((s ?? "").Replace("+", " "));
		}
	}
}
