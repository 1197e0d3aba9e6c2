/*
 * Spins the object each frame by the given degrees per second on each axis, applying the step in
 * its own local frame.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour {

	public float yDegreesPerSecond = 0;
	public float zDegreesPerSecond = 0;
	public float xDegreesPerSecond = 1;
	
	
	// Update is called once per frame
	void Update () {
		Quaternion rotation = Quaternion.Euler(xDegreesPerSecond*Time.deltaTime, yDegreesPerSecond*Time.deltaTime, zDegreesPerSecond*Time.deltaTime);
		transform.rotation *= rotation;
	}
}
