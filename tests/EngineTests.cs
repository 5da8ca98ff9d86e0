// Checks of the engine stand-in's behaviour that the game's jobs rest on and that would break them silently.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EngineChecks
{
	public class Probe : MonoBehaviour
	{
		public static List<string> log = new List<string>();
		public GameObject child, outside;
		public Probe self;
		public List<Transform> list = new List<Transform>();
		public Dictionary<string, int> dict = new Dictionary<string, int>();
		/// <summary>
		/// SerializeField makes Instantiate copy kept; notKept is private and unmarked, so a copy
		/// starts at its initializer value, 1.
		/// </summary>
		[SerializeField] int kept;
		int notKept = 1;
		public int Kept { get { return kept; } set { kept = value; } }
		public int NotKept { get { return notKept; } set { notKept = value; } }
		void Awake() { log.Add(name + ".Awake"); }
		void OnEnable() { log.Add(name + ".OnEnable"); }
		void Start() { log.Add(name + ".Start"); }
		void OnDestroy() { log.Add(name + ".OnDestroy"); }

		public IEnumerator Outer()
		{
			log.Add("outer 1");
			yield return StartCoroutine(Inner());
			log.Add("outer 2");
			yield return Inner();
			log.Add("outer 3");
		}
		IEnumerator Inner()
		{
			log.Add("inner 1");
			yield return null;
			log.Add("inner 2");
		}
		IEnumerator Ticker(string tag)
		{
			for (;;) { log.Add(tag); yield return null; }
		}
		public IEnumerator Wait(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			log.Add("waited");
		}
	}

	public class EngineTests
	{
		static Probe Make(string name, bool active = true)
		{
			var go = new GameObject(name);
			go.SetActive(active);
			return go.AddComponent<Probe>();
		}
		static void Fresh() { Host.Reset(Path.Combine(Path.GetTempPath(), "engine-tests.prefs")); Probe.log.Clear(); }

		[Fact]
		public void CoroutinesRunToFirstYieldAtOnceAndNestInOrder()
		{
			Fresh();
			var p = Make("P");
			p.StartCoroutine(p.Outer());
			// StartCoroutine runs Outer and the nested Inner up to their first yields at once,
			// before any frame is stepped.
			Assert.Equal(new[] { "P.Awake", "P.OnEnable", "outer 1", "inner 1" }, Probe.log);
			Probe.log.Clear();
			Host.Step();
			// In the first frame, Start comes first; Inner's ending then resumes Outer in the same
			// frame, which starts the second Inner up to its yield.
			Assert.Equal(new[] { "P.Start", "inner 2", "outer 2", "inner 1" }, Probe.log);
			Host.Step();
			Assert.Equal(new[] { "P.Start", "inner 2", "outer 2", "inner 1", "inner 2", "outer 3" }, Probe.log);

			Probe.log.Clear();
			p.StartCoroutine("Ticker", "a");
			p.StartCoroutine("Ticker", "b");
			Host.Step();
			// Stopping by name ends both Ticker runs: each logged once when started and once in
			// the first Step, and nothing in the second.
			p.StopCoroutine("Ticker");
			Host.Step();
			Assert.Equal(new[] { "a", "b", "a", "b" }, Probe.log);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void WaitForSecondsCountsScaledTime()
		{
			Fresh();
			var p = Make("P");
			Time.timeScale = 0;
			p.StartCoroutine(p.Wait(0.5f));
			Host.Run(3);
			Assert.DoesNotContain("waited", Probe.log);
			Time.timeScale = 0.5f;
			Host.Run(0.9f);
			Assert.DoesNotContain("waited", Probe.log);
			// At half scale, 0.9 seconds count as 0.45, short of 0.5; 0.2 more make 0.55.
			Host.Run(0.2f);
			Assert.Contains("waited", Probe.log);
		}

		[Fact]
		public void InstantiateCopiesSerializedFieldsAndPointsInsideReferencesAtTheCopy()
		{
			Fresh();
			GameObject prefab = null, other = null;
			Host.LoadScene(() =>
			{
				other = new GameObject("Other");
				prefab = new GameObject("Unit");
				var child = new GameObject("Head");
				child.transform.SetParent(prefab.transform, false);
				child.transform.localPosition = new Vector3(1, 0, 0);
				child.AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
				var p = prefab.AddComponent<Probe>();
				p.child = child;
				p.outside = other;
				p.self = p;
				p.list.Add(child.transform);
				p.dict["x"] = 1;
				p.Kept = 5;
				p.NotKept = 7;
				Host.Prefab(prefab);
			});
			Assert.Null(GameObject.Find("Unit"));
			Probe.log.Clear();

			var copy = Object.Instantiate(prefab, new Vector3(3, 0, 0), Quaternion.identity);
			var q = copy.GetComponent<Probe>();
			Assert.Equal("Unit(Clone)", copy.name);
			Assert.Equal(new[] { "Unit(Clone).Awake", "Unit(Clone).OnEnable" }, Probe.log);
			// References to objects inside the prefab point into the copy, references outside stay
			// as they were, and the dictionary is not copied.
			Assert.Same(copy.transform.Find("Head").gameObject, q.child);
			Assert.Same(other, q.outside);
			Assert.Same(q, q.self);
			Assert.Same(copy.transform.GetChild(0), q.list[0]);
			Assert.Empty(q.dict);
			Assert.Equal(5, q.Kept);
			Assert.Equal(1, q.NotKept);
			Assert.Equal(new Vector2(2, 3), q.child.GetComponent<BoxCollider2D>().size);
			// The head's local (1, 0, 0) under a copy placed at (3, 0, 0) gives world (4, 0, 0).
			Assert.Equal(new Vector3(4, 0, 0), q.child.transform.position);
		}

		[Fact]
		public void SceneLoadSendsAwakeAndOnEnableAfterBuildAndStartOnTheFirstFrame()
		{
			Fresh();
			Probe hidden = null;
			Host.LoadScene(() =>
			{
				Make("A");
				hidden = Make("H", false);
				Make("B");
				Assert.Empty(Probe.log);
			});
			// Awake and OnEnable come after the build callback returns, in creation order,
			// skipping the inactive H; Start waits for the first Step.
			Assert.Equal(new[] { "A.Awake", "A.OnEnable", "B.Awake", "B.OnEnable" }, Probe.log);
			Host.Step();
			Assert.Equal(new[] { "A.Awake", "A.OnEnable", "B.Awake", "B.OnEnable", "A.Start", "B.Start" }, Probe.log);
			Probe.log.Clear();
			hidden.gameObject.SetActive(true);
			// Activating H later sends its Awake and OnEnable at once.
			Assert.Equal(new[] { "H.Awake", "H.OnEnable" }, Probe.log);
		}

		[Fact]
		public void DestroyedObjectsEqualNullFromTheEndOfTheFrame()
		{
			Fresh();
			var p = Make("P");
			var go = p.gameObject;
			Object.Destroy(go);
			// Destroy takes effect at the end of the frame: until Step, the object still compares
			// unequal to null and can be found.
			Assert.True(go != null);
			Assert.Same(go, GameObject.Find("P"));
			Host.Step();
			Assert.True(go == null);
			Assert.False(p);
			Assert.Null(GameObject.Find("P"));
			Assert.Contains("P.OnDestroy", Probe.log);
		}

		[Fact]
		public void OverlapPointPicksTheLowestZ()
		{
			Fresh();
			foreach (var z in new[] { 0f, -2f, -1f })
			{
				var go = new GameObject("Box" + z);
				go.transform.position = new Vector3(0, 0, z);
				go.AddComponent<BoxCollider2D>();
			}
			// Of boxes at z 0, -2 and -1 over the same point, the one with the lowest z, -2, is
			// returned.
			Assert.Equal("Box-2", Physics2D.OverlapPoint(new Vector2(0.2f, 0.2f)).name);
			Assert.Null(Physics2D.OverlapPoint(new Vector2(2, 0)));
		}
	}
}
