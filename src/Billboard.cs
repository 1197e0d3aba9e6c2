using UnityEngine;

/// <summary>
/// Takes the main camera's rotation every frame and bobs vertically around the starting local
/// position.
/// </summary>
public class Billboard : MonoBehaviour {
	Vector3 orgPos;
	float phase;
	public float bobbing = 0.0f;
	public float bobbingSpeed = 1.0f;
	
	// Use this for initialization
	void Start () {
		orgPos = transform.localPosition;
		// A random phase between 0 and π keeps several billboards from bobbing in step.
		phase = Random.value * Mathf.PI;
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Camera.main.transform.rotation;
		// Reset from orgPos every frame so the offsets do not add up.
		transform.localPosition = orgPos;
		transform.localPosition += new Vector3(0,Mathf.Sin(phase + Time.timeSinceLevelLoad * bobbingSpeed) * bobbing,0);
	}
}
