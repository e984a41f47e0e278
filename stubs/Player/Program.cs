/*
 * The start: plays the Unity player's part. It builds the first scene, runs the frame loop in
 * real time (FRAME_RATE frames a second, 30) and takes a person's commands, one a line, on
 * standard input: click NAME, key NAME, wait SECONDS, alert BUTTONTEXT, web MESSAGE, screen,
 * quit. Web requests go through the web stand-in, at http_proxy (default http://127.0.0.1:18080);
 * the billing gateway is BILLING_GATEWAY (default 127.0.0.1).
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		static readonly BlockingCollection<string> commands = new BlockingCollection<string>();

		public static void Main(string[] args)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "http://127.0.0.1:18080";
			HttpClient.DefaultProxy = new WebProxy(proxy);
			WebRequest.DefaultWebProxy = new WebProxy(proxy);
			if (Environment.GetEnvironmentVariable("BILLING_GATEWAY") == null)
				Environment.SetEnvironmentVariable("BILLING_GATEWAY", "127.0.0.1");
			int frameRate = int.Parse(Environment.GetEnvironmentVariable("FRAME_RATE") ?? "30");

			new Thread(ReadCommands) { IsBackground = true }.Start();
			Scenes.Start();
			Stopwatch clock = Stopwatch.StartNew();
			double last = 0;
			while (!Application.isQuitting)
			{
				string command;
				while (commands.TryTake(out command))
					Run(command);
				double now = clock.Elapsed.TotalSeconds;
				PlayerLoop.Step((float)(now - last));
				last = now;
				Thread.Sleep(Math.Max(0, (int)(1000.0 / frameRate - (clock.Elapsed.TotalSeconds - now) * 1000)));
			}
		}

		/// <summary>Reads the commands; "wait SECONDS" holds back the ones after it.</summary>
		static void ReadCommands()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.StartsWith("wait "))
					Thread.Sleep((int)(float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture) * 1000));
				else if (line != "")
					commands.Add(line);
			}
		}

		public static void Run(string command)
		{
			Console.WriteLine("> " + command);
			string word = command.Split(' ')[0];
			string rest = command.Length > word.Length ? command.Substring(word.Length + 1) : "";
			switch (word)
			{
				case "click":
					Input.Click(rest);
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(rest, out key))
						Input.Key(key);
					else
						Console.WriteLine("no key named " + rest);
					break;
				case "alert":
					PhoneActivity.AnswerAlert(rest);
					break;
				case "web":
					PhoneActivity.UnitySendMessage("WebviewManager", "OnWebMessage", rest);
					break;
				case "screen":
					foreach (string line in Screen())
						Console.WriteLine(line);
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Console.WriteLine("commands: click NAME, key NAME, wait SECONDS, alert BUTTONTEXT, web MESSAGE, screen, quit");
					break;
			}
		}

		/// <summary>
		/// What a person sees: the active objects that show a text, and those that can be tapped
		/// (with a collider; marked "[tap]", by the name a click takes, with the texts they hold).
		/// A text turned away from the camera (on a card lying face down) is not seen.
		/// </summary>
		public static string[] Screen()
		{
			Vector3 view = Camera.main != null ? Camera.main.transform.forward : Vector3.forward;
			Func<Component, bool> seen = c => Vector3.Dot(c.transform.forward, view) > -0.5f;
			return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>()
				.Where(go => go.collider != null || (seen(go.transform) && go.GetComponents<Component>().Any(c => Text(c) != null)))
				.Select(go => go.collider != null
					? "[tap] " + Collider.ClickName(go) + string.Concat(go.GetComponentsInChildren<Component>().Where(seen).Select(Text).Where(t => !string.IsNullOrEmpty(t)).Select(t => " \"" + t.Trim() + "\""))
					: go.name + string.Concat(go.GetComponents<Component>().Select(Text).Where(t => t != null).Select(t => " \"" + t.Trim() + "\"")))
				.ToArray();
		}

		static string Text(Component c)
		{
			if (c is SysFontText) return ((SysFontText)c).Text;
			if (c is tk2dTextMesh) return ((tk2dTextMesh)c).text;
			if (c is TextMesh) return ((TextMesh)c).text;
			return null;
		}
	}
}
