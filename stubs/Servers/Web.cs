/*
 * The game's web server stand-in: answers by path whatever host the game names (the hosts reach it
 * through the http_proxy setting). Server choice, notices, the web-resource config and archive, and
 * the asset-bundle lookups and files; the archive and bundles are built from folders.
 */
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Servers
{
	public class WebServer
	{
		public string ServerCode = "3";
		public string Notice;
		public string DataDir;
		public string StreamingAssetsDir;
		public GameState State = new GameState();

		public HttpReply Handle(HttpRequest r)
		{
			string path = r.Path;
			if (path.StartsWith("/ver/initialize/"))
				return HttpReply.Text(ServerCode);
			if (path.StartsWith("/notice_"))
				return HttpReply.Text(NoticeText(path.Substring("/notice_".Length)));
			if (path.EndsWith("/webresource/config"))
			{
				byte[] archive = WebResourceArchive();
				return HttpReply.Text("http://" + r.Host + "/webresource/archive.tar\n" + archive.Length + "\n" + Convert.ToHexString(MD5.HashData(archive)));
			}
			if (path == "/webresource/archive.tar")
				return HttpReply.Bytes(WebResourceArchive());
			if (path.StartsWith("/bundle/"))
			{
				// /bundle/<name>/<platform>/<version>: the revision, then the bundle file's URL.
				string[] p = path.Split('/');
				return HttpReply.Text("0\nhttp://" + r.Host + "/bundles/" + p[2] + "_" + p[3] + ".unity3d");
			}
			if (path.StartsWith("/bundles/"))
				return BundleFile(path.Substring("/bundles/".Length));
			if (path.StartsWith("/rpc/"))
				lock (State)
					return Rpc.Handle(State, path.Substring("/rpc/".Length), r);
			return HttpReply.NotFound(path);
		}

		/// <summary>The notice set at start, else notice_LANG.txt of the data folder, else none.</summary>
		string NoticeText(string language)
		{
			if (Notice != null)
				return Notice;
			string file = Path.Combine(DataDir, "notice_" + language + ".txt");
			return File.Exists(file) ? File.ReadAllText(file) : "";
		}

		/// <summary>A tar of the data folder's webresources, the same bytes for the same files.</summary>
		byte[] WebResourceArchive()
		{
			string root = Path.Combine(DataDir, "webresources");
			using (MemoryStream m = new MemoryStream())
			{
				using (TarWriter tar = new TarWriter(m, TarEntryFormat.Ustar, true))
				{
					foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					{
						UstarTarEntry entry = new UstarTarEntry(TarEntryType.RegularFile, Path.GetRelativePath(root, file).Replace('\\', '/'));
						entry.ModificationTime = new DateTimeOffset(2013, 1, 1, 0, 0, 0, TimeSpan.Zero);
						entry.DataStream = new MemoryStream(File.ReadAllBytes(file));
						tar.WriteEntry(entry);
					}
				}
				return m.ToArray();
			}
		}

		/// <summary>"Name_platform.unity3d": the zip of the folder Name_Android.unity3d of the streaming assets.</summary>
		HttpReply BundleFile(string file)
		{
			string name = file.Substring(0, file.IndexOf('_'));
			string folder = Path.Combine(StreamingAssetsDir, name + "_Android.unity3d");
			if (!Directory.Exists(folder))
				return HttpReply.NotFound(file);
			using (MemoryStream m = new MemoryStream())
			{
				ZipFile.CreateFromDirectory(folder, m);
				return HttpReply.Bytes(m.ToArray());
			}
		}
	}
}
