/*
 * Orbit camera that eases its current orbit point, yaw, tilt, distance and field of view toward
 * target values in every LateUpdate, then places itself on that orbit. Targets come from inspector
 * settings and from a circular touch drag that changes rotate. A double tap faces the hole from
 * the current ball, the view modes set fixed values, and an interest transform overrides the orbit
 * point and tilt and blocks dragging. Clip avoidance raises tilt and distance while a sphere in
 * front of the target pose overlaps avoidLayer. ResetCurrentState snaps the camera at once instead
 * of easing.
 */
using System;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;

public class CameraScript : MonoBehaviour
{
    // settings
    public float rotate;
    public Vector3 orbitOffset;
    public float tilt;
    public float distance;
    public float fov;

    public float dragMomentum = 0.85f;
    public float dragRotateSpeed = 1f;

    public float minDistance = 10f;
    public float maxDistance = 100f;

    public bool shrinkMode;
    public float shrinkFov;
    public float shrinkDistance;
    public float shrinkTilt;

    public float avoidClipSphereDistance;
    public float avoidClipSphereRadius;
    public LayerMask avoidClipLayer;

	// smooth values

    public float smoothingSpeed = 8f;
    private float interestSmoothingSpeed = 4f;
    private float currentTilt;
    private float currentDistance;
    private float currentRotate;
    public float fovSmoothingUp = 1f;
    public float fovSmoothingDown = 1f;
    public float distanceSmoothingSpeed = 8f;
    private Vector3 currentOrbitPoint;
    private float currentFov;

    void Awake()
    {
        // Current values start equal to the targets, so the first frames do not ease in.
        camera.fov = fov;
        currentFov = fov;
		currentTilt = tilt;
		currentDistance = distance;
		currentRotate = rotate;
		currentOrbitPoint = orbitPoint;
		DraggingAllowed = true;

        initialRotate = rotate;
        initialDistance = distance;

        // Only layer 22 gets a cull distance of 60. Zero entries fall back to the far clip plane.
        float[] layerCullDistances = new float[32];
        layerCullDistances[22] = 60f; // Layer: InterestLayer
        camera.layerCullDistances = layerCullDistances;
    }

    private Vector3 orbitPoint;

    private Vector3 interestOrbitPoint;
    private float interestTilt;

    void LateUpdate()
    {
        // While Locked, the camera neither eases nor applies drag momentum.
        if (Locked) return;

        // Setting InterestPoint starts a 0.1 s hold, counted in the director's real time, before
        // easing resumes.
        if (pauseTime > 0)
        {
            pauseTime -= DirectorScript.Instance.DeltaRealTime;
            return;
        }

        bool interestPointEngaged = (InterestPoint != null);

        // While an interest point is set, easing is timed by DirectorScript's real-time delta
        // instead of Time.deltaTime.
        float deltaTime = (interestPointEngaged ? DirectorScript.Instance.DeltaRealTime : Time.deltaTime);

        Vector3 destinationOrbitPoint = (InterestPoint != null ? interestOrbitPoint : orbitPoint);

        float smoothingSpeed = interestPointEngaged ? interestSmoothingSpeed : this.smoothingSpeed;

        float dist = !shrinkMode ? distance : shrinkDistance;
        float fov = !shrinkMode ? this.fov : shrinkFov;
		float tilt = interestPointEngaged ? interestTilt : this.tilt;


        Vector3 pos;
        Quaternion rot;
        // The clip test uses the target pose from the plain orbit point, distance and tilt,
        // ignoring shrink mode and the interest point.
        GetPositionAndRotation(OrbitPoint, distance, this.tilt, rotate, out pos, out rot);
        Vector3 sphereCenter = pos + rot * new Vector3(0, 0, avoidClipSphereDistance);

        Debug.DrawLine(transform.position, sphereCenter, Color.yellow);

        if (ENABLE_CLIP_AVOIDANCE)
        {
            if (!interestPointEngaged)
            {
                Collider[] hits = Physics.OverlapSphere(sphereCenter, avoidClipSphereRadius, avoidClipLayer.value);
                if (hits.Length > 0)
                {
                    // On overlap the target becomes tilt 60 at 1.75 times the distance; these are
                    // eased like any other target.
                    tilt = 60;
                    dist = distance * 1.75f;
                }
            }
        }

        // Fraction of the remaining gap closed this frame. For example, deltaTime 1/60 at speed 8
        // closes about 0.133 of it.
        float smoothStep = deltaTime * smoothingSpeed;

        currentOrbitPoint += (destinationOrbitPoint - currentOrbitPoint) * smoothStep;

        // Wrapping to [0, 360) and taking the negated DeltaAngle gives the shortest turn. For
        // example, a target of 10 and a current of 350 gives +20, so the camera turns through 0
        // rather than back through 180.
        currentRotate = Mathf.Repeat(currentRotate, 360);
        float angleDifference = -Mathf.DeltaAngle(rotate, currentRotate);

        currentRotate += angleDifference * smoothStep;

        // The target distance is clamped to [minDistance, maxDistance] before easing.
        dist = Mathf.Min(maxDistance, Mathf.Max(minDistance, dist));

        currentDistance += (dist - currentDistance) * deltaTime * distanceSmoothingSpeed;

        // Widening and narrowing the field of view use separate speeds.
        float targetFOVSpeed = fov > currentFov ? fovSmoothingUp : fovSmoothingDown;

        currentFov += (fov - currentFov) * deltaTime * targetFOVSpeed;

        // Tilt eases at half the rate of the orbit point and yaw.
        currentTilt += (tilt - currentTilt) * smoothStep * 0.5f;

        // Momentum pans the orbit only when no drag is active and no shot is running. The current
        // point is snapped to it so the pan is not eased.
        if (DraggingAllowed
            && dragState == DragState.None
            && !GameScript.Instance.ShotIsInProgress
            && dragVelocity.sqrMagnitude > 1e-05f)
        {
            orbitPoint += dragVelocity * DirectorScript.Instance.DeltaRealTime;
            currentOrbitPoint = orbitPoint;
        }

        UpdateTransform(currentOrbitPoint, currentDistance, currentTilt, currentRotate);
    }

    void FixedUpdate()
    {
        if (dragState == DragState.None)
        {
            // Runs per fixed step: velocity decays by dragMomentum when idle (0.85 by default) and
            // is halved while a drag is active.
            dragVelocity *= dragMomentum;
        }
        else
        {
            dragVelocity *= 0.5f;
        }
    }

    public void ResetCurrentState(Vector3 newPoint)
    {
        ResetCurrentState(newPoint, currentRotate, currentTilt, currentDistance);
    }

    public void ResetCurrentState(Vector3 newPoint, float newRotate)
    {
        ResetCurrentState(newPoint, newRotate, currentTilt, currentDistance);
    }

    public void ResetCurrentState(Vector3 newPoint, float newRotate, float newTilt)
    {
        ResetCurrentState(newPoint, newRotate, newTilt, currentDistance);
    }

    /// <summary>
    /// Snaps the current values and the transform; the targets stay as they are, so easing toward
    /// them resumes on the next LateUpdate.
    /// </summary>
    public void ResetCurrentState(Vector3 newPoint, float newRotate, float newTilt, float newDistance)
    {
        currentRotate = newRotate;
        currentOrbitPoint = newPoint;
        currentDistance = newDistance;
        currentTilt = newTilt;

        UpdateTransform(newPoint, newDistance, newTilt, newRotate);
    }

    public void UpdateTransform(Vector3 orbitCenter, float orbitDistance, float orbitTilt, float orbitRotate)
    {
        // The offset starts along +X and is turned by tilt about -Z, which points it downward,
        // then by rotate about Y. For example, tilt 35 at distance 10 puts the camera 5.74 above
        // the centre and 8.19 back, looking along the offset at it.
        Vector3 offset = new Vector3(orbitDistance, 0, 0);

        offset = Quaternion.AngleAxis(orbitTilt, new Vector3(0, 0, -1)) * offset;

        offset = Quaternion.AngleAxis(orbitRotate, new Vector3(0, 1, 0)) * offset;

        transform.position = orbitCenter - offset;
        transform.rotation = Quaternion.LookRotation(offset);
        camera.fov = currentFov;
    }

    /// <summary>
    /// Same orbit math as UpdateTransform, but it only returns the pose and never touches the
    /// transform.
    /// </summary>
    public void GetPositionAndRotation(Vector3 orbitCenter, float orbitDistance, float orbitTilt, float orbitRotate, out Vector3 position, out Quaternion rotation)
    {
        Vector3 offset = new Vector3(orbitDistance, 0, 0);

        offset = Quaternion.AngleAxis(orbitTilt, new Vector3(0, 0, -1)) * offset;

        offset = Quaternion.AngleAxis(orbitRotate, new Vector3(0, 1, 0)) * offset;

        position = orbitCenter - offset;
        rotation = Quaternion.LookRotation(offset);
    }

    public bool Locked { get; set; }

    enum DragState
    {
        None,
        RotateLeft,
        RotateRight,
        RotateCircular,
    }

    /// <summary>
    /// The drag pivot is at mid-width and 40% of the height, from the screen size when the
    /// component is created.
    /// </summary>
    readonly Vector2 DRAG_CIRCLE_CENTER = new Vector2(Screen.width * 0.5f, Screen.height * 0.4f);

    private Vector3 dragStartPos;
    private Vector3 dragVelocity;

    DragState dragState;
    int fingerId;

    // circular drag
    public float dragStartAngle;
    public float dragStartRotate;

    public bool IsDragging
    {
        get
        {
            return dragState != DragState.None;
        }
    }

    public bool HandleTouchBegin(TouchInfo evt)
    {
        if (!DraggingAllowed) return false;

        // A double tap re-aims the camera instead of starting a drag.
        if (evt.tapCount == 2)
        {
            Reset();
            return true;
        }

        // Every other allowed touch starts a circular drag; the remaining drag states are never
        // entered here.
        dragState = DragState.RotateCircular;

        dragStartRotate = rotate;
        dragStartAngle = GetScreenPosAngleFromCenter(evt.position);
        fingerId = evt.fingerId;

        return true;
    }

    float GetScreenPosAngleFromCenter(Vector2 screenPos)
    {
        Vector2 ballScreenPos = screenPos - DRAG_CIRCLE_CENTER;

        if (ballScreenPos != Vector2.zero)
        {
            // Atan2(x, y) measures clockwise from screen up, wrapped to [0, 360). A point straight
            // right of the pivot gives 90.
            float angle = Mathf.Atan2(ballScreenPos.x, ballScreenPos.y) * Mathf.Rad2Deg;
            return Mathf.Repeat(angle + 360, 360);
        }

        return 0;
    }

    public bool HandleTouchMove(TouchInfo evt)
    {
        if (dragState == DragState.None) return false;
        if (fingerId != evt.fingerId) return false;
        if (dragState == DragState.RotateCircular)
        {
            float angle = GetScreenPosAngleFromCenter(evt.position);
            // Moving a quarter turn clockwise around the pivot lowers rotate by 90 from its value
            // at touch start.
            rotate = dragStartRotate + (dragStartAngle - angle);
            return true;
        }
        return false;
    }

    public bool HandleTouchEnd(TouchInfo evt)
    {
        // Only the finger that began the drag can end it.
        if (fingerId != evt.fingerId) return false;

        if (dragState != DragState.None)
        {
            dragState = DragState.None;
            return true;
        }
        return false;
    }

    void Reset()
    {
        Vector3 look = (GameScript.Instance.Hole.transform.position - GameScript.Instance.CurrentBall.transform.position);
        OrbitPoint = GameScript.Instance.CurrentBall.transform.position;
        look.y = 0;
        // Yaw that makes the orbit offset point from the ball toward the hole on the ground plane.
        // A hole along +X gives 0, and one along -Z gives 90.
        float rot = Mathf.Atan2(-look.z, look.x) * Mathf.Rad2Deg;
        rotate = rot;
        // Distance returns to its starting value; tilt is left as it is.
        distance = initialDistance;
    }

    public Vector3 ScreenPointToXZPlane(Vector2 p, float planeY)
    {
        // Casts from Camera.main, not necessarily this component's camera.
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(p.x, p.y, 0));

        float distToY = planeY - ray.origin.y;

        // Scaling the direction by distToY / direction.y lands exactly on the plane y = planeY.
        Vector3 pointOnPlane = ray.direction * (1f / (ray.direction.y)) * distToY;

        return ray.origin + pointOnPlane;
    }

    Vector3 ViewportToWorldPos(Vector2 p)
    {
        Ray ray = camera.ScreenPointToRay(new Vector3(p.x, p.y, 0));

        float zoffset = 0f;
        float distToY = zoffset - ray.origin.y;

        // Returns the vector from the ray origin to y = 0, not the world point itself.
        Vector3 pointOnPlane = ray.direction * (1f / (ray.direction.y)) * distToY;

        return pointOnPlane;
    }

    public enum ViewMode
    {
        Normal,
        Overview
    }

    public void ConvertTransformToOrbitalValues(Transform t, out Vector3 orbitPoint, out float distance, out float rotate, out float tilt)
    {
        // The orbit point is one unit ahead along the forward vector, so the distance returned is
        // always 1.
        orbitPoint = t.position + t.rotation * Vector3.forward;

        Vector3 v = orbitPoint - t.position;

        distance = (v).magnitude;

        // The 90 is subtracted because the orbit offset starts along +X, which faces yaw 90.
        rotate = t.rotation.eulerAngles.y - 90f;

        tilt = t.rotation.eulerAngles.x;
    }

    private void SetTargetStateFromTransform(Transform t)
    {
        if (t == null)
        {
            // With no transform, only the distance target is restored; the yaw from the interest
            // stays.
            distance = initialDistance;
            return;
        }

        interestOrbitPoint = t.position + t.rotation * Vector3.forward;

        Vector3 v = interestOrbitPoint - t.position;

        // This is always 1, and LateUpdate then clamps it up to minDistance.
        distance = (v).magnitude;

        rotate = t.rotation.eulerAngles.y - 90f;

        interestTilt = t.rotation.eulerAngles.x;
    }

    private Transform interestPoint;
    private float pauseTime;
    private ViewMode mode;

    public Transform InterestPoint
    {
        get
        {
            return interestPoint;
        }

        set
        {
            // Pauses easing briefly, blocks dragging while a point is set, cancels any active
            // drag, and retargets.
            pauseTime = 0.1f;
            interestPoint = value;
            DraggingAllowed = (value == null);
            if (value != null)
            {
                dragState = DragState.None;
            }

            SetTargetStateFromTransform(value);
        }
    }

    public bool DraggingAllowed { get; set; }

    public Vector3 OrbitPoint
    {
        get
        {
            return orbitPoint;
        }
        set
        {
            // The stored point includes orbitOffset, so the getter returns the shifted point, not
            // the assigned value.
            orbitPoint = value + orbitOffset;
        }
    }

    bool ENABLE_CLIP_AVOIDANCE = true;

    private float initialRotate;
    private float initialDistance;

    public float InitialRotation
    {
        get
        {
            return initialRotate;
        }
        set
        {
            // Target and current yaw are set together, so no turn is eased.
            initialRotate = value;
            rotate = value;
            currentRotate = value;
        }
    }

	public ViewMode Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
			
			// Normal restores the starting distance with tilt 35 and fov 60. Overview uses fov 20
			// at distance 80 and tilt 50.
			switch (mode)
			{
				case ViewMode.Normal:
					distance = initialDistance;
					tilt = 35;
					fov = 60;
					break;
				case ViewMode.Overview:
					fov = 20f;
					distance = 80;
					tilt = 50;
					break;
				default:
					break;
			}
		}
	}
}
