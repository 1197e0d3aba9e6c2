/*
 * Knocks a colliding ball away from the bumper with an impulse and plays its sound at one of two
 * pitches.
 */
using UnityEngine;

/// <summary>
/// Pinball bumper script
/// </summary>
public class PinballBumper : MonoBehaviour {
	
	public float bumpPower = 10f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision collisionInfo) {
		
		GameObject colObj = collisionInfo.collider.gameObject;
		
		if(GameScript.Instance.IsBall(colObj)) {
			Vector3 dir = colObj.transform.position - transform.position;
			// Jitters the direction by up to 0.5 on x and z, then flattens and normalizes it, so
			// the push is horizontal with strength bumpPower.
			dir.x += (Random.value - 0.5f);
			dir.z += (Random.value - 0.5f);
			dir.y = 0;
			dir.Normalize();
			colObj.gameObject.rigidbody.AddForce(dir * bumpPower, ForceMode.Impulse);
		
			BroadcastMessage("OnBump", dir, SendMessageOptions.DontRequireReceiver);
			
			if(audio != null)
			{
				if(Random.value < 0.5f)
				{
					audio.pitch = 1.25f;
				}
				else
				{
					audio.pitch = 1f;
				}
				
				audio.Play();
			}
		}
	}
}
