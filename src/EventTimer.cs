/*
 * Sends timed OnAction messages to receivers. In timer mode Update advances a clock, broadcasts
 * each event's action once the clock passes its time, and wraps after loopTime. In state machine
 * mode the clock is idle; each action instead moves to the next event, telling the old receiver
 * State0 and the new one State1. Incoming actions start, stop, fast-forward or toggle the
 * sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventTimer : MonoBehaviour {

	[System.Serializable]
	public class TimedEvent {
		public GameObject receiver;
		public float time;
		public ActionType type = ActionType.Toggle;
	}
	
	
	public List<TimedEvent> events;
	
	public float loopTime = 2f;
	
	public bool activated = true;
	
	public bool actAsStateMachine = false;
	
	/// <summary>
	/// The latest event time, found in Start; AtEnd compares the clock against it.
	/// </summary>
	float endTime;
	
	int state;
	
	// Use this for initialization
	void Start () {
		foreach(TimedEvent e in events) {
			endTime = Mathf.Max(endTime, e.time);
		}
	}
	
	public void OnAction(ActionType a) {
		switch(a) {
		case ActionType.State1:
			current = 0f;
			last = 0f;		
			activated = true;
			break;
		case ActionType.State0:
			activated = false;
			break;
		case ActionType.FastForward:
			// Last is left unchanged, so in timer mode every event between last and the new clock
			// value fires together on the next Update.
			current = endTime;
			break;
		default:
			current = 0f;
			last = 0f;
			if(actAsStateMachine) {
				// Each action advances to the next event as a state, wrapping back to the first.
				SetState((state+1)%events.Count);
			} else {
				activated = !activated;
			}
			break;
		}
	}
	
	void SetState(int i) {
		events[state].receiver.BroadcastMessage("OnAction", ActionType.State0);
		state = i;
		events[state].receiver.BroadcastMessage("OnAction", ActionType.State1);
	}
	
	float current;
	float last;
	
	public bool AtEnd {
		get { return current >= endTime; }
	}
	
	void Update () {
		if(!activated || actAsStateMachine) {
			return;
		}
		current += Time.deltaTime;
		foreach(TimedEvent e in events) {
			// An event fires when its time lies between last frame's clock and this one, so an
			// event at time 0 fires on the first frame after each reset.
			if(current >= e.time && last <= e.time)	{
				e.receiver.BroadcastMessage("OnAction", e.type);
			}
		}
		last = current;
		// A loopTime of 0 or less runs the clock once without wrapping. With loopTime 2, the clock
		// restarts at 0 after the frame where it reaches 2.
		if(loopTime > 0f && current >= loopTime) {
			current = 0f;
			last = 0f;
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "TimedEvent.psd");
		foreach(TimedEvent e in events) {
			if(e.receiver != null) {
				Gizmos.DrawLine(transform.position, e.receiver.transform.position);
				Gizmos.DrawIcon(e.receiver.transform.position, "TimedAction.psd");
			}
		}
	}
	
}
