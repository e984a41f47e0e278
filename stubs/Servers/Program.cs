/*
 * The stand-in for the game's servers, on 127.0.0.1: the web server (HTTP) and the billing gateways
 * and server (TCP, Billing.cs; --billing-port / BILLING_PORT, 17090, the server's port), the
 * multiplayer relay (TCP, Relay.cs; --relay-port / RELAY_PORT, 5055). Settings, from
 * arguments "--name value" or environment variables: --web-port / WEB_PORT (18080), --server-code /
 * WEB_SERVER_CODE (the initialize reply, "0" to "3"; "3" the real server), --notice / WEB_NOTICE
 * (the notice text; else data/notice_LANG.txt), --data / SERVERS_DATA (the data folder), --blocked /
 * WEB_BLOCKED (a device id whose account is blocked), --notification / WEB_NOTIFICATION (the server
 * notification each new user is shown once).
 */
using System;
using System.IO;
using System.Threading;

namespace Servers
{
	public static class Program
	{
		static string Setting(string[] args, string name, string env, string fallback)
		{
			int i = Array.IndexOf(args, "--" + name);
			if (i >= 0 && i + 1 < args.Length)
				return args[i + 1];
			return Environment.GetEnvironmentVariable(env) ?? fallback;
		}

		/// <summary>The project's root: the folder upward from here that holds Game.sln.</summary>
		public static string Root
		{
			get
			{
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
						return d.FullName;
				return Directory.GetCurrentDirectory();
			}
		}

		public static WebServer CreateWeb(string[] args)
		{
			WebServer web = new WebServer
			{
				ServerCode = Setting(args, "server-code", "WEB_SERVER_CODE", "3"),
				Notice = Setting(args, "notice", "WEB_NOTICE", null),
				DataDir = Setting(args, "data", "SERVERS_DATA", Path.Combine(Root, "stubs", "Servers", "data")),
				StreamingAssetsDir = Path.Combine(Root, "Assets", "StreamingAssets"),
			};
			string blocked = Setting(args, "blocked", "WEB_BLOCKED", null);
			if (blocked != null)
				web.State.BlockedDevices.Add(blocked);
			web.State.Notification = Setting(args, "notification", "WEB_NOTIFICATION", "");
			return web;
		}

		public static void Main(string[] args)
		{
			WebServer web = CreateWeb(args);
			HttpServer http = new HttpServer(int.Parse(Setting(args, "web-port", "WEB_PORT", "18080")), web.Handle);
			http.Start();
			Console.WriteLine("web server stand-in on 127.0.0.1:" + http.Port);
			new BillingServer { LastPrice = web.State.LastPrice }.Start(int.Parse(Setting(args, "billing-port", "BILLING_PORT", "17090")));
			Console.WriteLine("billing stand-in on 127.0.0.1: gateways 17080-17084");
			RelayServer relay = new RelayServer();
			relay.Start(int.Parse(Setting(args, "relay-port", "RELAY_PORT", "5055")));
			Console.WriteLine("multiplayer relay stand-in on 127.0.0.1:" + relay.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
