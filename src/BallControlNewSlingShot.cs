/*
 * Implements slingshot aiming for the ball. A touch that hits the ball starts a drag owned by that
 * finger, and each move projects the finger onto a horizontal plane near the ball: the pull's
 * opposite becomes shootDirection and its clamped length sets normalizedShotPower. While dragging,
 * Update rebuilds a trail of reused dots along the predicted path, bouncing off colliders tagged
 * Wall. On release the ball shoots if ShotIsValid, or else goes back to Idle; ending a drag always
 * clears the dots and hides the strip and rubber band.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Random = UnityEngine.Random;

public class BallControlNewSlingShot : BallControl
{
    /// <summary>
    /// One straight piece of the predicted path: the ray it starts from and how far along that ray
    /// it runs before it stops or bounces.
    /// </summary>
    private class FiniteRay
    {
        public Ray ray;
        public float length;
    }

    /// <summary>
    /// Set only by a touch that hits the ball. While set, only events from fingerId may move or end
    /// the drag.
    /// </summary>
    bool dragging;
    int fingerId;

    /// <summary>
    /// Pooled trail markers, in order along the path; the last one is flagged as the tip.
    /// </summary>
    private List<BallControlAntDot> dots = new List<BallControlAntDot>();

    /// <summary>
    /// Pull distance below which power stays zero; it is also subtracted from the pull when power
    /// is scaled.
    /// </summary>
    public float validRadius = 0.75f;

    public GameObject rubberbandEnd;

    public BallControlAntDot antTrailPrefab;

    public float dotOffset = 0.01f;
    public float dotVariance = 0.2f;
    /// <summary>
    /// Radius of the sphere swept by GetBouncedRays, so a wall stops the path where a sphere of
    /// this size would touch it.
    /// </summary>
    public float sphereColliderSize = 0.49f;
    /// <summary>
    /// Trail length at full power before ball.PowerShotLevel is added.
    /// </summary>
    const float BASE_ANTTRAIL_LENGTH = 6f;

    public float stretchSoundMinPitch = 0.5f;
    public float stretchSoundMaxPitch = 1f;

    /// <summary>
    /// Pull distance is clamped to this; a pull of this length or more gives full power.
    /// </summary>
    public float maxStripLength = 7f;

    public override bool HandleTouchBegin(TouchInfo evt)
    {
        if (ball == null) return false;
        // Cleared on every touch, so power from an earlier drag never carries over, even when the
        // touch misses the ball.
        normalizedShotPower = 0f;
        if (RayCastHitBall(evt.position))
        {
            fingerId = evt.fingerId;
            // Removes any trail left from an earlier drag before the new one starts.
            ClearDots();
            dragging = true;
            return true;
        }
        return false;
    }

    public override bool HandleTouchMove(TouchInfo evt)
    {
        if (dragging)
        {
            // Events from other fingers are not consumed, so other handlers can still take them.
            if (evt.fingerId != fingerId) return false;

            if (GameScript.Instance.ShotIsInProgress || !ball.IsReadyForShot)
            {
                return false;
            }

            AdjustShooting(evt.position);

            // The character is switched on every move to match whether the current pull is a valid
            // shot.
            if (this.ShotIsValid)
            {
                ball.character.Close();
            }
            else
            {
                ball.character.Open();
            }

            return true;
        }
        return false;
    }

    public override bool HandleTouchEnd(TouchInfo evt)
    {
        if (dragging)
        {
            if (evt.fingerId != fingerId) return false;

            // If a shot started or the ball stopped being ready mid-drag, the drag is dropped
            // without shooting, and the aim trail and rubber band are cleared.
            if (GameScript.Instance.ShotIsInProgress || !ball.IsReadyForShot)
            {
                ClearDots();
                SetUIActive(false);
                dragging = false;
                return false;
            }

            if (this.ShotIsValid)
            {
                Shoot();
            }
            else
            {
                // An invalid pull shoots nothing and puts the ball back in Idle.
                ball.GoToState(BallBehavior.BallState.Idle);
            }
            ClearDots();
            SetUIActive(false);
            dragging = false;
            return true;
        }
        return false;
    }

    public override bool IsDragging
    {
        get
        {
            return dragging;
        }
    }

    void AdjustShooting(Vector2 touchPos)
    {
        // The aim plane sits 0.2 units below the ball's pivot.
        Vector3 ballPos = ball.gameObject.transform.position + new Vector3(0f, -0.2f, 0f);
        Vector3 touchPointerPos = GameScript.Instance.CameraLogic.ScreenPointToXZPlane(touchPos, ballPos.y);
        Vector3 currentShotVector = touchPointerPos - ballPos;

        // The shot goes away from the finger, as with a slingshot.
        this.shootDirection = -(currentShotVector.normalized);

        // Modifies arrow sizing for red stripes
        float bottomLineOfStripeRange = Mathf.Min(currentShotVector.magnitude, maxStripLength);

        if (bottomLineOfStripeRange < this.validRadius)
        {
            this.normalizedShotPower = 0f;
        }
        else
        {
            // Worked example with the defaults 0.75 and 7: a pull of 3.875 gives (3.875 - 0.75) /
            // 6.25 = 0.5. A pull of 10 is clamped to 7 and gives 1.0, and a pull of 0.5 gives 0.
            this.normalizedShotPower = (bottomLineOfStripeRange - this.validRadius) / (this.maxStripLength - this.validRadius);
        }

        // Updates slingshot/powerStripe UI
        Vector3 rubberbandOffset = currentShotVector.normalized * bottomLineOfStripeRange;

        // The strip runs from the ball toward the clamped pull point and stops 0.45 units short of
        // it. Its current z scale is passed through.
        PlaceStrip(powerStripe.transform, ballPos + (currentShotVector.normalized) * (bottomLineOfStripeRange - 0.45f), ballPos, powerStripe.transform.localScale.z);
        // The rubber band end follows the finger but never goes beyond maxStripLength from the
        // ball.
        rubberbandEnd.transform.position = ballPos + rubberbandOffset;


        // Both pieces are shown only while the pull is a valid shot.
        powerStripe.SetActiveRecursively(this.ShotIsValid);
        rubberbandEnd.SetActiveRecursively(this.ShotIsValid);
    }

    void Update()
    {
        if (dragging)
        {
            UpdateAntTrail();
        }
    }

    void UpdateAntTrail()
    {
        int prevDots = dots.Count;
        Ray ray = new Ray(ball.gameObject.transform.position, shootDirection);
        List<FiniteRay> bouncedRays = new List<FiniteRay>();
        // For example, PowerShotLevel 2 gives 8, so at power 0.5 the path is 4 units long. At
        // power 0 the path has zero length and every dot is removed.
        float length = BASE_ANTTRAIL_LENGTH + ball.PowerShotLevel;
        GetBouncedRays(ray, normalizedShotPower * length, ref bouncedRays);

        // Shared across segments so dots are numbered continuously along the whole bounced path
        // and reused in order.
        int dotIndex = 0;
        foreach (FiniteRay segment in bouncedRays)
        {
            LayoutAntTrails(segment, ref dotIndex);
        }

        // destroy unused dots
        while (dotIndex < dots.Count)
        {
            DestroyObject(dots[dotIndex].gameObject);
            dots.RemoveAt(dotIndex);
        }

        // set the last one to the arrow shape
        if (dots.Count > 0)
        {
            dots[dots.Count-1].IsTip = true;
        }

        // count changed, play our sound
        if (dots.Count != prevDots)
        {
            // Pitch rises with dot count: 0 dots gives 0.5, 5 gives 1.0 and 10 gives 1.5. It plays
            // only when the count changes.
            audio.pitch = 0.5f + dots.Count / 5f * 0.5f;
            audio.Play();
        }
    }

    void GetBouncedRays(Ray ray, float length, ref List<FiniteRay> list)
    {
        RaycastHit[] hits = Physics.SphereCastAll(ray.origin, sphereColliderSize, ray.direction, length);
        float minimumDistance = length;
        // If no wall is hit, minimumDistance stays equal to length and the remainder is zero, so
        // this empty hit's normal is never read.
        RaycastHit minimumHit = new RaycastHit();

        foreach (RaycastHit hit in hits)
        {
            // Only colliders tagged Wall stop the path; the nearest one within the length wins. A
            // wall the sweep starts on (distance 0, as after each bounce) is passed over.
            if (hit.collider.tag == "Wall" && hit.distance > 0f && hit.distance < minimumDistance)
            {
                minimumHit = hit;
                minimumDistance = hit.distance;
            }
        }

        FiniteRay finiteRay = new FiniteRay();
        finiteRay.ray = ray;
        finiteRay.length = minimumDistance;
        list.Add(finiteRay);

        // Path length left after the wall. For example, a path of 8 that meets a wall at 3 adds a
        // segment of 3 and recurses with 5.
        float remainder = length - minimumDistance;

        // Recursion stops once 0.01 or less is left. Each bounce starts on its wall at distance 0,
        // and the check above skips that wall.
        if (remainder > 0.01f)
        {
            // The next ray starts at the sweep centre where it met the wall and is mirrored about
            // that wall's normal.
            Ray bouncedRay = new Ray(ray.origin + ray.direction * minimumDistance, Vector3.Reflect(ray.direction, minimumHit.normal));
            GetBouncedRays(bouncedRay, remainder, ref list);
        }
    }

    void LayoutAntTrails(FiniteRay segment, ref int dotIndex)
    {
        // Places a candidate dot at each whole unit strictly inside the segment, counting from 1
        // again on every segment. A segment of 3.0 gets dots at 1 and 2, and a segment of 1 or
        // less gets none.
        for (float d = 1f; d < segment.length; d += 1f)
        {
            Vector3 placePos = segment.ray.origin + segment.ray.direction * d;
            // Casts straight down from 2 units above, for up to 100 units, against layer 10 only.
            // Points with no hit get no dot and do not advance dotIndex.
            Ray findGroundRay = new Ray(placePos + new Vector3(0f, 2f, 0f), new Vector3(0f, -1f, 0f));
            RaycastHit groundHit;

            if (Physics.Raycast(findGroundRay, out groundHit, 100f, 1 << 10))
            {
                BallControlAntDot dot = null;

                // Grows the pool only when this frame needs more dots than already exist.
                if (dotIndex >= dots.Count)
                {
                    dot = (BallControlAntDot)Instantiate(antTrailPrefab);
                    dots.Add(dot);
                }
                else
                {
                    dot = dots[dotIndex];
                }

                // Cleared here because the tip flag is set again only on the final dot after
                // layout.
                dot.IsTip = false;
                dot.transform.position = groundHit.point + (groundHit.normal * dotOffset);

                // Sideways wobble: (z, 0, -x) is horizontal and perpendicular to the segment. It
                // is scaled by sin(d), dotVariance and dotIndex / 10, so the first dot has none
                // and the wobble grows along the trail.
                Vector3 arrowVelocity = new Vector3(segment.ray.direction.z, 0f, -segment.ray.direction.x) * Mathf.Sin(d) * dotVariance * (dotIndex / 10f);
                // The two cross products project the wobbled direction into the ground's plane, so
                // each arrow lies flat on slopes.
                Vector3 transVec = Vector3.Cross((segment.ray.direction + arrowVelocity).normalized, groundHit.normal);
                Vector3 arrowDirection = Vector3.Cross(groundHit.normal, transVec);

                dot.transform.rotation = Quaternion.LookRotation(arrowDirection, groundHit.normal);
                dotIndex++;
            }
        }
    }

    void ClearDots()
    {
        foreach (BallControlAntDot antTrail in dots)
        {
            // Destroys every dot and empties the pool; this runs at drag start and at every drag
            // end.
            DestroyObject(antTrail.gameObject);
        }
        dots.Clear();
    }

    public override void ReadyForShot(BallBehavior theBall)
    {
        // The base class sets up the shot first, then the strip and rubber band are hidden until a
        // drag shows them.
        base.ReadyForShot(theBall);

        SetUIActive(false);
    }

    void SetUIActive(bool b)
    {
        powerStripe.SetActiveRecursively(b);
        rubberbandEnd.SetActiveRecursively(b);
    }
}
