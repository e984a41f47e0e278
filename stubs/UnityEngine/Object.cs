/*
 * Stand-in for Unity's object model: Object, GameObject, Component, Behaviour and the frame-less
 * parts of their life cycle (Awake and OnEnable on add, Destroy at the end of the frame,
 * DontDestroyOnLoad, Instantiate copying an object and its components' fields). The frame loop
 * that calls Start, Update and LateUpdate is PlayerLoop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
				PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.transform.root.gameObject.persistent = true;
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null)
				return go.Clone(null);
			Component c = original as Component;
			if (c != null)
				return c.gameObject.Clone(null).GetComponent(c.GetType());
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			Reflect.CopyFields(original, copy, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go.active || go.destroyed)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// <summary>Copies the fields of one object onto another, remapping references inside a cloned hierarchy.</summary>
	internal static class Reflect
	{
		public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
					break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					Object o = v as Object;
					if (o != null && map != null && map.ContainsKey(o))
						v = map[o];
					f.SetValue(to, v);
				}
			}
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			lock (methods)
			{
				if (!methods.TryGetValue(key, out m))
				{
					for (Type t = type; t != null && m == null; t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
					methods[key] = m;
				}
			}
			return m;
		}

		/// <summary>Calls a method by name with no or one argument; returns false when there is none.</summary>
		public static bool Call(object target, string name, object arg, bool passArg, out object result)
		{
			result = null;
			MethodInfo m = Method(target.GetType(), name);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? new object[0] : new object[] { passArg ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		internal bool isAsset;
		bool activeSelf = true;
		Transform cachedTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			all.Add(this);
			cachedTransform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return cachedTransform; }
		}

		/// <summary>Makes this a loaded asset (a prefab): out of the scene, its behaviours never woken.</summary>
		internal void MakeAsset()
		{
			isAsset = true;
			all.Remove(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool active
		{
			get { return activeSelf && !destroyed; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			foreach (Component c in components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null)
					continue;
				if (value)
				{
					if (!isAsset)
						b.Activate();
				}
				else if (b.enabled && b.awoken)
				{
					MonoBehaviour mb = b as MonoBehaviour;
					if (mb != null)
						mb.StopAllCoroutines();
					b.Message("OnDisable");
				}
			}
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in transform)
				child.gameObject.SetActiveRecursively(state);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null && active && !isAsset)
				b.Activate();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed)
					return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (active)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in transform)
			{
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (includeInactive || active)
				found.AddRange(GetComponents(type));
			foreach (Transform child in transform)
				child.gameObject.Collect(type, includeInactive, found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>Finds an active object by name, or by a path of names from a root ("A/B/C").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in all.ToArray())
				{
					if (go.active && go.transform.parent == null && go.name == parts[0])
					{
						Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
						if (parts.Length == 1)
							return go;
						if (t != null && t.gameObject.active)
							return t.gameObject;
					}
				}
				return null;
			}
			foreach (GameObject go in all.ToArray())
				if (go.active && go.name == name)
					return go;
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options, false);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			SendMessage(methodName, value, options, true);
		}

		internal bool SendMessage(string methodName, object value, SendMessageOptions options, bool passArg)
		{
			bool received = false;
			if (!active)
				return false;
			foreach (Component c in components.ToArray())
			{
				object result;
				if (c is MonoBehaviour && !c.destroyed && Reflect.Call(c, methodName, value, passArg, out result))
				{
					received = true;
					if (result is System.Collections.IEnumerator)
						((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)result);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			return received;
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			BroadcastMessage(methodName, value, options, true);
		}

		bool BroadcastMessage(string methodName, object value, SendMessageOptions options, bool passArg)
		{
			bool received = SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver, passArg);
			foreach (Transform child in transform)
				received |= child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver, passArg);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver on " + name);
			return received;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			// Scripts first: their OnDestroy still reaches the object's renderer, collider and the rest.
			foreach (Component c in components.OrderBy(c => c is MonoBehaviour ? 0 : 1).ToArray())
				c.DestroyNow();
			destroyed = true;
			transform.SetParentQuiet(null);
			all.Remove(this);
		}

		/// <summary>Copies this object, its children and their components' fields; references inside the copy point at the copy.</summary>
		internal GameObject Clone(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			PlayerLoop.building++;
			GameObject copy = CloneTree(parent, map, pairs, true);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				Reflect.CopyFields(p.Key, p.Value, map);
				Behaviour b = p.Key as Behaviour;
				if (b != null)
					((Behaviour)p.Value).enabled = b.enabled;
			}
			PlayerLoop.building--;
			PlayerLoop.FlushAwake();
			return copy;
		}

		GameObject CloneTree(Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool top)
		{
			GameObject copy = new GameObject(top ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.layer = layer;
			copy.activeSelf = activeSelf;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			if (parent != null)
				copy.transform.SetParentQuiet(parent);
			foreach (Component c in components)
			{
				if (c is Transform)
					continue;
				Component cc = copy.AddComponent(c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.CloneTree(copy.transform, map, pairs, false);
			return copy;
		}
	}

	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
		public Camera camera { get { return owner.camera; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { owner.BroadcastMessage(methodName, value); }

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			Behaviour b = this as Behaviour;
			if (b != null && b.awoken)
			{
				if (b.enabled && owner.active)
					b.Message("OnDisable");
				b.Message("OnDestroy");
			}
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
				mb.StopAllCoroutines();
			destroyed = true;
			if (!(this is Transform) || owner.destroyed)
				owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject.active)
					Message(value ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>Awake the first time the object is active, then OnEnable; during a scene build both wait until it is built.</summary>
		internal void Activate()
		{
			if (PlayerLoop.building > 0)
			{
				PlayerLoop.pendingAwake.Add(this);
				return;
			}
			if (!awoken)
			{
				awoken = true;
				PlayerLoop.behaviours.Add(this);
				Message("Awake");
			}
			if (isEnabled && gameObject.active && !destroyed)
				Message("OnEnable");
		}

		internal void Message(string method)
		{
			if (!(this is MonoBehaviour))
				return;
			object result;
			try
			{
				if (Reflect.Call(this, method, null, false, out result) && result is System.Collections.IEnumerator && !destroyed)
					((MonoBehaviour)this).StartCoroutine((System.Collections.IEnumerator)result);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
