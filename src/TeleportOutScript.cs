using UnityEngine;

/// <summary>
/// One way teleport script.
/// Receives a ball from a teleport entrance and, after a short delay, releases it
/// from this object's exit direction.
/// </summary>
public class TeleportOutScript : MonoBehaviour {

	public Transform interestCamera;
	public Transform exitDirection;			// the ball's direction when it is released
	public AudioClip exitSound;	
	public float exitDelay = 1.0f;		// short wait between the call from the entrance to releasing the ball.
	public float ballVelocity = 1.0f;	// the ball's speed when it is released
	private BallBehavior ball;			// built at run-time, created for a specific ball
	private float delayTimer;			// countdown to when the ball is released


	// Use this for initialization
	void Start () {
		if( exitDirection == null ) {
			// Without an exit transform, the ball leaves from this object's own position and local
			// X axis.
			exitDirection = gameObject.transform;
		}
	}
	
	public void OnTeleportBegun(GameObject ballObject ) {	
		// turn on the camera's target interest point.
		GameScript.Instance.CameraLogic.InterestPoint = interestCamera;		
	}
	
	public void OnTeleportEnded(GameObject ballObject ) {
		// save out this ball so we can eject it later
		ball = ballObject.GetComponent<BallBehavior>();
		// Update releases the ball once this countdown runs out.
		delayTimer = exitDelay;
	}
	
	// gets called after the delay, through update()
	public void ReleaseTheBall() {
		if( audio != null && exitSound != null ) {
			audio.PlayOneShot(exitSound);	
		}
		// use the exit direction's transform to determine the ball's launch angle.
		
		
		Vector3 v = exitDirection.TransformDirection( new Vector3(ballVelocity, 0,0 ));
		
		ball.rigidbody.velocity = v;  // this acts like a shoot, with guaranteed velocity
		ball.rigidbody.angularVelocity = new Vector3( 0, 0, 0 );
		ball.transform.position = exitDirection.position;
		
		ball.ExitTeleport();
		// Clearing the ball makes each teleport release it only once.
		ball = null;
		
		// Hands the camera back, since OnTeleportBegun pointed it at interestCamera.
		GameScript.Instance.CameraLogic.InterestPoint = null;
		
	}
	
	// trigger is exited when the ball leaves through the exit trigger
	// this is not an aftermath of the start plate!
	public void OnTriggerExit( Collider other ) {
		BallBehavior b = other.GetComponent<BallBehavior>();
		// Only a ball that was sent to this exit ends its teleport here.
		if( b!= null && b.CurrentTeleportExit == gameObject ) {
			b.EndTeleport();
		}
	}
	
	public void Update() {
		// check delay status and release ball when ready
		if( delayTimer > 0.0f ) {
			delayTimer -= Time.deltaTime;
			// No release is attempted during the countdown, even if a ball is waiting.
			return;
		}
		// after delay, the ball eject
		if( ball != null ) {
			ReleaseTheBall();			
		}
	}
}
