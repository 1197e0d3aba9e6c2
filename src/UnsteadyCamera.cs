/*
 * Sways the object around its start local position by a sine or cosine of real time on each axis.
 * Frequency and amplitude are divided by 100, so amplitude 10 moves at most 0.1 units.
 */
using UnityEngine;

public class UnsteadyCamera : MonoBehaviour {

	Vector3 orgPos;
	
	public Vector3 frequency;
	public Vector3 amplitude;
	
	void Start () {
		orgPos = transform.localPosition;
	}
	
	void Update () {
		Vector3 delta = new Vector3(
			Mathf.Sin(Time.realtimeSinceStartup*frequency.x*0.01f)*amplitude.x*0.01f,
			Mathf.Cos(Time.realtimeSinceStartup*frequency.y*0.01f)*amplitude.y*0.01f,
			Mathf.Cos(Time.realtimeSinceStartup*frequency.z*0.01f)*amplitude.z*0.01f
		);
		transform.localPosition = orgPos + delta;
	}
}
