using UnityEngine;

public class TrapDoor : MonoBehaviour
{
	public bool startOpen;				// start with door open

	// State
	private bool opened;
	private float timer;
	
	// on start, broadcast the initial state
	void Start()
	{
		opened = startOpen;

		// BroadcastMessage reaches this object as well, so its own OnAction sets the state. The
		// Instant variants skip the sound.
		ActionType action = opened ? ActionType.InstantOn : ActionType.InstantOff;
		gameObject.BroadcastMessage("OnAction", action, SendMessageOptions.DontRequireReceiver);
	}
	
	// open or close depending on argument
	private void OnAction(ActionType a)
	{		
		switch (a)
		{
			case ActionType.State0:
				opened = false;
				audio.Play();
				break;

			case ActionType.InstantOff:
				opened = false;
				break;

			case ActionType.State1:
				audio.Play();
				opened = true;
				break;

			case ActionType.InstantOn:
				opened = true;
				break;

			case ActionType.Toggle:
			// Any unlisted action toggles the door. This and the State cases need an AudioSource
			// on the object.
			default:
				audio.Play();
				opened = !opened;
				break;
		}
	}
}
