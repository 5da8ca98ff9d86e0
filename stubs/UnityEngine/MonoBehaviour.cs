// Stand-in for the Unity engine: MonoBehaviour, coroutines, yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		/// <summary>Counts scaled time: with Time.timeScale 0 it never ends.</summary>
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	/// <summary>Run like a nested coroutine that yields null while keepWaiting.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double until;
		public WaitForSecondsRealtime(float time) { until = Time.ut + time; }
		public override bool keepWaiting => Time.ut < until - 1e-6;
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> p;
		public WaitUntil(Func<bool> predicate) { p = predicate; }
		public override bool keepWaiting => !p();
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> p;
		public WaitWhile(Func<bool> predicate) { p = predicate; }
		public override bool keepWaiting => p();
	}

	/// <summary>A running coroutine: a stack of enumerators (yielded IEnumerators run nested) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal Coroutine waitFor;
		internal double until = -1;
		internal int frame;
		internal Coroutine() { }

		internal void Advance()
		{
			waitFor = null; until = -1; endOfFrame = false;
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Host.Exception(e); done = true; return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count > 0) continue;
					done = true;
					foreach (var c in Host.routines.ToArray()) if (c.waitFor == this && !c.done) c.Advance();
					return;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				if (y is Coroutine w) { if (w.done) continue; waitFor = w; return; }
				if (y is WaitForSeconds s) until = Time.t + s.seconds;
				else if (y is WaitForEndOfFrame) endOfFrame = true;
				// Every other yielded value, WaitForFixedUpdate included, resumes on the next
				// frame in this stub; Unity resumes a routine that yields WaitForFixedUpdate after
				// the next fixed update instead.
				frame = Time.frameCount + 1;
				return;
			}
		}

		internal bool Ready(bool endPhase)
		{
			if (done) return false;
			if (endPhase || endOfFrame) return endPhase && endOfFrame;
			if (waitFor != null) return waitFor.done;
			return Time.frameCount >= frame && (until < 0 || Time.t >= until - 1e-6);
		}
	}

	class Invocation
	{
		internal MonoBehaviour owner;
		internal string name;
		internal double at;
		internal float rate;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;
		public bool useGUILayout { get; set; } = true;
		public static void print(object message) => Debug.Log(message);

		/// <summary>Runs to the first yield at once. Refused (logged, null) on an inactive object, as in Unity.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null, false);
		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine(methodName, value, true);
		Coroutine StartCoroutine(string methodName, object value, bool hasArg)
		{
			var mi = Host.Method(GetType(), methodName, hasArg);
			if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Start((IEnumerator)mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		internal Coroutine Start(IEnumerator routine, string name)
		{
			if (!go.activeInHierarchy || go.isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine { owner = this, name = name, root = routine };
			c.stack.Push(routine);
			Host.routines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(string methodName) => Stop(c => c.name == methodName);
		public void StopCoroutine(IEnumerator routine) => Stop(c => c.root == routine);
		public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
		public void StopAllCoroutines() => Stop(c => true);
		internal void Stop(Func<Coroutine, bool> which) { foreach (var c in Host.routines) if (c.owner == (object)this && which(c)) c.done = true; }

		/// <summary>Calls the method by name after scaled time; keeps going while the object is inactive, as in Unity.</summary>
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Invocation { owner = this, name = methodName, at = Time.t + time, rate = repeatRate });
		}
		public void CancelInvoke() => CancelInvoke(null);
		public void CancelInvoke(string methodName) { foreach (var i in Host.invokes) if (i.owner == (object)this && (methodName == null || i.name == methodName)) i.done = true; }
		public bool IsInvoking() => IsInvoking(null);
		public bool IsInvoking(string methodName) => Host.invokes.Exists(i => !i.done && i.owner == (object)this && (methodName == null || i.name == methodName));
	}
}
