/*
 * Bridge that, once triggered by OnAction, runs a timed sequence: rise, turn to the next angle in
 * angleStates, lower, then stop. SetAnimState sets the spring target and pause for each step.
 * Update counts the pause down in real time and advances the step once it drops below zero. Both
 * springs are stepped every frame. Position follows the lift spring only during Raise and Lower,
 * while rotation always follows the turn spring on top of the starting rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class BridgeTurner : MonoBehaviour
{
    enum AnimState { None, Init, Raise, Turn, Lower }
    private float lastRealTime;
	
	private AnimState animState;
	
	public Transform interestCamera;	
	public List<float> angleStates = new List<float>();
	
	Vector3 loweredLocalPos;
	public Spring liftSpring = new Spring();	
	
	Vector3 raisedLocalPos;	
	public Vector3 raisedOffset = new Vector3(0, 5, 0);
		
	public Spring turnSpring = new Spring();
	public float pauseAfterRaise = 0.5f;
	public float pauseAfterTurn = 0.5f;
	float timeToNextAnimState;
	int currentIndex;
    Quaternion originalLocalRotation;

    void Start()
    {
        // Keeps the modulo in the Turn step from dividing by zero; the bridge then turns to 0 each
        // time.
        if (angleStates.Count == 0) angleStates.Insert(0, 0 );
        originalLocalRotation = transform.localRotation;
        loweredLocalPos = transform.localPosition;
        raisedLocalPos = transform.localPosition + raisedOffset;
        liftSpring.Reset(0, 0);
    }

    void SetAnimState(AnimState newAnimState)
    {
        switch (newAnimState)
        {
            case AnimState.Init:
                // Zero is not below zero, so the first Update only subtracts time, and the move to
                // Raise comes a frame later.
                timeToNextAnimState = 0;
                break;
            case AnimState.Raise:
                if (interestCamera != null)
                {
                    GameScript.Instance.AddInterestPoint(interestCamera);
                }
                liftSpring.Target = 1;
                timeToNextAnimState = pauseAfterRaise;
                break;
            case AnimState.Lower:
                liftSpring.Target = 0;
                // Lowering also waits pauseAfterRaise before the sequence ends.
                timeToNextAnimState = pauseAfterRaise;
                break;
            case AnimState.Turn:
                // Cycles through the list: with angles 0, 90, 180, the index goes 1, 2, 0 on
                // successive actions.
                currentIndex = (currentIndex + 1) % (angleStates.Count);
                turnSpring.Target = angleStates[currentIndex];
                timeToNextAnimState = pauseAfterTurn;
                break;
            case AnimState.None:
                if (interestCamera != null)
                {
                    GameScript.Instance.RemoveInterestPoint(interestCamera);
                }
                break;
            default:
                break;
        }

        animState = newAnimState;
    }

    void OnAction(ActionType a)
    {
        SetAnimState(AnimState.Init);
    }

    void Update()
    {
        // Real time, so the sequence keeps running even when Time.timeScale is zero or slowed.
        float timeLapse = Time.realtimeSinceStartup - lastRealTime;

        if (timeToNextAnimState < 0)
        {
            switch (animState)
            {
                case AnimState.Init:
                    SetAnimState(AnimState.Raise);
                    break;
                case AnimState.Raise:
                    SetAnimState(AnimState.Turn);
                    break;
                case AnimState.Turn:
                    SetAnimState(AnimState.Lower);
                    break;
                case AnimState.Lower:
                    SetAnimState(AnimState.None);
                    break;
                default:
                    break;
            }
        }
        else
        {
            timeToNextAnimState -= timeLapse;
        }

        liftSpring.Update(timeLapse);
        if (liftSpring.Strain > 0)
        {
            if (animState == AnimState.Raise || animState == AnimState.Lower)
            {
                // Unclamped, so spring values past 0 or 1 overshoot the lowered or raised
                // position.
                transform.localPosition = MathUtils.LerpNoClamp(loweredLocalPos, raisedLocalPos, liftSpring.Value);
            }
        }

        turnSpring.Update(timeLapse);

        transform.localRotation = originalLocalRotation * Quaternion.Euler(0, turnSpring.Value, 0);

        lastRealTime = Time.realtimeSinceStartup;
    }
}
