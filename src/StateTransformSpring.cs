/*
 * Springs rootToAnimate between poses: state 0 is its local pose at Awake, and each targets entry
 * adds a pose with its own spring settings. An action picks a new state and records the current
 * pose as the start. When the change is animated, the move waits delay seconds before the spring
 * runs. Update then lerps position and Euler angles from that start to the state's pose by the
 * spring's value, using DirectorScript's real-time step. An optional camera interest point is
 * registered for interestTime seconds on animated changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateTransformSpring : MonoBehaviour {

	[System.Serializable]
	public class StateTarget {
		public Transform target;	
		public float stiffness = 30f;
		public float damping = 0.5f;
	}
		
	class TargetData {
		public Vector3 localPosition;
		public Vector3 localEuler;
		public Spring spring = new Spring();
	}
	
	public List<StateTarget> targets = new List<StateTarget>();
	
	List<TargetData> states = new List<TargetData>();
	
	public float stiffness = 30f;
	public float damping = 0.8f;
	
	public Transform interestCamera;
	public float interestTime = 1.5f;
	
	public bool doAction = false;
	
	float interestLeft = 0f;
	
	public float delay = 0.5f; //how long to wait before you start to move
	
	public Transform rootToAnimate;
	
	public int current = 0;
	
	float delayTimer = 0f;
	
	Vector3 fromLocalPosition;
	Vector3 fromLocalRotation;
	
	
	void Awake () {
		if(rootToAnimate == null) {
			rootToAnimate = transform;
		}
		// State 0 uses this component's stiffness and damping; the other states use each target's
		// own values.
		states.Add(new TargetData{localPosition = rootToAnimate.localPosition, localEuler = rootToAnimate.localRotation.eulerAngles, 
			spring = new Spring{stiffness = stiffness, damping=damping}});
		foreach(StateTarget t in targets) {
			states.Add(new TargetData{localPosition = t.target.localPosition, localEuler = t.target.localRotation.eulerAngles, spring=new Spring{damping=t.damping,stiffness=t.stiffness}
			});
		}
		TargetData data = states[current];
		// Uses the same reset as an instant change in SetState, and from is set to the current
		// pose, so the object starts at rest.
		data.spring.Reset(1,1);
		
		fromLocalPosition = rootToAnimate.localPosition;
		fromLocalRotation = rootToAnimate.localRotation.eulerAngles;
	}
	
	
	void OnAction(ActionType a) {
		bool animated = true;
		int newValue = 0;
		
		switch(a)  {
		case ActionType.InstantOn:
			newValue = 1;
			animated = false;
			break;
		case ActionType.InstantOff:
			newValue = 0;
			animated = false;
			break;
		case ActionType.State1:
			newValue = 1;
			break;
		case ActionType.State0:
			newValue = 0;
			break;
		default:
			// Any other action advances to the next state and wraps around; with two targets,
			// state 2 goes to 0.
			newValue = (current + 1) % (states.Count);
			break;
		}
		if(animated && interestCamera != null) { 
			GameScript.Instance.AddInterestPoint(interestCamera);
			interestLeft = interestTime;
		}
		
		SetState(newValue, animated);
	}
	
	void SetState(int index, bool animated) {
		// Indexes past the last pose are ignored.
		if(index >= states.Count) {
			return;
		}
		current = index;
		TargetData data = states[index];
		// Animated changes pass 0 where instant ones pass 1. The start pose below is the current
		// one, so a move begins from wherever the object is.
		data.spring.Reset(animated?0:1, 1);
		fromLocalPosition = rootToAnimate.localPosition;
		fromLocalRotation = rootToAnimate.localRotation.eulerAngles;
		
		if(animated) {
			// Only animated changes wait; an instant change applies on the next Update.
			delayTimer = delay;
		}
	}
	
	void Update () {
		// Setting doAction triggers one Default action on the next frame and clears itself.
		if(doAction) {
			OnAction(ActionType.Default);
			doAction = false;
		}
		// Nothing moves during the delay, and the spring is not stepped either.
		if(delayTimer > 0) {
			delayTimer -= DirectorScript.Instance.DeltaRealTime;
			return;
		}
		TargetData data = states[current];		
		data.spring.Update(DirectorScript.Instance.DeltaRealTime);	
		rootToAnimate.localPosition = MathUtils.LerpNoClamp(fromLocalPosition, data.localPosition, data.spring.Value);
		// Euler angles are blended as plain vectors and then converted back to a rotation.
		rootToAnimate.localRotation = Quaternion.Euler(MathUtils.LerpNoClamp(fromLocalRotation, data.localEuler, data.spring.Value));
		if(interestLeft>0) {
			interestLeft -= DirectorScript.Instance.DeltaRealTime;
			if(interestLeft < 0) {
				// The point is removed on the frame the countdown goes below zero.
				GameScript.Instance.RemoveInterestPoint(interestCamera);
			}
		}
	}
}
