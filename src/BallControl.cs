/*
 * Base for touch shot input: the touch handlers and IsDragging report false here. ReadyForShot
 * stores the ball, and Shoot passes the stored direction and power to it and hides the power
 * stripe. Shoot and RayCastHitBall need ReadyForShot to have run.
 */
using UnityEngine;

public class BallControl : MonoBehaviour {
	protected BallBehavior ball;
	protected Vector3 shootDirection;
	protected float normalizedShotPower;
	public GameObject powerStripe;

	public virtual bool HandleTouchBegin(TouchInfo evt) {
		return false;
	}
	
	public virtual bool HandleTouchMove(TouchInfo evt) {
		return false;
	}
	
	public virtual bool HandleTouchEnd(TouchInfo evt) {
		return false;
	}
	
	public virtual void ReadyForShot(BallBehavior theBall) {
		ball = theBall;
	}

	protected void PlaceStrip(Transform obj, Vector3 from, Vector3 to, float thickness) {
		PlaceStrip(obj, from, to, thickness, 0.0f);
	}

	protected void PlaceStrip(Transform obj, Vector3 from, Vector3 to, float thickness, float yOffset) {
		Vector3 delta = to - from;
		Vector3 center = delta * 0.5f + from + new Vector3(0.0f, yOffset, 0.0f);
		obj.position = center;
		// Example: from (0,0,0) to (4,0,0) gives a center of (2,yOffset,0), a scale of
		// (4,0,thickness) and a facing of +z, so the flat strip's x axis lies along the segment.
		obj.localScale = new Vector3(delta.magnitude, 0.0f, thickness);
		Vector3 target = Vector3.Cross(delta, Vector3.up);
		obj.rotation = Quaternion.LookRotation(target);
	}

	protected void UpdatePowerStrip(Vector3 from, Vector3 to) {
		if (powerStripe != null)
			PlaceStrip(powerStripe.transform, from, to, powerStripe.transform.localScale.z, -0.4f);
	}

	public void Shoot() {
		ball.Shoot(shootDirection, normalizedShotPower);
		if (powerStripe != null)
			powerStripe.SetActiveRecursively(false);		
	}

	public virtual bool IsDragging {
		get { return false; }
	}

	protected bool RayCastHitBall(Vector3 touchPos) {
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		RaycastHit[] rch = Physics.RaycastAll(ray, Mathf.Infinity, 1 << 9);
		foreach (RaycastHit h in rch) {
			// Hits are on layer 9 and are matched through the collider's parent, so the ball's
			// collider sits on a child of the ball object.
			GameObject go = h.collider.transform.parent.gameObject;
			if (go == ball.gameObject) {
				return true;
			}
		}
		return false;
	}

	protected bool ShotIsValid {
		get { return normalizedShotPower > 0.0f; }
	}


}
