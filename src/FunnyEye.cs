/*
 * After Spin, the eye turns at 8 to 10 turns per second in either direction while the speed eases
 * toward 0; once the speed is below 0.1 it stops and the angle eases back to 0.
 */
using UnityEngine;

public class FunnyEye : MonoBehaviour {
	public Transform eye;

	private float power = 0;
	private Vector3 angles;
	
	void Start () {
		
	}
	
	void Update () {
		if(Mathf.Abs (power) > 0.1f) {
			power = Mathf.Lerp(power, 0f, Time.deltaTime);
			angles = eye.eulerAngles;
			angles.z += power * Time.deltaTime * 360f;
			eye.eulerAngles = angles;
		} else {
			power = 0;
			angles = eye.eulerAngles;
			angles.z = Mathf.LerpAngle(angles.z, 0f, Time.deltaTime * 4f);
			eye.eulerAngles = angles;
		}
	}

	public void Spin() {
		power = Random.Range(0, 2) == 0 ? Random.Range(8f, 10f) : Random.Range(-10f, -8f);
	}
}
