using UnityEngine;
using System.Collections;

/// <summary>
/// Throws a handful of small sprites out of its position that fade away. They are independent
/// objects, so a burst outlives its emitter being turned off.
/// </summary>
public class ParticleBurst : MonoBehaviour
{
	public Color color = Color.white;
	public float scale = 1.25f;
	public int count = 8;
	public float speed = 3f;
	public float life = 0.5f;

	public void Burst()
	{
		Burst(color);
	}

	public void Burst(Color color)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject particle = new GameObject("Particle");
			particle.transform.position = transform.position;
			particle.transform.localScale = Vector3.one * 0.1f * scale;
			particle.AddComponent<SpriteRenderer>().color = color;
			float angle = Random.Range(0f, 2f * Mathf.PI);
			Rigidbody2D body = particle.AddComponent<Rigidbody2D>();
			body.gravityScale = 0;
			body.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;
			particle.AddComponent<Fade>().time = life;
		}
	}

	/// <summary>Bursts every 0.2 s while the emitter is active.</summary>
	public IEnumerator AutoBurst()
	{
		while (gameObject.activeInHierarchy)
		{
			Burst();
			yield return new WaitForSeconds(0.2f);
		}
	}
}
