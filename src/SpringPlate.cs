/*
 * Launches any ball entering this trigger: plays the plate animation and sound, awards
 * spring-plate points, and redirects the ball's velocity toward the direction transform.
 */
using UnityEngine;

public class SpringPlate : MonoBehaviour {
	
	public bool shootFromCenter;
	public float outputSpeed= 10.0f;
	public GameObject plateAnimation;	
	public Transform direction;
	public float blendOfOriginalVelocity = 0.5f;
	private bool activated;
	
	void AffectBall( GameObject ball ) {
	
	
		// Launch vector is outputSpeed along the direction transform's local up axis.
		Vector3 v = direction.rotation * new Vector3( 0, outputSpeed, 0 );
		if( shootFromCenter ) {
			ball.transform.position = transform.position;
		}
	
		// Blend 0 keeps the incoming velocity and 1 replaces it; at 0.5, incoming (0,0,4) and
		// launch (0,10,0) give (0,5,2).
		ball.rigidbody.velocity = Vector3.Lerp( ball.rigidbody.velocity, v, blendOfOriginalVelocity);		
	}
	
	   void OnTriggerEnter( Collider other ) {
        // only works for ball
        if( !GameScript.Instance.IsBall( other.gameObject ) ) {
            return;
        }
        // start animation
        plateAnimation.SendMessage( "OnAction", ActionType.State1 );        
        GameScript.Instance.AddPoints( SinglePlayerLogic.POINTS_FOR_SPRINGPLATE, "Jump Pad");
		AffectBall( other.gameObject) ;
        audio.Play();
    }

}
