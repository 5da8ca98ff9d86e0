// Stand-in for the Unity engine: Animator. No clips or visuals: it keeps its parameters, and plays the
// animation events the scene gives it (AddEvent) when a parameter fires them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		Dictionary<string, object> values = new Dictionary<string, object>();
		List<(string parameter, float seconds, string method)> events = new List<(string, float, string)>();
		[NonSerialized] internal List<(float left, string method)> pending = new List<(float, string)>();

		/// <summary>Stand-in extra (the scene's animation data): when `parameter` fires (SetTrigger, SetBool to
		/// true from false, Play of that name), `method` is called on this object like SendMessage after
		/// `seconds` of scaled time times speed. Parameter "" is the entry state: it fires each time the
		/// Animator's object becomes active.</summary>
		public void AddEvent(string parameter, float seconds, string method) => events.Add((parameter, seconds, method));

		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			values[name] = value;
			if (value && !was) Play(name);
		}
		public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0;
		public void SetFloat(string name, float value) => values[name] = value;
		public int GetInteger(string name) => values.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void SetInteger(string name, int value) => values[name] = value;
		public void SetTrigger(string name) { values[name] = true; Play(name); }
		public void ResetTrigger(string name) => values[name] = false;
		/// <summary>Schedules the events of that name (no states here).</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			foreach (var e in events) if (e.parameter == stateName) pending.Add((e.seconds, e.method));
		}
		public void Rebind() => pending.Clear();

		/// <summary>Counts down the scheduled events; those due are sent in time order.</summary>
		internal void Tick()
		{
			if (!en || destroyed || speed == 0 || pending.Count == 0 || !Host.Live(go)) return;
			float dt = Time.deltaTime * speed;
			pending = pending.Select(p => (p.left - dt, p.method)).ToList();
			var due = pending.Where(p => p.left <= 1e-6f).OrderBy(p => p.left).ToList();
			pending.RemoveAll(p => p.left <= 1e-6f);
			foreach (var p in due) go.SendMessage(p.method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
