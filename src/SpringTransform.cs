/*
 * Moves and turns the object from a start pose to a target pose, driven by a spring value stepped
 * every frame, with 0 as the start and 1 as the target. The target defaults to the pose at Awake,
 * and the start defaults to startTransform's pose or else the same pose. Setting a target property
 * restarts the spring from the current pose, and any action restarts it between the existing
 * poses.
 */
using UnityEngine;

public class SpringTransform : MonoBehaviour {

	public Transform startTransform;
	
	Vector3 fromLocalPosition;
	Quaternion fromLocalRotation;
	
	Vector3 toLocalPosition;
	Quaternion toLocalRotation;
	
	public Spring spring = new Spring();
	
	void Awake () {		
		if(startTransform != null) {
			fromLocalPosition = startTransform.localPosition;
			fromLocalRotation = startTransform.localRotation;
		} else {
			// Without startTransform the start and target match, so the object stays put until a
			// target is set.
			fromLocalPosition = transform.localPosition;
			fromLocalRotation = transform.localRotation;
		}
		toLocalPosition = transform.localPosition;
		toLocalRotation = transform.localRotation;
	}
	
	public Vector3 TargetLocalPosition {
		set {
			fromLocalPosition = transform.localPosition;
			toLocalPosition = value;
			spring.Reset(0,1);
		}
	}
	
	public Quaternion TargetLocalRotation {
		set {
			fromLocalRotation = transform.localRotation;
			toLocalRotation = value;
			spring.Reset(0,1);
		}
	}
	
	void OnAction(ActionType a) {
		spring.Reset(0,1);	
	}
	// Update is called once per frame
	void Update () {
		spring.Update(Time.deltaTime);
		transform.localPosition = MathUtils.LerpNoClamp(fromLocalPosition,toLocalPosition, spring.Value);
		// Quaternion.Slerp clamps its factor to 0..1, so spring values past 1 do not turn the
		// rotation beyond the target.
		transform.localRotation = Quaternion.Slerp(fromLocalRotation, toLocalRotation, spring.Value);
	}
}
