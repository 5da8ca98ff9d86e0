// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, and Instantiate's copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>A destroyed Object compares equal to null and converts to false, as in Unity.</summary>
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objName = "";
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
		public override int GetHashCode() => id;
		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object x, Object y) { bool a = Dead(x), b = Dead(y); return a || b ? a && b : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => !Dead(o);

		/// <summary>Destroyed at the end of the frame (or after t seconds of scaled time).</summary>
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) Host.doomed.Add((obj, Time.t + t)); }
		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
		/// <summary>
		/// allowDestroyingAssets is ignored here and the object is passed to DestroyNow regardless;
		/// Unity refuses to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Host.DestroyNow(obj);
		/// <summary>
		/// Empty in this stub, so nothing is marked; in Unity the target survives the loading of a
		/// new scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type) => Host.Found(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)Host.Found(typeof(T)).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Host.Found(type).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Host.Found(typeof(T)).Cast<T>().ToArray();

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

		/// <summary>Copies the whole hierarchy with every component, as a root object at the original's world
		/// pose (or the given one); references into the copy point at the copy. Scripts keep Unity's serialized
		/// fields only (public or [SerializeField], of serializable types); the rest keep their initializers.</summary>
		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				// Anything that is neither a GameObject nor a Component is copied shallowly here,
				// so reference fields such as lists stay shared with the original; Unity's
				// Instantiate copies the serialized data instead.
				var o = (Object)original.MemberwiseClone();
				o.id = ++lastId;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Host.hold++;
			try
			{
				root = CopyTree(src, map);
				foreach (var kv in map.ToList())
					if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
				root.name = src.name + "(Clone)";
				Transform st = src.transform, rt = root.transform;
				rt.position = pos ?? st.position;
				rt.rotation = rot ?? st.rotation;
				rt.localScale = st.lossyScale;
			}
			finally { Host.hold--; }
			Host.Activated(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name) { layer = s.layer, tag = s.tag };
			d.activeSelfF = s.activeSelfF;
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			foreach (var c in s.components)
				if (!(c is Transform)) map[c] = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (var ch in s.transform.children) CopyTree(ch.gameObject, map).transform.SetParent(d.transform, false);
			return d;
		}

		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			bool script = s is MonoBehaviour;
			if (s is Behaviour b) ((Behaviour)d).en = b.en;
			for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (!f.IsNotSerialized && (!script || Serialized(f)))
						f.SetValue(d, Dup(f.GetValue(s), map, script, 0));
		}

		static bool Serialized(FieldInfo f) => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType);

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine") return t.IsValueType || t.IsSerializable;
			return t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		/// <summary>Copy of a field value: Objects remapped into the copy, arrays and lists cloned, serializable
		/// classes and structs copied field by field (scripts); engine components also clone their dictionaries.</summary>
		static object Dup(object v, Dictionary<Object, Object> map, bool script, int depth)
		{
			if (v is null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (v is Array a)
			{
				var c = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) c.SetValue(Dup(a.GetValue(i), map, script, depth + 1), i);
				return c;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var c = (IList)Activator.CreateInstance(t);
				foreach (var e in l) c.Add(Dup(e, map, script, depth + 1));
				return c;
			}
			if (!script && v is IDictionary dict)
			{
				var c = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) c[Dup(e.Key, map, false, depth + 1)] = Dup(e.Value, map, false, depth + 1);
				return c;
			}
			if (!script || depth > 7) return v;
			var n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
			bool engine = t.Namespace == "UnityEngine";
			for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType); k = k.BaseType)
				foreach (var f in k.GetFields(Fields))
					if (engine ? !f.IsNotSerialized : !f.IsNotSerialized && Serialized(f))
						f.SetValue(n, Dup(f.GetValue(v), map, true, depth + 1));
			return n;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfF = true, isAsset;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Host.objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
		public Transform transform { get; }
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored in this stub; Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored in this stub; Unity throws when the tag is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) => tag == t;
		public bool activeSelf => activeSelfF;
		public bool activeInHierarchy => activeSelfF && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (value == activeSelfF) return;
			bool was = activeInHierarchy;
			activeSelfF = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}

		internal Component Attach(Component c) { c.go = this; components.Add(c); Host.comps.Add(c); return c; }
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) is null) AddComponent(need);
			var c = Attach((Component)Activator.CreateInstance(type, true));
			if (c is MonoBehaviour m && Host.hold == 0 && !isAsset && activeInHierarchy) Host.Wake(m);
			if (c is Animator a && Host.hold == 0 && !isAsset && activeInHierarchy) a.Play("");
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			for (var t = transform; !(t is null); t = t.parentT)
				if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.components.OfType<T>());
			return r.ToArray();
		}
		/// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var ch in transform.children.ToArray())
				foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
		}

		public static GameObject Find(string name) => Host.Find(name);
		/// <summary>
		/// An undefined tag simply finds nothing in this stub, while Unity throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.Found(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.tag == tag);

		public void SendMessage(string methodName) => Host.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Host.Message(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Host.Message(this, methodName, null, false, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.Message(this, methodName, value, true, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// options is ignored: each object in the tree, inactive ones included, is messaged
			// with DontRequireReceiver, so no error is given when nothing receives it, unlike
			// Unity with RequireReceiver.
			foreach (var g in Tree(true).ToList()) Host.Message(g, methodName, value, value != null, SendMessageOptions.DontRequireReceiver);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		/// <summary>Turning a script on or off on an active object sends OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value) return;
				en = value;
				if (this is MonoBehaviour m && Host.hold == 0 && !go.isAsset && go.activeInHierarchy)
				{
					if (value) { if (m.awoken) Host.Wake(m); }
					else Host.Sleep(m);
				}
			}
		}
		public bool isActiveAndEnabled => en && go.activeInHierarchy;
	}
}
