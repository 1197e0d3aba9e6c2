using UnityEngine;

/**
  * This script is attached to a collide-able feather in the game.
  * When the ball passes close to this object, it disappears and
  * adds a divine star to the player's count.
  *
  */
public class StarPickupScript : MonoBehaviour {
   // Static prefabs attributed in Editor
    public Transform feather;
	
	// particle effect prefabs
	public ParticleEmitter glimmerEffectPrefab;
	public ParticleEmitter bubbleEffectPrefab;
	
	// visuals for the pipkup and the feather.  Used when the feather has already been collected
	public Transform shadow;
	public MeshRenderer visual;
	public Material featherCollected;

	private float followSpeed;
	private Transform gotoTarget;
	
	/// the time remaining until the animation is finished
	private float timeLeft;
	/// the native scale of the feather
	private Vector3 orgScale;
	/// how long the feather should shrink when picked up
	private float pickupTime = 0.1f ;
	
    void Start() {
		orgScale = feather.transform.localScale;
    }  
	
	// wait for the ball
    void OnTriggerEnter( Collider other ) {
		// testing for the ball layer instead of the script.
		if( other.gameObject.layer != DirectorScript.BALL_LAYER ) {
			return;
		}
		// A positive timeLeft means the pickup has already started, so a second contact does
		// nothing.
		if( timeLeft <= 0.0f ) {
			Pickup();
		}
    }
	
	// called when the feather is touched.  Plays a particle animation and starts shrinking the feather
	void Pickup() {
	        Instantiate( glimmerEffectPrefab, feather.transform.position, Quaternion.identity );
        	Instantiate( bubbleEffectPrefab, feather.transform.position, Quaternion.identity );
			// Clearing the grab target stops Update from calling Pickup again.
			gotoTarget = null;
		// hide the shadow
		if( shadow ) shadow.gameObject.SetActiveRecursively( false );
		// let the interested parties know that the feather has been obtained.
		GameScript.Instance.PickedUpFeather( FeatherId );
		// start shrinking the feather
		timeLeft = pickupTime;
	}
	
	/// Set this feather as being a goal.  Called from pickup wand
	public void Grabbed( Transform t ) {
		gotoTarget = t;
		followSpeed = 1f;
	}
	
	/// hack updates when grab is being performed.
	void Update () {
		if( gotoTarget != null ) {
			// A grabbed feather moves toward its target only while the ball is rolling.
			if( GameScript.Instance.CurrentBall.State != BallBehavior.BallState.Rolling ) {
				return;
			}
			Vector3 diff = transform.position - gotoTarget.position;
			diff.Normalize();
			transform.position -= diff * Time.deltaTime * followSpeed;
			
			// followSpeed rises by 100 per second from 1. After about a second it reaches 100 and
			// the feather is collected wherever it is.
			if( followSpeed < 100 ) {
				followSpeed += Time.deltaTime * 100;
			}
			else {
				Pickup();
			}
		}
		
		if( timeLeft > 0.0f ) {
			timeLeft -= Time.deltaTime;
			// factor goes from 1 to 0 over pickupTime, shrinking the feather to nothing in 0.1 s.
			float factor = timeLeft / pickupTime;
			feather.transform.localScale = orgScale * factor;
			// reached end of animation?  finish by destroying the feather object
			if( timeLeft <= 0.0f ) {
				DestroyObject( gameObject);
				timeLeft = 0.0f;
			}     
		}
	}
	
	
	/// <summary>
	/// Sets feather graphic to being already collected, which means somewhat grey.
	/// This is called when the level is ready to begin.
	/// </summary>
	public void SetFeatherSelected() {
		if( visual != null) {
			if( featherCollected != null ) {
				visual.material = featherCollected;
			}			
		}	
	}
	
    /// Id of this, for unlocking purposes.  Set via build tool, based off this object's name, in the scene.
    public int FeatherId {
        get {
            if( name.StartsWith("feather__") ) {
                // "feather__" is 9 characters, so the id is whatever follows. An empty or
                // non-numeric suffix yields -1.
                string suffix = name.Substring(9);
                try {
                    return int.Parse( suffix );
                }
                catch( System.FormatException ) {
                    // let the -1 fall out
                }
            }
            return -1;
        }
        set {
            // Setting the id renames the object, and the getter reads the id back from the name.
            name = "feather__" +value.ToString();
        }
        
    }
		
}
