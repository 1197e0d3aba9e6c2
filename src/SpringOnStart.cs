/*
 * Springs root from startTranform's pose into the pose it had at Start once a SequenceItemStarted
 * message arrives. After startDelay, each fixed step blends world position, local scale and local
 * Euler rotation by the spring's value, where 1 is the start pose and 0 the original one.
 */
using UnityEngine;

public class SpringOnStart : MonoBehaviour {
	
	Vector3 fromPos;
	Vector3 toPos;
		
	Vector3 toScale;
	Vector3 fromScale;
	
	Vector3 toRot;
	Vector3 fromRot;
		
	public float startDelay = 0f;
	
	public bool springIsActive = false;
	
	private Spring spring = new Spring();
	public float damping = 0.4f;
	public float stiffness = 40.0f;
	public float weightForScaling = 1.0f;
	public float weightForRotation = 1.0f;
	
	public Transform root;
	public Transform startTranform;

	void Start ()
	{
		if(root == null) {
			root = transform;
		}
		
		spring.stiffness = stiffness;
		spring.damping = damping;
		spring.Reset(1,0);
					
		// startTranform is required here. Position uses world space, while scale and rotation use
		// local values.
		fromPos = startTranform.position;
		fromScale = startTranform.localScale;
		fromRot = startTranform.localRotation.eulerAngles;

		toScale = root.transform.localScale;
		toPos = root.transform.position;
		toRot = root.transform.localRotation.eulerAngles;
		
		// Only position and scale are moved to the start pose, so rotation jumps to the start
		// angles when the spring begins.
		root.transform.position = startTranform.position;
		root.transform.localScale = startTranform.localScale;
	}
	
	void FixedUpdate ()
	{
		if(!springIsActive) {
			return;
		}
		
		if(startDelay > 0) {			
			startDelay-=Time.fixedDeltaTime;
			return;
		}

		// There is no strain check, so once the spring is active it is stepped every fixed step.
		spring.Update(Time.fixedDeltaTime);
		
		root.transform.position = fromPos + (toPos-fromPos) * (1-spring.Value);
		root.transform.localScale = fromScale + (toScale-fromScale) * (1-spring.Value*weightForScaling);
		Vector3 rotationVector = fromRot + (toRot-fromRot) * (1-spring.Value*weightForRotation);
		root.transform.localRotation = Quaternion.Euler(rotationVector);
	}			
	
	/// <summary>
	/// The sequence number is ignored; any item start activates the spring.
	/// </summary>
	void SequenceItemStarted (int sequenceNumber)
	{
		springIsActive = true;
	}
}
