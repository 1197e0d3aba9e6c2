using System;
using UnityEngine;

public class TeleportScript : MonoBehaviour
{
	// teleport time of 0 or less will teleport instantly
	public float teleportTime = 1f;

	// if checked, this teleporter will only affect small eggs
	public bool acceptOnlySmallEggs;

	// where to teleport to
	public GameObject destination;

	// sound to play when enter
	public AudioClip enterSound;
	
	// the ball being teleported
	private GameObject teleportedBall;

	// time elapsed since teleporting started
	private float elapsedTime;

	private void Start()
	{
	}
	
	private void OnDrawGizmos()
	{
		// Editor-only marker, so the tube entrance can be seen in the scene view.
		Gizmos.DrawIcon(transform.position, "teleportIn_icon.psd");
	}

	private void OnDrawGizmosSelected()
	{
		if (destination != null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawLine(transform.position, destination.transform.position);
			Gizmos.DrawIcon(transform.position, "teleportOut_icon.psd");
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Unity still calls trigger callbacks on a disabled behaviour, so the enabled flag has to
		// be checked here by hand.
		if (enabled == false)
			return;

		if (destination == null)
			return;

		if (other.tag != "Ball")
			return;

		var ball = other.gameObject.GetComponent<BallBehavior>();
		// The ball remembers the tube it last came out of, so this check stops a tube from
		// capturing a ball that is just leaving its own exit.
		var ballCurrTeleportExit = ball.CurrentTeleportExit;

		// Ignore trigger when re-entered immediately after just leaving destination
		if (ballCurrTeleportExit == gameObject)
			return;

		// Ignore if Teleporter only accepts small eggs
		if (acceptOnlySmallEggs && !ball.IsShrunked)
			return;

		// tell the ball to start teleporting
		ball.BeginTeleport(destination);

		BeginTeleport(other.gameObject);

		// A zero or negative time finishes in the same frame. Because EndTeleport clears the ball,
		// Update never divides by a zero teleportTime.
		if (teleportTime <= 0)
			EndTeleport();
	}

	private void BeginTeleport(GameObject ball)
	{
		// play enter sound
		if (audio != null && enterSound != null)
		{
			audio.PlayOneShot(enterSound);
		}
		
		// prepare variables for start
		elapsedTime = 0;
		teleportedBall = ball;
		
		// stop the ball while it's in the tunnel
		ball.rigidbody.velocity = new Vector3(0, 0, 0);
		ball.rigidbody.angularVelocity = new Vector3(0, 0, 0);
		
		// notify other game objects
		destination.BroadcastMessage("OnTeleportBegun", teleportedBall);
	}

	private void EndTeleport()
	{
		// Points are awarded once per completed pass, on both the instant path and the timed path.
		GameScript.Instance.AddPoints(SinglePlayerLogic.POINTS_FOR_TUBE, "Tube");
		// notify other game objects
		destination.BroadcastMessage("OnTeleportEnded", teleportedBall);

		// delete ball reference
		teleportedBall = null;
	}

	// when a ball is in the tunnel, move it towards the destination
	private void Update()
	{
		if (teleportedBall != null)
		{
			elapsedTime += Time.deltaTime;
			float t = elapsedTime / teleportTime;
			
			// The ball is only let go after t passes 1, so the last lerped frame may stop just
			// short of the destination.
			if(t > 1)
			{
				// end teleportation
				EndTeleport();
			}
			else
			{
				// set position to interpolation
				Vector3 newPosition = Vector3.Lerp(transform.position, destination.transform.position, Math.Min(t, 1));
				teleportedBall.transform.position = newPosition;
			}
		}
	}

	// enable/disable based on events
	private void OnAction(ActionType a)
	{
		// Disabling also stops Update, so a ball that is inside the tube stays frozen there until
		// the tube is enabled again.
		switch (a)
		{
			case ActionType.State0:
			case ActionType.InstantOff:
				enabled = false;
				break;

			case ActionType.State1:
			case ActionType.InstantOn:
				enabled = true;
				break;

			case ActionType.Default:
			case ActionType.Toggle:
				enabled = !enabled;
				break;
		}
	}
}
