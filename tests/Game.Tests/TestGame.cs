/*
 * Runs the game as the Player joins it, in simulated time: the engine loop, the Player's scene
 * table, the phone stand-in, and the web stand-in on a free loopback port that every web request
 * reaches (as the Player's proxy setting does). Each Boot starts from a fresh data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
	public static readonly WebServer Web;
	public static readonly BillingServer Billing = new BillingServer();
	public static readonly RelayServer Relay = new RelayServer();
	public static readonly int WebPort;
	public static readonly List<string> Requests = new List<string>();
	public static readonly Dictionary<string, HttpRequest> LastRequest = new Dictionary<string, HttpRequest>();
	/// <summary>What the phone's web view was asked to do: the pages opened, "back", "closed".</summary>
	public static readonly List<string> WebView = new List<string>();
	/// <summary>Frames take their real time, for a test that plays with another process.</summary>
	public static bool RealTime;
	/// <summary>Replaces the web stand-in's answer for a path, where a test needs another.</summary>
	public static Func<HttpRequest, HttpReply> Override;

	static TestGame()
	{
		Web = Servers.Program.CreateWeb(new string[0]);
		HttpServer http = new HttpServer(0, r =>
		{
			lock (Requests)
			{
				Requests.Add(r.Host + r.Path);
				LastRequest[r.Path] = r;
			}
			return (Override != null ? Override(r) : null) ?? Web.Handle(r);
		});
		http.Start();
		WebPort = http.Port;
		Relay.Start(0);
		Environment.SetEnvironmentVariable("PHOTON_RELAY", "127.0.0.1:" + Relay.Port);
		Billing.Start(17090);
		Environment.SetEnvironmentVariable("BILLING_GATEWAY", "127.0.0.1");
		PhoneActivity.Methods["openWebView"] = a => { WebView.Add(a[0].ToString()); return null; };
		PhoneActivity.Methods["webViewBack"] = a => { WebView.Add("back"); return null; };
		PhoneActivity.Methods["closeWebView"] = a => { WebView.Add("closed"); return null; };
		PhoneActivity.Methods["webViewResult"] = a => { WebView.Add("result " + a[0] + " " + a[1]); return null; };
		PhoneActivity.Methods["webViewFailure"] = a => { WebView.Add("failure " + a[0] + " " + a[1]); return null; };
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + http.Port);
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + http.Port);
	}

	/// <summary>Forgets the last run and starts the first scene with a new data folder (or the one given).</summary>
	public static string Boot(string dataPath = null)
	{
		PlayerLoop.Reset();
		ForgetStatics();
		Web.ServerCode = "3";
		Web.Notice = null;
		Override = null;
		lock (Requests)
		{
			Requests.Clear();
			LastRequest.Clear();
			WebView.Clear();
		}
		if (dataPath == null)
		{
			Web.State = new GameState();
			Billing.LastPrice = Web.State.LastPrice;
		}
		dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
		PlayerPrefs.Reload();
		Player.Scenes.Start();
		return dataPath;
	}

	/// <summary>
	/// Clears the game's static events and cached instances, as a new process starts without them.
	/// </summary>
	static void ForgetStatics()
	{
		foreach (Type t in typeof(InterScene).Assembly.GetTypes())
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
					f.SetValue(null, null);
	}

	/// <summary>
	/// Steps frames of 1/30 s until the condition holds; fails past the simulated limit once the real
	/// seconds (15) have passed too (the web stand-in answers in real time).
	/// </summary>
	public static void RunUntil(Func<bool> condition, float maxSeconds = 30f, double realSeconds = 15)
	{
		float limit = Time.time + maxSeconds;
		System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(Time.time < limit || real.Elapsed.TotalSeconds < realSeconds, "condition not met within " + maxSeconds + " simulated seconds");
			PlayerLoop.Step(1f / 30f);
			Thread.Sleep(RealTime ? 33 : 1);
		}
	}

	public static void Run(float seconds)
	{
		float until = Time.time + seconds;
		RunUntil(() => Time.time >= until, seconds + 1f);
	}

	public static bool Requested(string hostAndPath)
	{
		lock (Requests)
			return Requests.Contains(hostAndPath);
	}

	/// <summary>Boots, taps the notice and runs until the main menu has the user's profile.</summary>
	public static void BootToMain(string dataPath = null)
	{
		Boot(dataPath);
		TapNoticeAndLogin();
	}

	public static void TapNoticeAndLogin()
	{
		RunUntil(() => GameObject.Find("Instruction") != null && GameObject.Find("Instruction").renderer.enabled);
		Input.Click("");
		RunUntil(() => Application.loadedLevelName == "MainScene" && UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Any(o => o.name.StartsWith("Avatar_")));
	}

	/// <summary>The user the web stand-in keeps for this phone.</summary>
	public static User ThisUser
	{
		get { return Web.State.UserForDevice(RalratiaADBinding.getAndroidID()); }
	}

	public static void Click(string name, float seconds = 1f)
	{
		Input.Click(name);
		Run(seconds);
	}
}
