/*
 * Animates root from a start pose to the pose it had in Start. A damped spring is stepped in
 * FixedUpdate, and position, scale and Euler rotation are blended by its value. Start records
 * root's pose as the target and moves root to startTranform's pose, or to zero scale when none is
 * set. Motion can be held by waitForAction until an action arrives, and then by startDelay. The
 * other public methods retarget the motion and restart the spring.
 */
using UnityEngine;

public class SpringMovementScript : MonoBehaviour {

	Vector3 fromPos;
	Vector3 toPos;
	
	Vector3 toScale;
	Vector3 fromScale;
	
	Vector3 toRot;
	Vector3 fromRot;
	
	public float startDelay = 0f;
	
	public bool waitForAction;
	
	private Spring spring = new Spring();
	public float damping = 0.4f;
	public float stiffness = 40.0f;
	public float weightForScaling = 1.0f;
	public float weightForRotation = 1.0f;
	
	public Transform root;
	public Transform startTranform;

	void Start ()
	{	
		spring.stiffness = stiffness;
		spring.damping = damping;		

		if(startTranform != null) {			
			// The target is root's pose before root is moved; the from values set by
			// SetTargetTransform are replaced right after.
			SetTargetTransform(root.transform.localPosition, root.transform.localRotation.eulerAngles, root.transform.localScale);
			fromPos = startTranform.localPosition;
			fromScale = startTranform.localScale;
			fromRot = startTranform.localRotation.eulerAngles;
			
			root.transform.localPosition = startTranform.localPosition;
			root.transform.localScale = startTranform.localScale;
			root.transform.localRotation = startTranform.localRotation;

		} else {
			SetTargetTransform(root.transform.localPosition, root.transform.localRotation.eulerAngles, root.transform.localScale);
			fromPos = root.transform.localPosition;
			// With no start transform the object grows in place from zero scale.
			fromScale = Vector3.zero;
			fromRot = root.localRotation.eulerAngles;
			
			root.transform.localPosition = fromPos;
			root.transform.localScale = fromScale;
			root.transform.localRotation = root.localRotation;
		}
	}
	
	
	public void OnAction (ActionType a)
	{
		// This only releases the wait; the action type is ignored.
		waitForAction = false;
	}

	public void Reset()
	{
		// Restarts the spring with the existing from and to values, replaying the last move.
		spring.Reset(1,0);
	}

	/// <summary>
	/// Sets up a grow-in from a scaled copy of this transform's current scale while position and
	/// rotation stay put. For example, targetScale (0.5,0.5,0.5) on scale 2 starts at 1.
	/// </summary>
	public void SetRelativeFromScale(Vector3 targetScale) {		
		fromPos = transform.localPosition;
		fromRot = transform.localRotation.eulerAngles;
		fromScale = Vector3.Scale(transform.localScale, targetScale);		
		toPos = fromPos;
		toRot = fromRot;
		spring.Reset(1, 0);		
	}
	
	/// <summary>
	/// Keeps position and rotation and springs the scale toward the current one multiplied per axis
	/// by targetScale.
	/// </summary>
	public void SetTargetRelativeScale(Vector3 targetScale) {
		SetTargetTransform(transform.localPosition, transform.localRotation.eulerAngles, Vector3.Scale(transform.localScale, targetScale));
	}

	/// <summary>
	/// The from pose is read from this component's own transform, while FixedUpdate writes to root.
	/// </summary>
	public void SetTargetTransform(Vector3 targetPos, Vector3 targetRotation, Vector3 targetScale) {
		fromPos = transform.localPosition;	
		fromRot = transform.localRotation.eulerAngles;
		fromScale = transform.localScale;
		
		toPos = targetPos;
		toRot = targetRotation;
		toScale = targetScale;
		
		spring.Reset(1, 0);
	}

	void FixedUpdate ()
	{
		if(waitForAction) {
			return;
		}
		
		// The delay counts down in fixed steps, and only after waitForAction is cleared.
		if(startDelay > 0) {			
			startDelay-=Time.fixedDeltaTime;
			return;
		}

		// Stepping stops once strain drops under 0.001, leaving root where it last was.
		if(spring.Strain< 0.001) {
			return;
		}
		
		spring.Update(Time.fixedDeltaTime);
		// The blend treats a spring value of 1 as the from pose and 0 as the to pose.
		root.transform.localPosition = fromPos + (toPos-fromPos) * (1-spring.Value);
		// The weights scale how far the spring value moves scale and rotation. With weight 1 they
		// follow position; with 0 they sit at their to values throughout.
		root.transform.localScale = fromScale + (toScale-fromScale) * (1-spring.Value*weightForScaling);
		Vector3 rotationVector = fromRot + (toRot-fromRot) * (1-spring.Value*weightForRotation);
		root.transform.localRotation = Quaternion.Euler(rotationVector);
	}
}
