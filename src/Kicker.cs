using UnityEngine;

public class Kicker : MonoBehaviour {
	
	public float ballVelocity = 10f; //The force the ball is thrown off the kicker with
	
	//Creates a sort of invisible wall for the kicker
	private void OnTriggerEnter(Collider other) {
		BallBehavior ball = other.gameObject.GetComponent<BallBehavior>();
			
		if(ball == null)
			return;
		
		// Only balls whose logic is disabled get kicked. A ball that already has logic enabled
		// passes through untouched.
		if(ball.LogicEnabled)
			return;
		
		ball.LogicEnabled = true;
		ball.GoToState(BallBehavior.BallState.Rolling);
		// Launch runs along the kicker's local X axis. With ballVelocity 10, the ball moves at 10
		// units/s to the kicker's right.
		Vector3 force = transform.TransformDirection(new Vector3(ballVelocity, 0, 0));
		ball.rigidbody.velocity = force;
		ball.rigidbody.angularVelocity = new Vector3(0, 0, 0);
		// The ball snaps to the kicker centre so every launch starts from the same point.
		ball.transform.position = transform.position;
		ball = null;
	}
	
	void OnDrawGizmos()
	{
		//Creates an icon inside the editor for easy kicker placement
		Gizmos.DrawWireSphere(transform.position, 0.25f);
		Gizmos.DrawIcon(transform.position, "jump");
	}
}
