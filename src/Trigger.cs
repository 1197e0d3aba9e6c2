using System.Collections.Generic;
using UnityEngine;

// fires an action on its receivers when the ball enters it
public class Trigger : MonoBehaviour
{
	// types of press the trigger is able to switch from
	public enum Type
	{
		Once = 0,			// can be pressed once, then never any more
		Many				// can be pressed multiple times
	}
	
	// GameObject wrapper class
	class Receiver
	{
		public GameObject gameObject;
		public float delay;
		public float delayTimer;
		public ActionType actionType;
	}

	private List<Receiver> receiverList = new List<Receiver>();

	// members bindable in the editor
	public List<GameObject> receivers = new List<GameObject>();	// objects to notify when triggered
	public Type canBeTriggered;							// operational nature of the trigger
	public Transform plateOn;							// object that is to be enabled when the trigger is up
	public Transform plateOff;							// object that is to be enabled when the trigger is down
	public ActionType actionType;						// type of action to send the receivers
	public List<float> sequenceDelay = new List<float>();// delay to pass to each receiver
	
	// number of times the trigger has been squashed
	private int numTimesTriggered;
	private float cooldown;		// time until trigger can be pressed again while ball is still on it

	public bool doTrigger = false;
	
	private void Start()
	{
		int i = 0;
		foreach(GameObject g in receivers)
		{
			Receiver r = new Receiver();
			r.gameObject = g;
			// Receivers beyond the end of sequenceDelay get zero delay and fire at once.
			r.delay = (i < sequenceDelay.Count) ? sequenceDelay[i] : 0.0f;
			receiverList.Add(r);
			i++;
		}

		// Starts with the plate shown raised.
		Down = false;
	}

	private void FireAction(ActionType a)
	{
		foreach(Receiver r in receiverList)
		{
			// Refiring resets every countdown, so a delayed action still pending is replaced, not
			// queued.
			r.delayTimer = r.delay;
			r.actionType = a;
			if (r.delay <= 0.0f)
				r.gameObject.BroadcastMessage("OnAction", r.actionType, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		// If this is a one-time trigger (once), and we've already conducted one trigger, so we get out of here
		if (canBeTriggered == Type.Once && numTimesTriggered > 0)
		{
			return;
		}

		if (GameScript.Instance.IsBall(collider.gameObject))
		{
			Down = true;

			// The cooldown counts in game time, but the receiver delays count DirectorScript real
			// time.
			if (cooldown <= 0)
			{
				FireAction(actionType);
				numTimesTriggered++;
				// Two seconds, so bouncing on the plate doesn't fire repeatedly.
				cooldown = 2;
			}
		}
	}

	private bool Down
	{
		// Requires plateOff to be set, even though the setter tolerates null.
		get { return plateOff.gameObject.active; }
		set
		{
			if(plateOn != null)
			{
				plateOn.gameObject.SetActiveRecursively(!value);
			}
			if(plateOff != null)
			{
				plateOff.gameObject.SetActiveRecursively(value);
			}
		}
	}
	
	// if limit is set to Many, when the ball leaves the plate, raise the plate
	private void OnTriggerExit(Collider other)
	{
		// Once triggers are never raised again.
		if(canBeTriggered == Type.Many)
		{
			Down = false;
		}
	}

	// draw lines from the button to the targets
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "TriggeredEvent.psd");
		
		Gizmos.color = Color.cyan;
		foreach(GameObject g in receivers)
		{
			if (g != null)
			{
				Gizmos.DrawLine(transform.position, g.transform.position);
				Gizmos.DrawIcon(g.transform.position, "TriggeredAction.psd");
			}
		}
	}
	
	// if triggered, do count down to do the action
	private void Update()
	{
		foreach(Receiver r in receiverList)
		{
			if (r.delayTimer > 0.0f)
			{
				r.delayTimer -= DirectorScript.Instance.DeltaRealTime;
				if (r.delayTimer <= 0.0f)
					r.gameObject.BroadcastMessage("OnAction", r.actionType, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// count down the cooldown
		if (cooldown > 0)
		{
			cooldown -= Time.deltaTime;
		}
	}
}
