using UnityEngine;

public class SpringProp : MonoBehaviour {
      	/// how much a ball's momentum affects the jumper
	public float bumpFactor = 0.1f;	
	/// the spring definition
	public VectorSpring spring = new VectorSpring();  
	

	void Start () {
		// The hover point is 2 units along the prop's local up axis. Value and target both start
		// there, so the spring starts at rest.
		Vector3 above = transform.position + transform.rotation * Vector3.up * 2;
		spring.Reset(above, above);	// reset spring and make it hover above the node
	}
	
	void Update () {
		spring.Update( Time.deltaTime );
		
		// rotate node to point to hover point, if that distance is far enough
		if( spring.Strain > 0.01f) {
	        Vector3 toHover = spring.Value - transform.position;
	        // LookRotation aims the forward axis at the hover point. The 90° turn about X then
	        // makes the prop's up axis point there instead.
	        transform.rotation = Quaternion.LookRotation( toHover, Vector3.left) *  Quaternion.Euler( 90f, 0 ,0);
		}
	}
	
	void OnTriggerEnter( Collider other) {		
		// add bump- take velocity and affect spring.
		float mag = other.gameObject.rigidbody.velocity.sqrMagnitude;
		// The push grows with squared speed. Example: speed 3 gives 9 units, times bumpFactor 0.1,
		// a 0.9-unit shove. Needs the other object to have a rigidbody.
		Vector3 v = other.gameObject.rigidbody.velocity.normalized * mag ;
		// Only the spring's value is displaced. The target stays put, so the prop springs back to
		// the hover point.
		spring.Reset(  spring.Value + v * bumpFactor, spring.Target ) ;
	}
	
	void OnCollisionEnter( Collision collision ) {
		float mag = collision.collider.gameObject.rigidbody.velocity.sqrMagnitude;
		Vector3 v = collision.collider.gameObject.rigidbody.velocity.normalized * mag ;
		spring.Reset(  spring.Value + v * bumpFactor, spring.Target ) ;
	}
    	
}
