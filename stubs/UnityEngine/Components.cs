/*
 * Stand-in for Unity's renderers, materials, textures, audio, animation, cameras, text meshes and
 * colliders: they hold the state the game sets and reads and draw nothing. A collider's raycast
 * hits only the object that the Player's "click NAME" names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute
	{
		public ContextMenu(string name)
		{
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader in this stub; Unity returns null for a shader it cannot
			// find.
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public TextureWrapMode wrapMode;
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum TextureFormat
	{
		ARGB32,
		RGB24,
		RGBA32
	}

	public class Texture2D : Texture
	{
		Texture2D() : this(1, 1)
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>Reads the size of a PNG or JPEG; the pixels are not kept.</summary>
		public bool LoadImage(byte[] data)
		{
			// Unlike Unity, which decodes the pixels and returns false for data it cannot read,
			// this stub reads only a PNG's size and returns true for any array of 24 or more
			// bytes.
			if (data == null || data.Length < 24)
				return false;
			if (data[0] == 0x89 && data[1] == 'P')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return true;
		}

		public void Apply()
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			foreach (KeyValuePair<string, Texture> t in source.textures)
				textures[t.Key] = t.Value;
			foreach (KeyValuePair<string, Color> c in source.colors)
				colors[c.Key] = c.Value;
		}

		public Material() : this((Shader)null)
		{
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetTexture(string property, Texture texture) { textures[property] = texture; }
		public void SetColor(string property, Color color) { colors[property] = color; }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];

		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		public bool enabled = true;

		/// <summary>Like Unity, reading material gives this renderer its own copy to change.</summary>
		public Material material
		{
			// Here the getter hands back the same material each time and makes no copy, unlike
			// Unity, which gives the renderer its own instance on first read.
			get { return mats[0]; }
			set { mats = new[] { value }; }
		}

		public Material[] materials
		{
			get { return mats; }
			set { mats = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		float startedAt = -1f;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying
		{
			get { return clip != null && startedAt >= 0 && (loop || Time.time - startedAt < clip.length); }
		}

		public float time
		{
			get { return isPlaying ? Time.time - startedAt : 0f; }
			set { if (startedAt >= 0) startedAt = Time.time - value; }
		}

		public void Play() { startedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { startedAt = -1f; }
		/// <summary>
		/// Pause acts as Stop here: isPlaying turns false and the play position is lost, while
		/// Unity keeps the position.
		/// </summary>
		public void Pause() { startedAt = -1f; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 5
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;

		public float length
		{
			get { return clip != null ? clip.length : 1f; }
		}
	}

	/// <summary>Holds named clips; a clip plays for its length (once) or until stopped (loop).</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		readonly List<string> queue = new List<string>();
		string playing;
		float startedAt;
		public AnimationClip clip;
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name gets a new state with a one-second clip here; Unity returns
				// null.
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return states.Values.ToList().GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string name)
		{
			this[name].clip = clip;
		}

		public bool isPlaying
		{
			get { return playing != null && IsPlaying(playing); }
		}

		public bool IsPlaying(string name)
		{
			if (playing != name)
				return false;
			AnimationState s = this[name];
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip != null && s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
				return true;
			if (Time.time - startedAt < s.length / Mathf.Max(Mathf.Abs(s.speed), 0.0001f))
				return true;
			// A queued clip starts only when this is called after the current clip has run out;
			// Unity advances the queue each frame.
			if (queue.Count > 0)
			{
				string next = queue[0];
				queue.RemoveAt(0);
				Play(next);
			}
			return false;
		}

		public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault()); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name, PlayMode mode) { return Play(name); }

		public bool Play(string name)
		{
			if (name == null)
				return false;
			playing = name;
			startedAt = Time.time;
			this[name].time = 0f;
			return true;
		}

		public AnimationState PlayQueued(string name) { return PlayQueued(name, QueueMode.CompleteOthers); }

		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			if (mode == QueueMode.PlayNow || !isPlaying)
				Play(name);
			else
				queue.Add(name);
			return this[name];
		}

		public AnimationState CrossFadeQueued(string name) { return PlayQueued(name); }
		public AnimationState CrossFadeQueued(string name, float fade, QueueMode mode) { return PlayQueued(name, mode); }

		public void Stop()
		{
			playing = null;
			queue.Clear();
		}

		public void Stop(string name)
		{
			if (playing == name)
				Stop();
		}
	}

	public enum TransparencySortMode
	{
		Default,
		Perspective,
		Orthographic
	}

	public class Camera : Behaviour
	{
		static Camera current;
		public float depth;
		public TransparencySortMode transparencySortMode;

		/// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
				// Unity returns null when no camera is tagged MainCamera; this stub falls back to
				// the first enabled camera.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			// The screen position is ignored: the ray always runs from the camera along its
			// forward axis.
			return new Ray(transform.position, transform.forward);
		}
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public class Font : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public TextAnchor anchor;
		public Color color = Color.white;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// The object's name, with "#k" when k-1 active objects before it share the name (the first
		/// of several is "NAME#1").
		/// </summary>
		public static string ClickName(GameObject go)
		{
			GameObject[] same = GameObject.all.Where(o => o.active && o.name == go.name).ToArray();
			return same.Length < 2 ? go.name : go.name + "#" + (Array.IndexOf(same, go) + 1);
		}

		/// <summary>Hits only while the Player's click names this object ("NAME", or "NAME#k" for one of several).</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			string target = Input.clickTarget;
			if (!enabled || !gameObject.active || target == null || (target != gameObject.name && target != ClickName(gameObject)))
				return false;
			hitInfo.collider = this;
			hitInfo.point = transform.position;
			hitInfo.distance = Vector3.Distance(ray.origin, transform.position);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public Vector3 extents
		{
			get { return size * 0.5f; }
			set { size = value * 2f; }
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class SphereCollider : Collider
	{
	}

	public struct LayerMask
	{
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

		/// <summary>A layer name the project uses gets the next free layer number.</summary>
		public static int NameToLayer(string name)
		{
			int i = layers.IndexOf(name);
			if (i >= 0)
				return i;
			layers.Add(name);
			return layers.Count - 1;
		}
	}
}
