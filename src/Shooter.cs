/*
 * On OnAction, moves this object from its starting pose to the destination's end transform over
 * travelTime seconds along an upward arc.
 */
using UnityEngine;

public class Shooter : MonoBehaviour {
	
	public ShootTarget destination;
	public float travelTime = 1; // in seconds
	public float curving;
	private Transform destinationTransform;
	float timer = 0;
	
	private Vector3 originalPos;
	private Quaternion originalRot;
	
	// Use this for initialization
	void Start () {
		originalPos = transform.position;
		originalRot = transform.rotation;
		destinationTransform = (destination != null) ? destination.endTransform : transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(timer <= 0)
			return;
		
		timer = Mathf.Max(0, timer - Time.deltaTime);
		
		// The fraction runs from 1 to 0, so Lerp and Slerp start at the original pose and end at
		// the destination. sin(fraction·π)·curving adds lift that peaks at the midpoint:
		// travelTime 2 and timer 1 give the full curving height.
		float time = timer / travelTime;
		
		Vector3 pos = Vector3.Lerp(destination != null ? destinationTransform.position : originalPos, originalPos, timer / travelTime);
		
		float arcCurving = Mathf.Sin(time * Mathf.PI) * curving;
		
		transform.position = pos + new Vector3(0, arcCurving, 0);
		transform.rotation = Quaternion.Slerp(destinationTransform.rotation, originalRot, timer / travelTime);
	}
	
	void OnAction(ActionType type)
	{
		timer = travelTime;
	}
	
	void OnDrawGizmos()
	{
		if(destination != null && destination.endTransform != null)
		{
			Gizmos.color = new Color(1, 1, 1, 0.2f);
			Gizmos.DrawLine(transform.position, destination.endTransform.position);
		}
	}
}
