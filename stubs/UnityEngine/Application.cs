/*
 * Stand-in for Unity's Application, Screen, PlayerPrefs (kept in a file), Input (driven by the
 * Player's typed "click NAME" and "key NAME"), SystemInfo, Handheld and Debug (to standard
 * output). Settings come from environment variables: UNITY_PREFS_FILE, UNITY_SCREEN ("960x640"),
 * UNITY_DEVICE_ID, UNITY_DEVICE_MODEL, UNITY_DATA_PATH, UNITY_NETWORK ("carrier" for mobile data).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		internal static bool quitRequested;

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// Always Android here, on any machine, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isQuitting
		{
			get { return quitRequested; }
		}

		/// <summary>Wi-Fi, or the carrier's mobile data when UNITY_NETWORK is "carrier".</summary>
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("UNITY_NETWORK") == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// The same folder as persistentDataPath in this stub, unlike Unity, where dataPath is the
		/// game's data folder and differs from persistentDataPath.
		/// </summary>
		public static string dataPath
		{
			get { return persistentDataPath; }
		}

		/// <summary>Takes effect at the end of the frame, as in Unity.</summary>
		public static void LoadLevel(string name)
		{
			PlayerLoop.LoadLevel(name, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			PlayerLoop.LoadLevel(name, true);
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[url] " + url);
		}

		/// <summary>
		/// Only sets a flag and prints, unlike Unity, which closes the player.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
			Console.WriteLine("[quit]");
		}

		/// <summary>
		/// Writes an empty file, where Unity writes a PNG image of the screen.
		/// </summary>
		public static void CaptureScreenshot(string fileName)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, fileName), new byte[0]);
		}
	}

	public static class Screen
	{
		static int Size(int index, int fallback)
		{
			string s = Environment.GetEnvironmentVariable("UNITY_SCREEN");
			int v;
			return s != null && s.Split('x').Length == 2 && int.TryParse(s.Split('x')[index], out v) ? v : fallback;
		}

		public static int width
		{
			get { return Size(0, 960); }
		}

		public static int height
		{
			get { return Size(1, 640); }
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("UNITY_PREFS_FILE") ?? Path.Combine(Application.persistentDataPath, "prefs.txt"); }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Values.ContainsKey(key) && int.TryParse(Values[key], out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.ContainsKey(key) ? Values[key] : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }

		/// <summary>
		/// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the player quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}

		/// <summary>Forgets the values read, so the next read takes the file again (tests that change the file).</summary>
		public static void Reload()
		{
			values = null;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Menu = 319,
		Mouse0 = 323
	}

	/// <summary>
	/// "click NAME": the next frame has the mouse down and the frame after it the mouse up, and during
	/// both a raycast hits only the named object. "key NAME": GetKeyDown, GetKey and GetKeyUp are true
	/// for the next frame.
	/// </summary>
	public static class Input
	{
		static readonly Queue<string> clicks = new Queue<string>();
		static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
		static int clickPhase;
		static KeyCode key;
		internal static string clickTarget;

		/// <summary>
		/// Always the screen's centre, unlike Unity, which gives the pointer's position.
		/// </summary>
		public static Vector3 mousePosition
		{
			get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }
		}

		public static void Click(string objectName)
		{
			lock (clicks)
				clicks.Enqueue(objectName);
		}

		public static void Key(KeyCode code)
		{
			lock (keys)
				keys.Enqueue(code);
		}

		internal static void BeginFrame()
		{
			key = KeyCode.None;
			lock (keys)
				if (keys.Count > 0)
					key = keys.Dequeue();
			if (clickPhase == 1)
				clickPhase = 2;
			else
			{
				clickPhase = 0;
				clickTarget = null;
				lock (clicks)
					if (clicks.Count > 0)
					{
						clickTarget = clicks.Dequeue();
						clickPhase = 1;
					}
			}
		}

		internal static void Reset()
		{
			clicks.Clear();
			keys.Clear();
			clickPhase = 0;
			clickTarget = null;
			key = KeyCode.None;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && clickPhase == 1; }
		public static bool GetMouseButton(int button) { return button == 0 && clickPhase == 1; }
		public static bool GetKeyDown(KeyCode code) { return key == code && code != KeyCode.None; }
		public static bool GetKeyUp(KeyCode code) { return key == code && code != KeyCode.None; }
		public static bool GetKey(KeyCode code) { return key == code && code != KeyCode.None; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "device-0001"; }
		}

		public static string deviceModel
		{
			get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "Phone"; }
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Console.WriteLine("[vibrate]");
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}
	}
}
