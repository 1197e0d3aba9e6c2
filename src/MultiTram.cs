/*
 * Moves a transform between stored poses: the tram's own pose at Awake is state 0, and each entry
 * of otherTransforms adds one more. OnAction picks a target, SetState records the current pose as
 * the start, and UpdateState blends toward the target over lerpTime using real time from
 * DirectorScript, then goes idle. While a move runs, an optional camera point is registered with
 * GameScript. With auto set, each idle frame starts the next move, so the tram cycles through its
 * states.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiTram : MonoBehaviour {

	public enum LerpType {
		EaseInOut,
		OverlapOut
	}

	public class TransformState {
		public Vector3 position;
		public Quaternion rotation;
	}
	
	public Transform tram;
	public List<Transform> otherTransforms;
	
	public float lerpTime = 1f;
	public float idleTime = 0.5f;
	
	public LerpType lerp = LerpType.OverlapOut;
	
	public bool auto = false;
	
	public int initialState = 0;
	
	List<TransformState> states = new List<TransformState>();
	
	public Transform interestCamera;
	
	// Use this for initialization
	void Awake () {
		if(tram == null) {
			tram = transform;
		}
		// Because state 0 is the tram's own pose, the list holds one more entry than
		// otherTransforms.
		states.Add(new TransformState{position = tram.position, rotation = tram.rotation});
		foreach(Transform t in otherTransforms) {
		 	states.Add(new TransformState{position = t.position, rotation = t.rotation});
		}
		
		isIdle = true;
		state = initialState;
		// initialState must be below the number of poses, or this indexing throws.
		tram.position = states[state].position;
		tram.rotation = states[state].rotation;
	}
	
	Vector3 fromPos;
	Quaternion fromRot;
	
	int state;
	
	bool isIdle = true;
	
	float travelTime;
	
	void Update () {
		UpdateState();
	}

	/// <summary>
	/// These let other objects request state 0 or 1 by message name.
	/// </summary>
	void GotoState0 () {
		OnAction(ActionType.State0);
	}
	
	void GotoState1 () {
		OnAction(ActionType.State1);
	}
	
	public void OnAction(ActionType a) {
		int newState = state;
		switch(a) {
		case ActionType.Default:
		case ActionType.Toggle:
			newState = (state+1)%(otherTransforms.Count+1);
			break;
		case ActionType.State0:
			newState = 0;
			break;
		case ActionType.State1:
			newState = 1;
			break;
		case ActionType.State2:
			newState = 2;
			break;
		case ActionType.State3:
			newState = 3;
			break;
		case ActionType.InstantOn:
			state =1;
			tram.position = states[state].position;
			tram.rotation = states[state].rotation;
			// Setting timer to lerpTime means a move still in progress ends on the next update at
			// the new state's pose.
			timer = lerpTime;
			return;
		case ActionType.InstantOff:
			state = 0;
			tram.position = states[state].position;
			tram.rotation = states[state].rotation;
			timer = lerpTime;
			return;
		}
		// Asking for the current state is ignored, so a running move is not restarted; so is a
		// state this tram has no transform for.
		if(newState != state && newState < states.Count) {
			SetState(newState);
		}
	}
	
	float timer = 0f;
	
	void UpdateState() {
		if(isIdle) {
			if(auto) {
				SetState((state+1) % (otherTransforms.Count+1));
			}
		} else {		
			// A zero or negative lerpTime jumps straight to the target.
			if(lerpTime > 0) {	
				LerpTransforms(Mathf.Clamp01(timer/lerpTime));
			} else {
				LerpTransforms(1f);
			}	
			if(timer >= lerpTime) {
				isIdle = true;
				timer = 0;
				if(interestCamera != null) {
					GameScript.Instance.RemoveInterestPoint(interestCamera);
				}
			}
		}
		// The timer advances after the check, so the first blended frame uses timer 0 and the last
		// one has reached at least lerpTime.
		timer += DirectorScript.Instance.DeltaRealTime;
	}
	
	void SetState(int newState) {
		fromPos = tram.position;
		fromRot = tram.rotation;
		state = newState;
		isIdle = false;
		timer = 0f;				
		if(interestCamera != null) {
			GameScript.Instance.AddInterestPoint(interestCamera);
		}
	}
	
	void LerpTransforms(float f) {
		f = MathUtils.EaseSine(f);
		if(lerp == LerpType.OverlapOut) {
			// OverlapOut adds a sine bump that is zero at both ends, pushing the position past the
			// target before it settles at f 1. For example, an eased 0.7 becomes about 1.1.
			f += Mathf.Sin(f*Mathf.PI)*0.5f;
		}
		tram.position = MathUtils.LerpNoClamp(fromPos, states[state].position, f);
		tram.rotation = Quaternion.Slerp(fromRot, states[state].rotation, f);
	}
}
