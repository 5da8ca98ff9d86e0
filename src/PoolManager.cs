using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses copies of prefabs. A copy is free while it is inactive; GiveBack deactivates it.
/// </summary>
public class PoolManager : MonoBehaviour
{
	public static PoolManager Instance;
	Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>An active copy of prefab. A reused copy gets the prefab's scale and rotation back and
	/// Reinit(prefab) on each of its Logic components; a new one is initialised by its own Start.</summary>
	public GameObject Get(GameObject prefab)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		pool.RemoveAll(o => o == null);
		foreach (GameObject obj in pool)
		{
			if (!obj.activeSelf)
			{
				obj.transform.localScale = prefab.transform.localScale;
				obj.transform.localRotation = prefab.transform.localRotation;
				obj.SetActive(true);
				foreach (Logic logic in obj.GetComponents<Logic>())
				{
					logic.Reinit(prefab);
				}
				return obj;
			}
		}
		GameObject copy = (GameObject)Instantiate(prefab);
		pool.Add(copy);
		return copy;
	}

	public void GiveBack(GameObject obj)
	{
		obj.SetActive(false);
	}

	/// <summary>Forgets the copies of the old scene.</summary>
	public void Clear()
	{
		pools.Clear();
	}
}
