/*
 * Stand-in for the Unity player's frame loop, driven by the start (stubs/Player) or the tests:
 * each Step runs Start, Update, invokes, coroutines and LateUpdate of the active behaviours,
 * then the end-of-frame destroys and a pending level load. Time advances by the step given
 * (simulated) or by the clock (real). A level load destroys what is not kept across loads and asks
 * SceneBuilder, the start's scene table, for the new scene's root objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
		internal static int building;
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Queue<Action> mainThread = new Queue<Action>();
		static string levelToLoad;
		static bool loadAdditive;

		/// <summary>The scene table: builds the root objects of the named scene.</summary>
		public static Action<string> SceneBuilder;

		public static int frameCount { get; private set; }

		/// <summary>Builds a scene's objects with their Awake and OnEnable held until all exist, as a scene load does.</summary>
		public static void Build(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			FlushAwake();
		}

		internal static void FlushAwake()
		{
			if (building > 0)
				return;
			Behaviour[] pending = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (Behaviour b in pending)
				if (!b.destroyed && b.gameObject.active && !b.awoken)
				{
					b.awoken = true;
					behaviours.Add(b);
					b.Message("Awake");
				}
			foreach (Behaviour b in pending)
				if (!b.destroyed && b.gameObject.active && b.enabled)
					b.Message("OnEnable");
		}

		/// <summary>Loads the named scene at once, as the first scene of the player.</summary>
		public static void LoadFirstScene(string name)
		{
			Application.loadedLevelName = name;
			Console.WriteLine("[scene] " + name);
			BuildScene(name);
		}

		/// <summary>
		/// Builds a scene from the scene table, then fills each serialized reference its behaviours
		/// left null: with the scene's component of that type, else, for an engine or plug-in type, a
		/// blank placeholder object named after the field (always a placeholder for a Transform or
		/// GameObject field). A field of the game's own type with no such component stays null.
		/// </summary>
		static void BuildScene(string name)
		{
			Build(() =>
			{
				HashSet<GameObject> before = new HashSet<GameObject>(GameObject.all);
				SceneBuilder(name);
				GameObject[] built = GameObject.all.Where(go => !before.Contains(go)).ToArray();
				foreach (GameObject go in built)
					foreach (Component c in go.components.ToArray())
						FillReferences(c, built);
			});
		}

		static void FillReferences(Component c, GameObject[] scene)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false);
					Type ft = f.FieldType;
					if (!serialized || !(typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject)) || (Object)f.GetValue(c) != null)
						continue;
					Component existing = ft == typeof(Transform) || ft == typeof(GameObject) ? null
						: c.gameObject.components.Concat(scene.SelectMany(go => go.components)).FirstOrDefault(x => ft.IsInstanceOfType(x) && x != c);
					if (existing == null && ft.Assembly != typeof(Object).Assembly && ft.Assembly.GetName().Name != "Plugins")
						continue;
					if (existing == null)
					{
						GameObject placeholder = new GameObject(f.Name);
						existing = ft == typeof(GameObject) || ft == typeof(Transform) ? placeholder.transform : placeholder.AddComponent(ft);
					}
					f.SetValue(c, ft == typeof(GameObject) ? (object)existing.gameObject : existing);
				}
		}

		/// <summary>Queues work for the main thread (the next frame), as callbacks from other threads need.</summary>
		public static void RunOnMainThread(Action action)
		{
			lock (mainThread)
				mainThread.Enqueue(action);
		}

		/// <summary>Runs one frame in which the clocks advance by deltaTime seconds.</summary>
		public static void Step(float deltaTime)
		{
			frameCount++;
			Time.Advance(deltaTime);
			Input.BeginFrame();
			int queued;
			lock (mainThread)
				queued = mainThread.Count;
			for (; queued > 0; queued--)
			{
				Action a;
				lock (mainThread)
					a = mainThread.Dequeue();
				Guard(a);
			}
			foreach (Behaviour b in Live())
				if (!b.started)
				{
					b.started = true;
					b.Message("Start");
				}
			foreach (Behaviour b in Live())
				if (b.started)
					b.Message("Update");
			foreach (Behaviour b in Live())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null)
				{
					mb.StepInvocations();
					mb.StepCoroutines();
				}
			}
			foreach (Behaviour b in Live())
				if (b.started)
					b.Message("LateUpdate");
			EndOfFrame();
		}

		static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static Behaviour[] Live()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.Where(b => b.enabled && !b.destroyed && b.gameObject.active).ToArray();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (Time.time >= d.Value)
				{
					destroyQueue.Remove(d);
					d.Key.DestroyNow();
				}
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				if (!loadAdditive)
				{
					foreach (GameObject go in GameObject.all.ToArray())
						if (!go.destroyed && go.transform.parent == null && !go.persistent)
							go.DestroyNow();
					Application.loadedLevelName = level;
				}
				Console.WriteLine("[scene] " + level);
				BuildScene(level);
				foreach (Behaviour b in Live())
					b.Message("OnLevelWasLoaded");
			}
		}

		internal static void LoadLevel(string name, bool additive)
		{
			levelToLoad = name;
			loadAdditive = additive;
		}

		/// <summary>Sends OnApplicationPause(paused) to every active behaviour, as the phone's home key does.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in Live())
			{
				object result;
				if (b is MonoBehaviour)
					Guard(() => Reflect.Call(b, "OnApplicationPause", paused, true, out result));
			}
		}

		/// <summary>Forgets every object and clock, for a fresh run (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				go.DestroyNow();
			GameObject.all.Clear();
			behaviours.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			lock (mainThread)
				mainThread.Clear();
			levelToLoad = null;
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			Application.loadedLevelName = "";
			Application.quitRequested = false;
			PhoneActivity.Reset();
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;

		public static int frameCount
		{
			get { return PlayerLoop.frameCount; }
		}

		internal static void Advance(float seconds)
		{
			deltaTime = seconds * timeScale;
			time += deltaTime;
			realtimeSinceStartup += seconds;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
		}
	}
}
