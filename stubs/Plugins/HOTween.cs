/*
 * Stand-in for the HOTween plug-in (Holoville.HOTween): HOTween.To animates named fields or
 * properties of a target (float, int, Vector2, Vector3, Color, Quaternion; a Vector3 given for a
 * Quaternion is Euler angles) over time with an ease, delay and loops, calling OnStart, OnUpdate
 * and OnComplete. Tweens advance each frame from a hidden engine object, by Time.deltaTime; a
 * tween whose target object is destroyed ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(Holoville.HOTween.TweenEvent e);
	}
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>The base of HOTween's value plug-ins; only here so that the namespace the game imports exists.</summary>
	public abstract class ABSTweenPlugin
	{
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only these nine eases exist in this stub, while HOTween's EaseType has many more, such as
	/// EaseInSine and the Cubic, Quint, Back and Bounce families.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseOutSine,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseOutQuart,
		EaseOutExpo,
		EaseInCirc,
		EaseOutElastic
	}

	/// <summary>
	/// This stub has no Incremental loop type, which HOTween offers beside Restart and Yoyo.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public class TweenEvent
	{
		public Tweener tween { get; internal set; }
		public object[] parms { get; internal set; }
	}

	public class TweenParms
	{
		internal class Property
		{
			public string name;
			public object end;
			public bool relative;
			public EaseType ease = EaseType.EaseOutQuad;
		}

		internal readonly List<Property> props = new List<Property>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onStart, onComplete;
		internal TweenDelegate.TweenCallbackWParms onUpdateWParms, onCompleteWParms;
		internal object[] updateParms, completeParms;

		public TweenParms Prop(string propName, object endVal)
		{
			return Prop(propName, endVal, false);
		}

		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			props.Add(new Property { name = propName, end = endVal, relative = isRelative, ease = ease });
			return this;
		}

		/// <summary>Sets the ease of the tween and of the properties added so far.</summary>
		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			foreach (Property p in props)
				p.ease = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public TweenParms Loops(int loops)
		{
			return Loops(loops, LoopType.Restart);
		}

		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback function)
		{
			onStart = function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
		{
			onCompleteWParms = function;
			completeParms = funcParms;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
		{
			onUpdateWParms = function;
			updateParms = funcParms;
			return this;
		}
	}

	/// <summary>
	/// This stub's Tweener can only be completed or killed. HOTween's Tweener can also be paused,
	/// played, rewound and restarted.
	/// </summary>
	public class Tweener
	{
		class Channel
		{
			public TweenParms.Property prop;
			public MemberInfo member;
			public object start;
			public object end;
		}

		readonly List<Channel> channels = new List<Channel>();
		readonly TweenParms parms;
		readonly float duration;
		float elapsed;
		int completedLoops;
		bool started;

		public object target { get; private set; }
		public bool isComplete { get; private set; }
		internal bool killed;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			foreach (TweenParms.Property p in parms.props)
			{
				MemberInfo m = (MemberInfo)target.GetType().GetProperty(p.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?? target.GetType().GetField(p.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null)
					throw new ArgumentException(target.GetType().Name + " has no member " + p.name);
				channels.Add(new Channel { prop = p, member = m });
			}
		}

		Type TypeOf(MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
		}

		object Get(MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).GetValue(target) : ((FieldInfo)m).GetValue(target);
		}

		void Set(MemberInfo m, object v)
		{
			if (m is PropertyInfo)
				((PropertyInfo)m).SetValue(target, v);
			else
				((FieldInfo)m).SetValue(target, v);
		}

		void Begin()
		{
			started = true;
			foreach (Channel c in channels)
			{
				c.start = Get(c.member);
				object end = c.prop.end;
				if (TypeOf(c.member) == typeof(Quaternion) && end is Vector3)
					end = Quaternion.Euler((Vector3)end);
				if (c.prop.relative)
					end = Add(c.start, end);
				c.end = end;
			}
			if (parms.onStart != null)
				parms.onStart();
		}

		static object Add(object a, object b)
		{
			if (a is float) return (float)a + Convert.ToSingle(b);
			if (a is int) return (int)a + Convert.ToInt32(b);
			if (a is Vector3) return (Vector3)a + (Vector3)b;
			if (a is Vector2) return (Vector2)a + (Vector2)b;
			if (a is Color) return (Color)a + (Color)b;
			if (a is Quaternion) return (Quaternion)a * (Quaternion)b;
			return b;
		}

		static object Lerp(object a, object b, float t)
		{
			if (a is float) return (float)a + (Convert.ToSingle(b) - (float)a) * t;
			if (a is int) return (int)Math.Round((int)a + (Convert.ToInt32(b) - (int)a) * t);
			if (a is Vector3) { Vector3 x = (Vector3)a, y = (Vector3)b; return x + (y - x) * t; }
			if (a is Vector2) { Vector2 x = (Vector2)a, y = (Vector2)b; return x + (y - x) * t; }
			if (a is Color) { Color x = (Color)a, y = (Color)b; return x + (y - x) * t; }
			if (a is Quaternion) return Quaternion.Lerp((Quaternion)a, (Quaternion)b, t);
			return t < 1f ? a : b;
		}

		static float Evaluate(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return 1f - (1f - t) * (1f - t);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
				case EaseType.EaseOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
				case EaseType.EaseOutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case EaseType.EaseInCirc: return 1f - Mathf.Sqrt(1f - t * t);
				case EaseType.EaseOutElastic: return t == 0f || t == 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
				case EaseType.Linear:
				default: return t;
			}
		}

		void Apply(float position)
		{
			bool backwards = parms.loopType == LoopType.Yoyo && completedLoops % 2 == 1;
			float t = duration <= 0f ? 1f : Mathf.Clamp01(position / duration);
			if (backwards)
				t = 1f - t;
			foreach (Channel c in channels)
				Set(c.member, Lerp(c.start, c.end, Evaluate(c.prop.ease, t)));
			if (parms.onUpdateWParms != null)
				parms.onUpdateWParms(new TweenEvent { tween = this, parms = parms.updateParms });
		}

		/// <summary>Advances the tween; true once it is complete.</summary>
		internal bool Advance(float deltaTime)
		{
			if (isComplete || killed || (target is UnityEngine.Object && !(UnityEngine.Object)target))
				return true;
			elapsed += deltaTime;
			if (elapsed < parms.delay)
				return false;
			if (!started)
				Begin();
			float position = elapsed - parms.delay;
			while (position >= duration && (parms.loops < 0 || completedLoops < parms.loops - 1))
			{
				completedLoops++;
				elapsed -= Mathf.Max(duration, 0.0001f);
				position = elapsed - parms.delay;
			}
			Apply(position);
			if (position >= duration && parms.loops >= 0)
			{
				Finish();
				return true;
			}
			return false;
		}

		void Finish()
		{
			isComplete = true;
			if (parms.onComplete != null)
				parms.onComplete();
			if (parms.onCompleteWParms != null)
				parms.onCompleteWParms(new TweenEvent { tween = this, parms = parms.completeParms });
		}

		/// <summary>Jumps to the end and calls OnComplete; an endless tween is only stopped.</summary>
		public void Complete()
		{
			if (isComplete || killed)
				return;
			if (!started)
				Begin();
			if (parms.loops >= 0)
			{
				completedLoops = Math.Max(parms.loops - 1, 0);
				Apply(duration);
				Finish();
			}
			else
				killed = true;
		}

		public void Kill()
		{
			killed = true;
		}

	}

	public class HOTween : MonoBehaviour
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static HOTween engine;

		void Update()
		{
			foreach (Tweener t in tweens.ToArray())
			{
				bool done;
				try
				{
					done = t.Advance(Time.deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
				}
				if (done)
					tweens.Remove(t);
			}
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (!engine)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				engine = go.AddComponent<HOTween>();
			}
			Tweener t = new Tweener(target, duration, parms);
			tweens.Add(t);
			return t;
		}

		static Tweener[] Of(object target)
		{
			return tweens.Where(t => ReferenceEquals(t.target, target)).ToArray();
		}

		public static int Kill()
		{
			int n = tweens.Count;
			foreach (Tweener t in tweens)
				t.Kill();
			tweens.Clear();
			return n;
		}

		public static int Kill(object target)
		{
			Tweener tween = target as Tweener;
			Tweener[] found = tween != null ? new[] { tween } : Of(target);
			foreach (Tweener t in found)
			{
				t.Kill();
				tweens.Remove(t);
			}
			return found.Length;
		}

		public static int Complete(object target)
		{
			Tweener[] found = Of(target);
			foreach (Tweener t in found)
			{
				t.Complete();
				tweens.Remove(t);
			}
			return found.Length;
		}

		public static bool IsTweening(object target)
		{
			return Of(target).Any(t => !t.isComplete && !t.killed);
		}
	}
}
