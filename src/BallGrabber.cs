/*
 * Catches a ball that enters this trigger, turns off its logic, and each frame moves it with a
 * spring that starts from the ball's own position and velocity and chases this transform. When a
 * collider on layer 14 overlaps within 0.5 units, OnTriggerEnter is broadcast to it with the held
 * ball's collider and the ball is released. Only one ball is held at a time.
 */
using UnityEngine;

public class BallGrabber : MonoBehaviour
{
	public VectorSpring spring;
	
	private BallBehavior grabbedObject = null;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (grabbedObject != null)
		{
			spring.Target = transform.position;
			spring.Update (Time.deltaTime);			
			grabbedObject.transform.position = spring.Value;			
			Collider[] hits = Physics.OverlapSphere(transform.position, 0.5f, 1<<14); // 14: ball
			if (hits.Length > 0)
			{
				hits[0].gameObject.BroadcastMessage("OnTriggerEnter", grabbedObject.collider);
				grabbedObject = null;
			}
			
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (grabbedObject != null) return;
		if (!GameScript.Instance.IsBall(other.gameObject)) return;
		
		grabbedObject = other.GetComponent<BallBehavior>();
		grabbedObject.LogicEnabled = false;
		
		spring.Velocity = grabbedObject.rigidbody.velocity;
		spring.Value = grabbedObject.transform.position;
	}
}
