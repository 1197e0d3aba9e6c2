/*
 * Wobbles the object around its starting rotation, with an independent sine per axis that has its
 * own frequency, degree magnitude and phase.
 */
using UnityEngine;

public class SinusRotate : MonoBehaviour {

	public Quaternion orgRot;

	
	public Vector3 phaseOffset = new Vector3();
	public Vector3 frequency = new Vector3();
	public Vector3 magnitude = new Vector3();
	
	// Use this for initialization
	void Start () {
		orgRot = transform.rotation;
		
		// Each phase is scaled by a random factor in [0,1] so that several copies do not move in
		// step; a zero offset stays zero.
		phaseOffset.x *= Random.value;
		phaseOffset.y *= Random.value;
		phaseOffset.z *= Random.value;
	}
	
	// Update is called once per frame
	void Update () {
		Quaternion rotation = Quaternion.Euler(
			Mathf.Sin(frequency.x * Time.timeSinceLevelLoad + phaseOffset.x) * magnitude.x,
			Mathf.Sin(frequency.y * Time.timeSinceLevelLoad + phaseOffset.y) * magnitude.y,
			Mathf.Sin(frequency.z * Time.timeSinceLevelLoad + phaseOffset.z) * magnitude.z);
		// The offset is applied on top of the rotation captured in Start.
		transform.rotation = orgRot * rotation;
	}
}
