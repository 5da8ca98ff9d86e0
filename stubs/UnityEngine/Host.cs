// Stand-in for the Unity engine: the host side (not Unity API). The start program and the tests
// load a scene with it, step frames, feed the pointer and keys, and read the screen as text.
// It also holds the engine's loop: the object lists, the lifecycle messages and the frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Frame step in seconds (1/60).</summary>
		public const float FrameTime = 1f / 60f;
		/// <summary>Set by Application.Quit; the host loop stops.</summary>
		public static bool QuitRequested;
		/// <summary>Where Debug.Log lines go (default: Console.WriteLine).</summary>
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Exceptions thrown by scripts' messages and coroutines (logged, the frame goes on).</summary>
		public static List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		/// <summary>Above 0 while a scene is built or a copy is made: no lifecycle messages yet.</summary>
		internal static int hold;

		/// <summary>Destroys every object, resets time, input, random seed and quit flag, and points
		/// PlayerPrefs at the given file (loaded if it exists).</summary>
		public static void Reset(string prefsFile, int seed = 1)
		{
			foreach (var c in comps) c.destroyed = true;
			foreach (var g in objects) g.destroyed = true;
			objects.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
			hold = 0;
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Random.InitState(seed);
			QuitRequested = false;
			Exceptions.Clear();
			PlayerPrefs.Load(prefsFile);
		}

		/// <summary>Runs build with lifecycle messages held back, then sends Awake and OnEnable to every
		/// active object in creation order, as Unity does when a scene loads. Start comes on the first frame.</summary>
		public static void LoadScene(Action build)
		{
			int from = objects.Count;
			hold++;
			try { build(); }
			finally { hold--; }
			foreach (var g in objects.Skip(from).ToArray())
				if (!g.isAsset && !g.destroyed) WakeObject(g);
		}

		/// <summary>Marks a GameObject (and its children) as a prefab asset: not in the scene, never
		/// updated or found; Instantiate makes live copies of it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (var g in go.Tree(true)) g.isAsset = true;
			return go;
		}

		/// <summary>One frame of FrameTime seconds: Start, Update, coroutines and Invoke, LateUpdate,
		/// FixedUpdate and physics (not while timeScale is 0, as in Unity), animation events, WaitForEndOfFrame, then destruction.</summary>
		public static void Step()
		{
			Time.frame++;
			Time.t += Time.deltaTime;
			Time.ut += FrameTime;
			Input.BeginFrame();
			for (int i = 0; i < comps.Count; i++)
				if (comps[i] is MonoBehaviour m && !m.started && Runs(m)) { m.started = true; Send(m, "Start"); }
			Each("Update");
			int n = routines.Count;
			for (int i = 0; i < n; i++) if (routines[i].Ready(false)) routines[i].Advance();
			for (int i = 0; i < invokes.Count; i++)
			{
				var v = invokes[i];
				if (v.done || Time.t < v.at - 1e-6) continue;
				if (v.rate < 0 || v.owner.destroyed) v.done = true;
				else v.at += v.rate;
				if (!v.owner.destroyed) Send(v.owner, v.name);
			}
			Each("LateUpdate");
			if (Time.deltaTime > 0)
			{
				Each("FixedUpdate");
				Physics2D.Simulate(Time.deltaTime);
			}
			for (int i = 0; i < comps.Count; i++) if (comps[i] is Animator a) a.Tick();
			n = routines.Count;
			for (int i = 0; i < n; i++) if (routines[i].Ready(true)) routines[i].Advance();
			for (;;)
			{
				var due = new List<Object>();
				doomed.RemoveAll(d => { if (Time.t < d.at - 1e-6) return false; due.Add(d.obj); return true; });
				if (due.Count == 0) break;
				foreach (var o in due) DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
			routines.RemoveAll(c => c.done);
			invokes.RemoveAll(v => v.done);
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Step();
		}

		/// <summary>Pointer: press (held from this frame on), move, release.</summary>
		public static void Press(Vector2 worldPoint) { Move(worldPoint); Input.held = Input.pendDown = true; }
		public static void Move(Vector2 worldPoint) { var s = Camera.ToScreen(worldPoint); Input.mouse = new Vector3(s.x, s.y, 0); }
		public static void Release(Vector2 worldPoint) { Move(worldPoint); Input.held = false; Input.pendUp = true; }
		/// <summary>Press then release at a world point, a frame apart, then one more frame.</summary>
		public static void Tap(Vector2 worldPoint) { Press(worldPoint); Step(); Release(worldPoint); Step(); }
		/// <summary>Tap the centre of the active object of that name (the first found); false if none.</summary>
		public static bool Tap(string objectName)
		{
			var p = Where(objectName);
			if (p.HasValue) Tap(p.Value);
			return p.HasValue;
		}
		/// <summary>World centre of the active object of that name that has a working Collider2D (else of the
		/// first active object of that name), or null.</summary>
		public static Vector2? Where(string objectName)
		{
			GameObject any = null;
			foreach (var g in objects)
			{
				if (!Live(g) || g.name != objectName) continue;
				var c = g.components.OfType<Collider2D>().FirstOrDefault(x => x.InWorld);
				if (!(c is null)) return c.Shape().c;
				any = any ?? g;
			}
			return any is null ? (Vector2?)null : any.transform.position;
		}
		/// <summary>Press on a, move to b over a few frames while held, release on b.</summary>
		public static void Drag(Vector2 a, Vector2 b)
		{
			Press(a);
			Step();
			for (int i = 1; i <= 5; i++) { Move(Vector2.Lerp(a, b, i / 5f)); Step(); }
			Release(b);
			Step();
		}
		/// <summary>Key down for one frame (GetKeyDown and GetKey), then up.</summary>
		public static void Key(KeyCode key)
		{
			Input.keys.Add(key);
			Input.pendKeys.Add(key);
			Step();
			Input.keys.Remove(key);
			Input.pendKeysUp.Add(key);
		}
		/// <summary>Non-empty texts of the active TextMeshes that show (renderer on, alpha above 0),
		/// top to bottom then left to right.</summary>
		public static List<string> ScreenTexts()
		{
			return comps.OfType<TextMesh>()
				.Where(t => !t.destroyed && Live(t.go) && t.color.a > 0 && !string.IsNullOrEmpty(t.text) && (t.GetComponent<Renderer>()?.enabled ?? true))
				.OrderByDescending(t => Math.Round(t.transform.position.y, 2)).ThenBy(t => t.transform.position.x)
				.Select(t => t.text).ToList();
		}

		// ---- the engine's side ----

		internal static bool Live(GameObject g) => !g.destroyed && !g.isAsset && g.activeInHierarchy;
		static bool Runs(MonoBehaviour m) => m.awoken && m.en && !m.destroyed && Live(m.go);
		static void Each(string message)
		{
			int n = comps.Count;
			for (int i = 0; i < n; i++)
				if (comps[i] is MonoBehaviour m && m.started && Runs(m)) Send(m, message);
		}

		internal static void Wake(MonoBehaviour m)
		{
			if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
			if (m.en && !m.onEnabled && !m.destroyed && m.go.activeInHierarchy) { m.onEnabled = true; Send(m, "OnEnable"); }
		}
		internal static void Sleep(MonoBehaviour m)
		{
			if (m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
		}
		static void WakeObject(GameObject g)
		{
			foreach (var c in g.components.ToArray())
			{
				if (!g.activeInHierarchy) return;
				if (c is MonoBehaviour m) Wake(m);
				else if (c is Animator a) a.Play("");
			}
		}
		/// <summary>The object and the descendants whose activeInHierarchy follows it.</summary>
		static List<GameObject> Follow(GameObject root)
		{
			var l = new List<GameObject>();
			void Add(GameObject g) { l.Add(g); foreach (var ch in g.transform.children) if (ch.go.activeSelfF) Add(ch.go); }
			Add(root);
			return l;
		}
		internal static void Activated(GameObject root)
		{
			if (hold > 0 || root.isAsset || !root.activeInHierarchy) return;
			foreach (var g in Follow(root)) WakeObject(g);
		}
		internal static void ActiveChanged(GameObject root, bool active)
		{
			if (hold > 0 || root.isAsset) return;
			if (active) { Activated(root); return; }
			foreach (var g in Follow(root))
				foreach (var c in g.components.ToArray())
				{
					if (c is MonoBehaviour m) { Sleep(m); m.StopAllCoroutines(); }
					else if (c is Animator a) a.pending.Clear();
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				g.transform.parentT?.children.Remove(g.transform);
				var all = g.Tree(true).ToList();
				foreach (var x in all) foreach (var c in x.components.ToArray()) Kill(c);
				foreach (var x in all) x.destroyed = true;
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) { Kill(c); c.go.components.Remove(c); }
			else o.destroyed = true;
		}
		static void Kill(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour m)
			{
				Sleep(m);
				m.StopAllCoroutines();
				m.CancelInvoke();
				if (m.awoken) Send(m, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static IEnumerable<Object> Found(Type t)
		{
			if (t.IsAssignableFrom(typeof(GameObject))) return objects.Where(Live).ToList();
			return comps.Where(c => t.IsInstanceOfType(c) && !c.destroyed && Live(c.go)).ToList();
		}
		/// <summary>An active scene object by name or by "A/B" path (matched upwards from the last name).</summary>
		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			var parts = path.Trim('/').Split('/');
			foreach (var g in objects)
			{
				if (!Live(g) || g.name != parts[parts.Length - 1]) continue;
				var t = g.transform;
				int i = parts.Length - 1;
				while (i > 0 && !(t.parentT is null) && t.parentT.name == parts[i - 1]) { t = t.parentT; i--; }
				if (i == 0 && (!rooted || t.parentT is null)) return g;
			}
			return null;
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		/// <summary>The method a message of that name reaches: declared on the most derived type that declares
		/// one, any access level; with an argument a one-parameter overload is preferred.</summary>
		internal static MethodInfo Method(Type type, string name, bool hasArg)
		{
			if (!methods.TryGetValue((type, name), out var ms))
			{
				ms = new MethodInfo[0];
				for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					ms = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).ToArray();
					if (ms.Length > 0) break;
				}
				methods[(type, name)] = ms;
			}
			return ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? (hasArg ? ms.FirstOrDefault() : null);
		}
		internal static void Send(MonoBehaviour m, string name, object arg = null, bool hasArg = false)
		{
			var mi = Method(m.GetType(), name, hasArg);
			if (mi != null) Call(m, mi, arg);
		}
		static void Call(MonoBehaviour m, MethodInfo mi, object arg)
		{
			try
			{
				if (mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator e) m.Start(e, mi.Name);
			}
			catch (TargetInvocationException e) { Exception(e.InnerException); }
			catch (ArgumentException e) { Exception(e); }
		}
		/// <summary>SendMessage: every script on the object (none if it is inactive).</summary>
		internal static void Message(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			if (Live(g))
				foreach (var m in g.components.OfType<MonoBehaviour>().ToArray())
				{
					var mi = Method(m.GetType(), name, hasArg);
					if (mi != null && !m.destroyed) { any = true; Call(m, mi, arg); }
				}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		/// <summary>Physics messages go to every script on the object, disabled ones too, as in Unity.</summary>
		internal static void Notify(GameObject g, string name, object arg)
		{
			if (!Live(g)) return;
			foreach (var m in g.components.OfType<MonoBehaviour>().ToArray())
				if (!m.destroyed && m.awoken) Send(m, name, arg, true);
		}
		internal static void Exception(Exception e)
		{
			Exceptions.Add(e);
			Log("Exception: " + e);
		}
	}
}
