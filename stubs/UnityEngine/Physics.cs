// Stand-in for the Unity engine: 2D physics, plain. Bodies move by velocity and gravity; colliders are
// axis-aligned boxes or circles (rotation ignored); contacts give Enter/Stay/Exit messages; a dynamic body
// is pushed out of colliders that have no Rigidbody2D; joints hold their anchor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } set { extents = value * 0.5f; } }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
	}

	/// <summary>A world shape: a circle or an axis-aligned box.</summary>
	struct Shape
	{
		public bool circle;
		public Vector2 c, half;
		public float r;
		public bool Contains(Vector2 p) => circle ? (p - c).sqrMagnitude <= r * r : Math.Abs(p.x - c.x) <= half.x && Math.Abs(p.y - c.y) <= half.y;
		/// <summary>Depth of a in b (negative: gap), normal from b towards a, contact point.</summary>
		public static float Touch(Shape a, Shape b, out Vector2 n, out Vector2 p)
		{
			if (a.circle && b.circle)
			{
				var d = a.c - b.c;
				float m = d.magnitude;
				n = m > 1e-6f ? d / m : Vector2.up;
				p = b.c + n * b.r;
				return a.r + b.r - m;
			}
			if (!a.circle && !b.circle)
			{
				float dx = a.c.x - b.c.x, dy = a.c.y - b.c.y;
				float ox = a.half.x + b.half.x - Math.Abs(dx), oy = a.half.y + b.half.y - Math.Abs(dy);
				p = (Vector2.Max(a.c - a.half, b.c - b.half) + Vector2.Min(a.c + a.half, b.c + b.half)) / 2;
				n = ox < oy ? new Vector2(dx >= 0 ? 1 : -1, 0) : new Vector2(0, dy >= 0 ? 1 : -1);
				return Math.Min(ox, oy);
			}
			Shape circ = a.circle ? a : b, box = a.circle ? b : a;
			var q = new Vector2(Mathf.Clamp(circ.c.x, box.c.x - box.half.x, box.c.x + box.half.x), Mathf.Clamp(circ.c.y, box.c.y - box.half.y, box.c.y + box.half.y));
			var e = circ.c - q;
			float dist = e.magnitude, pen;
			Vector2 nn;
			if (dist > 1e-6f) { nn = e / dist; pen = circ.r - dist; }
			else
			{
				float ex = box.half.x - Math.Abs(circ.c.x - box.c.x), ey = box.half.y - Math.Abs(circ.c.y - box.c.y);
				nn = ex < ey ? new Vector2(circ.c.x >= box.c.x ? 1 : -1, 0) : new Vector2(0, circ.c.y >= box.c.y ? 1 : -1);
				pen = circ.r + Math.Min(ex, ey);
			}
			n = a.circle ? nn : -nn;
			p = q;
			return pen;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (var t = transform; !(t is null); t = t.parentT) { var rb = t.go.GetComponent<Rigidbody2D>(); if (!(rb is null)) return rb; }
				return null;
			}
		}
		/// <summary>Enabled, on an active scene object, and its body (if any) simulated.</summary>
		internal bool InWorld { get { if (!en || destroyed || !Host.Live(go)) return false; var rb = attachedRigidbody; return rb is null || rb.simulated; } }
		internal virtual Vector2 LocalCentre => Vector2.zero;
		internal virtual Vector2 LocalSize => Vector2.zero;
		internal virtual Shape Shape()
		{
			var s = transform.lossyScale;
			return new Shape { c = transform.TransformPoint(offset + LocalCentre), half = new Vector2(Math.Abs(LocalSize.x * s.x), Math.Abs(LocalSize.y * s.y)) / 2 };
		}
		public Bounds bounds
		{
			get { var s = Shape(); var h = s.circle ? new Vector2(s.r, s.r) : s.half; return new Bounds(new Vector3(s.c.x, s.c.y, transform.position.z), h * 2); }
		}
		public bool OverlapPoint(Vector2 point) => InWorld && Shape().Contains(point);
		public bool IsTouching(Collider2D other) => Physics2D.touching.Values.Any(k => k.a == (object)this && k.b == (object)other || k.a == (object)other && k.b == (object)this);
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2 LocalSize => size;
	}
	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Shape Shape()
		{
			var s = transform.lossyScale;
			return new Shape { circle = true, c = transform.TransformPoint(offset), r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) };
		}
	}
	/// <summary>Treated as the bounding box of its points.</summary>
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		/// <summary>
		/// Fixed at one path: GetPath and SetPath ignore their index and the single points array is
		/// the only path; Unity's PolygonCollider2D holds pathCount paths and lets pathCount be
		/// set.
		/// </summary>
		public int pathCount => 1;
		public Vector2[] GetPath(int index) => points;
		public void SetPath(int index, Vector2[] path) => points = path;
		Vector2 Lo => points.Aggregate(new Vector2(float.MaxValue, float.MaxValue), Vector2.Min);
		Vector2 Hi => points.Aggregate(new Vector2(float.MinValue, float.MinValue), Vector2.Max);
		internal override Vector2 LocalCentre => points.Length == 0 ? Vector2.zero : (Lo + Hi) / 2;
		internal override Vector2 LocalSize => points.Length == 0 ? Vector2.zero : Hi - Lo;
	}

	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	[Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1;
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		/// <summary>
		/// Not read by Move, so angularVelocity never decays in this stub; in Unity angular drag
		/// slows the rotation.
		/// </summary>
		public float angularDrag { get; set; } = 0.05f;
		public bool simulated { get; set; } = true;
		public RigidbodyType2D bodyType { get; set; }
		public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
		public RigidbodyConstraints2D constraints { get; set; }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
			set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
		}
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); } }
		[NonSerialized] Vector2? moveTo;
		[NonSerialized] float? turnTo;
		/// <summary>Applied at the next physics step.</summary>
		public void MovePosition(Vector2 p) => moveTo = p;
		public void MoveRotation(float angle) => turnTo = angle;
		/// <summary>
		/// Changes velocity at once, scaling a Force by Time.deltaTime; Unity accumulates the force
		/// and applies it during the next physics step.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
		internal bool Dynamic => bodyType == RigidbodyType2D.Dynamic;

		internal void Move(float dt)
		{
			if (moveTo.HasValue) { position = moveTo.Value; moveTo = null; }
			if (turnTo.HasValue) { rotation = turnTo.Value; turnTo = null; }
			if (bodyType == RigidbodyType2D.Static) return;
			var v = velocity;
			if (Dynamic)
			{
				v += Physics2D.gravity * gravityScale * dt;
				if (drag > 0) v *= 1f / (1f + drag * dt);
			}
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
			velocity = v;
			if (v.x != 0 || v.y != 0) transform.position += new Vector3(v.x * dt, v.y * dt, 0);
			if (!freezeRotation && angularVelocity != 0) rotation += angularVelocity * dt;
		}
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody { get; set; }
		public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
	}
	/// <summary>Holds its anchor only: after the bodies move, the object is placed so that its anchor sits on the
	/// connected body's connectedAnchor (both local points), and takes that body's velocity. No connected body: nothing.</summary>
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
		/// <summary>
		/// Not read by Hold, so connectedAnchor is used as set; in Unity, with this on, the
		/// connected anchor is worked out from the current poses.
		/// </summary>
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		internal void Hold()
		{
			if (!en || destroyed || !Host.Live(go) || !connectedBody) return;
			var d = connectedBody.transform.TransformPoint(connectedAnchor) - transform.TransformPoint(anchor);
			transform.position += new Vector3(d.x, d.y, 0);
			var rb = attachedRigidbody;
			if (rb) rb.velocity = connectedBody.velocity;
		}
	}
	public class DistanceJoint2D : AnchoredJoint2D
	{
		/// <summary>
		/// distance, autoConfigureDistance and maxDistanceOnly are not read by Hold, which pins the
		/// two anchors together; Unity's DistanceJoint2D keeps them this distance apart.
		/// </summary>
		public float distance { get; set; } = 1;
		public bool autoConfigureDistance { get; set; } = true;
		public bool maxDistanceOnly { get; set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public Rigidbody2D otherRigidbody { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		public int contactCount => contacts.Length;
		/// <summary>The other body's object, or the other collider's when it has no body (as in Unity).</summary>
		public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
		public Transform transform => gameObject.transform;
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		/// <summary>Pairs closer than this count as touching (Unity's default contact offset).</summary>
		const float Skin = 0.01f;
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
		internal class Contact { internal Collider2D a, b; internal Rigidbody2D ra, rb; internal bool trigger; internal Vector2 n, p, v; }
		internal static Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();
		internal static void Reset() { touching.Clear(); ignoredLayers.Clear(); ignoredPairs.Clear(); gravity = new Vector2(0, -9.81f); queriesHitTriggers = true; }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
			else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((layer1, layer2));
		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
		{
			var k = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
			if (ignore) ignoredPairs.Add(k); else ignoredPairs.Remove(k);
		}

		/// <summary>Working colliders that pass the test, by increasing transform z (Unity's order).</summary>
		static Collider2D[] Query(Func<Shape, bool> hit, int layerMask) =>
			Host.comps.OfType<Collider2D>().Where(c => c.InWorld && (layerMask & (1 << c.go.layer)) != 0 && (queriesHitTriggers || !c.isTrigger) && hit(c.Shape()))
				.OrderBy(c => c.transform.position.z).ToArray();
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Query(s => s.Contains(point), layerMask);
		/// <summary>Among the colliders holding the point, the one with the lowest z.</summary>
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			var q = new Shape { circle = true, c = point, r = radius };
			return Query(s => Shape.Touch(s, q, out _, out _) >= 0, layerMask);
		}
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

		internal static void Simulate(float dt)
		{
			foreach (var b in Host.comps.OfType<Rigidbody2D>().ToList()) if (!b.destroyed && b.simulated && Host.Live(b.go)) b.Move(dt);
			foreach (var j in Host.comps.OfType<AnchoredJoint2D>().ToList()) j.Hold();
			var cols = Host.comps.OfType<Collider2D>().Where(c => c.InWorld).ToList();
			var bodies = cols.Select(c => c.attachedRigidbody).ToList();
			var shapes = cols.Select(c => c.Shape()).ToList();
			var now = new Dictionary<(int, int), Contact>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if (ra is null && rb is null || ReferenceEquals(ra, rb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra?.Dynamic ?? false) && !(rb?.Dynamic ?? false)) continue;
					var key = (a.GetInstanceID(), b.GetInstanceID());
					if (ignoredLayers.Contains((a.go.layer, b.go.layer)) || ignoredPairs.Contains((Math.Min(key.Item1, key.Item2), Math.Max(key.Item1, key.Item2)))) continue;
					if (Shape.Touch(shapes[i], shapes[j], out var n, out var p) < (trigger ? 0 : -Skin)) continue;
					now[key] = new Contact { a = a, b = b, ra = ra, rb = rb, trigger = trigger, n = n, p = p, v = (ra?.velocity ?? Vector2.zero) - (rb?.velocity ?? Vector2.zero) };
				}
			foreach (var k in now.Values)
				if (!k.trigger)
				{
					if (k.rb is null) PushOut(k.a, k.ra, k.b);
					else if (k.ra is null) PushOut(k.b, k.rb, k.a);
				}
			var old = touching;
			touching = now;
			foreach (var kv in old) if (!now.ContainsKey(kv.Key)) Tell(kv.Value, "Exit");
			foreach (var kv in now) Tell(kv.Value, old.ContainsKey(kv.Key) ? "Stay" : "Enter");
		}

		static void PushOut(Collider2D c, Rigidbody2D body, Collider2D ground)
		{
			if (!body.Dynamic) return;
			float pen = Shape.Touch(c.Shape(), ground.Shape(), out var n, out _);
			if (pen <= 0) return;
			body.transform.position += new Vector3(n.x * pen, n.y * pen, 0);
			float vn = Vector2.Dot(body.velocity, n);
			if (vn < 0) body.velocity -= n * vn;
		}

		static void Tell(Contact k, string phase)
		{
			if (k.trigger)
			{
				Both(k.a, k.ra, "OnTrigger" + phase + "2D", k.b);
				Both(k.b, k.rb, "OnTrigger" + phase + "2D", k.a);
				return;
			}
			Both(k.a, k.ra, "OnCollision" + phase + "2D", Hit(k.a, k.b, k.ra, k.rb, k.n, k.p, k.v));
			Both(k.b, k.rb, "OnCollision" + phase + "2D", Hit(k.b, k.a, k.rb, k.ra, -k.n, k.p, -k.v));
		}
		static Collision2D Hit(Collider2D self, Collider2D other, Rigidbody2D selfBody, Rigidbody2D otherBody, Vector2 n, Vector2 p, Vector2 v) => new Collision2D
		{
			collider = other, otherCollider = self, rigidbody = otherBody, otherRigidbody = selfBody, relativeVelocity = v,
			contacts = new[] { new ContactPoint2D { point = p, normal = n, relativeVelocity = v, collider = other, otherCollider = self } }
		};
		/// <summary>To the collider's object, and to its body's object when that is another one.</summary>
		static void Both(Collider2D c, Rigidbody2D body, string message, object arg)
		{
			Host.Notify(c.go, message, arg);
			if (!(body is null) && !ReferenceEquals(body.go, c.go)) Host.Notify(body.go, message, arg);
		}
	}
}
