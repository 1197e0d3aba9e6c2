using System.Collections.Generic;
using UnityEngine;

// An animating platform controller, moves and rotates a platform along a track

public class TrackMover : MonoBehaviour
{
	public Transform tram;				// the object that will be moved
	public Track track;					// list of positions to move through
	public float lerpTime = 1;			// time it takes to move to next waypoint IN SECONDS
	public int initialState;			// waypoint index to start at
	public bool lerpToStart;			// if TRUE, it'll slowly return back to the beginning after reaching the end
	public bool moving = true;			// if TRUE, it'll start moving right away, if FALSE it'll wait for an event to activate itself
	public float initialTime;			// set to something close to 'lerp time', the platform will start at a diferent point than its waypoint

	private List<Transform> waypoints;	// list of positions the object will travel through
	private int state;					// index of the waypoint the object is moving away from
	private float timer;				// time counter in seconds, resets to 0 every time a waypoint is reached

	// set object to its initial waypoint
	private void Start()
	{
		waypoints = track.waypoints;
		state = initialState;
		// The track needs at least one waypoint, and initialState must be a valid index into it.
		tram.position = waypoints[state].position;
		tram.rotation = waypoints[state].rotation;
		// Starting with a nonzero timer begins partway along the first segment. For example, 0.5
		// with a lerpTime of 1 starts halfway.
		timer = initialTime;
	}

	// start, stop or skip to the next waypoint
	private void OnAction(ActionType a)
	{
		// Guards the modulo below against an empty list.
		if (waypoints.Count == 0)
			return;

		switch (a)
		{
			case ActionType.State1:
				moving = true;
				break;

			case ActionType.State0:
				moving = false;
				break;

			default:
				// switch to next waypoint
				state = (state + 1) % waypoints.Count;
				timer = 0;
				break;
		}
	}

	// lerp towards goal, switch waypoints when goal reached
	private void Update()
	{
		if (!moving)
			return;

		// move towards the lerp position
		LerpTransforms(timer / lerpTime);

		// check for switch
		if (timer >= lerpTime)
		{
			// changing to next waypoint
			if (state == waypoints.Count - 2 && !lerpToStart)
				state = 0;
			else
				state = (state + 1) % waypoints.Count;
			timer = 0;
		}

		// This is added after the reset, so a new segment begins one frame's delta in.
		timer += Time.deltaTime;
	}

	// lerp object position & rotation, based on the timer
	private void LerpTransforms(float f)
	{
		int nextState = (state + 1) % waypoints.Count;
		tram.transform.position = Vector3.Lerp(waypoints[state].position, waypoints[nextState].position, f);
		tram.transform.rotation = Quaternion.Slerp(waypoints[state].rotation, waypoints[nextState].rotation, f);
	}
}
