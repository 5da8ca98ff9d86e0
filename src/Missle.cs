using UnityEngine;

/// <summary>
/// A thrown missile. Its Rigidbody2D flies it (the thrower sets the velocity); hitting a dragon head
/// collider (Top/Back/Bottom/Front...) damages that head.
/// </summary>
public class Missle : Logic
{
	/// <summary>The unit that threw it.</summary>
	public int guyId;
	/// <summary>The missile is done; later collisions are ignored.</summary>
	public bool fading;
	public GameObject Smoke;
	public float sizeFactor = 1;
	public float damage = 1;
	/// <summary>Head to damage, -1 for none.</summary>
	public int headToHit = -1;
	public Transform BombcrushHolder;

	public override void Reinit(GameObject prefab)
	{
		base.Reinit(prefab);
		fading = false;
		headToHit = -1;
	}

	/// <summary>
	/// A tap on a flying missile whose crush mark is shown smashes it; the first one ends the
	/// MissleCrusher tutorial.
	/// </summary>
	void Update()
	{
		if (!fading && BombcrushHolder && BombcrushHolder.gameObject.activeSelf && Input.GetMouseButtonDown(0)
			&& GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)))
		{
			fading = true;
			if (mGUI.Instance.SpecialTutorial == "MissleCrusher")
			{
				mGUI.Instance.showTutorial = false;
			}
			if (Spawner.Instance.madBomber)
			{
				Spawner.Instance.madBomber.firstCrush = false;
			}
			PoolManager.Instance.Get(Smoke).transform.position = transform.position;
			Debug.Log(name + " crushed");
			Remove();
		}
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		Remove();
	}

	public virtual void OnCollisionEnter2D(Collision2D collision)
	{
		if (fading)
		{
			return;
		}
		string n = collision.transform.name;
		headToHit = n.StartsWith("Top") ? 0 : n.StartsWith("Bac") ? 1 : n.StartsWith("Bot") ? 2 : n.StartsWith("Fro") ? 3 : -1;
		if (headToHit >= 0)
		{
			fading = true;
			DragonContoller.Instance.Damage(damage, headToHit);
			Remove();
		}
	}
}
