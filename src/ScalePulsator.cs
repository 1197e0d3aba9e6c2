/*
 * Scales the object up and down around its starting scale on a sine wave. Turning pulsate off
 * restores the start scale.
 */
using UnityEngine;

public class ScalePulsator : MonoBehaviour {

	public bool pulsate = true;
	
	float elapsed = 0f;
	
	public float speed = 10;
	public float power = 1f;
	
	public Vector3 scaleInfluence = new Vector3(0.2f, 0.2f, 0f);
	
	Vector3 originalScale;

	// Use this for initialization
	void Start () {
		originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if(!pulsate) {
			transform.localScale = originalScale;
			return;
		}
		float t = Mathf.Sin(elapsed*speed)*0.5f+0.5f;
		elapsed += Time.deltaTime;
		// A power above 1 keeps t near 0 longer. For example, t 0.5 with power 2 becomes 0.25, so
		// an x influence of 0.2 scales x by 1.05.
		t = Mathf.Pow(t, power);
		Vector3 mult = new Vector3(1,1,1)+scaleInfluence*t;
		transform.localScale = Vector3.Scale(originalScale, mult);
	}
}
