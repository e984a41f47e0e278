/*
 * Stand-in for Unity's MonoBehaviour: coroutines (run at once up to their first yield, resumed by
 * the frame loop after Update), Invoke/InvokeRepeating/CancelInvoke, and the yield instructions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>True while the coroutine that yielded this must keep waiting.</summary>
		internal virtual bool keepWaiting
		{
			get { return false; }
		}
	}

	public class WaitForSeconds : YieldInstruction
	{
		readonly float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}

		internal override bool keepWaiting
		{
			get { return Time.time < until; }
		}
	}

	/// <summary>
	/// Yielding this does not wait for the frame's end here: keepWaiting is false, so Step resumes
	/// the coroutine at once within the same call, and WaitForFixedUpdate behaves the same way.
	/// </summary>
	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			// Always reports done, with progress fixed at one.
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal bool done;
		internal int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal override bool keepWaiting
		{
			get { return !done; }
		}

		internal IEnumerator routine
		{
			get { return stack.Count > 0 ? stack.Peek() : null; }
		}

		/// <summary>Runs the coroutine on to its next wait; false once it has finished.</summary>
		internal bool Step()
		{
			lastFrame = PlayerLoop.frameCount;
			while (!done)
			{
				if (waitingOn != null)
				{
					YieldInstruction y = waitingOn as YieldInstruction;
					if (y != null && y.keepWaiting)
						return true;
					WWW w = waitingOn as WWW;
					if (w != null && !w.isDone)
						return true;
					waitingOn = null;
				}
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					break;
				}
				if (done)
					break;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
						done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				if (current is YieldInstruction || current is WWW)
				{
					waitingOn = current;
					continue;
				}
				return true;
			}
			return false;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Invocation> invocations = new List<Invocation>();

		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Run(new Coroutine(this, routine));
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine(methodName, value, true);
		}

		Coroutine StartCoroutine(string methodName, object value, bool passArg)
		{
			object result;
			if (!Reflect.Call(this, methodName, value, passArg, out result) || !(result is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
				return null;
			}
			return Run(new Coroutine(this, (IEnumerator)result));
		}

		Coroutine Run(Coroutine c)
		{
			if (destroyed || gameObject == null || !gameObject.active)
			{
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			if (!c.Step())
				coroutines.Remove(c);
			return c;
		}

		void Stop(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
				Stop(c);
		}

		/// <summary>Resumes every coroutine whose wait is over; called once a frame by the loop.</summary>
		internal void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !coroutines.Contains(c) || c.lastFrame == PlayerLoop.frameCount)
					continue;
				if (!c.Step())
					coroutines.Remove(c);
			}
		}

		internal class Invocation
		{
			public string method;
			public float time;
			public float repeat;
		}

		public void Invoke(string methodName, float time)
		{
			invocations.Add(new Invocation { method = methodName, time = Time.time + time, repeat = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Invocation { method = methodName, time = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			invocations.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			invocations.RemoveAll(i => i.method == methodName);
		}

		internal void StepInvocations()
		{
			foreach (Invocation i in invocations.ToArray())
			{
				if (Time.time < i.time || !invocations.Contains(i))
					continue;
				if (i.repeat > 0)
					i.time += i.repeat;
				else
					invocations.Remove(i);
				Message(i.method);
			}
		}
	}
}
