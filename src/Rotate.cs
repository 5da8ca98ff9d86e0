using UnityEngine;

/// <summary>
/// Spins its transform about z at speed radians per second.
/// </summary>
public class Rotate : MonoBehaviour
{
	public float speed;

	void Update()
	{
		transform.Rotate(new Vector3(0, 0, speed * Mathf.Rad2Deg * Time.deltaTime));
	}
}
