/*
 * Gate that toggles open and shut on OnAction. It slides vertically by yDistanceOnOpen over
 * openTime with eased timing, while a spring squashes its x and z scale to scaleWhenOpen. On
 * closing, the scale spring waits waitForSpring before following. When showInterest is set, the
 * gate is added as an interest point and removed once the slide finishes.
 */
using UnityEngine;

public class CarrotGate : MonoBehaviour
{
    enum GateState { Closed, Open }

    public bool doAction;
    public bool showInterest;	
    public bool startOpen;
	
	public Transform gate;
    public VectorSpring spring;
    public float yDistanceOnOpen = -4;
    public float openTime = 0.5f;

    public float scaleWhenOpen = 0.2f;
    public float waitForSpring = 0.2f;
    float timeToSpring = 0;

    bool pendingInterest = false;

	float timer = 0;
	Vector3 originalPos;
	GateState state = GateState.Closed;
	
	private void Start()
	{
        spring.Reset(new Vector3(1, 1, 1), new Vector3(1, 1, 1));
		originalPos = gate.position;
        timer = openTime;
		
		// Set directly, bypassing the State setter. The first Update (timer equals openTime, so t
		// is 1) therefore places the gate fully lowered with no slide or scale change.
		if (startOpen) state = GateState.Open;
	}
	
	private void Update()
	{
        // Inspector toggle that fires a single action and then clears itself.
        if (doAction)
        {
            OnAction(ActionType.Toggle);
            doAction = false;
        }

        if (timeToSpring <= 0)
        {
            spring.Update(Time.deltaTime);
            gate.transform.localScale = spring.Value;
        }
        else
        {
            timeToSpring -= Time.deltaTime;
        }
		
		if (timer <= openTime)
		{
			float t = timer / openTime;
			// Reversing t makes closing run the same eased path back to the start.
			if (state == GateState.Closed)
				t = 1 - t;
			
			float y = MathUtils.Ease3(t) * yDistanceOnOpen;
			
			gate.position = originalPos + new Vector3(0, y, 0);
			timer += Time.deltaTime;
		}
		else if (pendingInterest)
		{
			GameScript.Instance.RemoveInterestPoint(gameObject.transform);
			pendingInterest = false;
		}
	}
	
	private GateState State
	{
		get { return state; }
		set { 
            if (state == value) return;
			
            if (value == GateState.Open)
            {
                spring.Target = new Vector3(scaleWhenOpen, 1, scaleWhenOpen);
            } 
            else
            {
                spring.Target = new Vector3(1, 1, 1);
                timeToSpring = waitForSpring;
            }

			state = value;				
			timer = 0;
		}
	}
	
	private void OnAction(ActionType a)
	{
        State = State == GateState.Open ? GateState.Closed : GateState.Open;
		
        if (showInterest)
        {
            GameScript.Instance.AddInterestPoint(gameObject.transform);
            pendingInterest = true;
        }
	}
	
}
