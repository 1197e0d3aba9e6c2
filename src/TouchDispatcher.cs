using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the Director's object. Each frame turns Input's touches into TouchInfo and sends
/// OnFingerBeginGlobally, OnFingerMoveGlobally and OnFingerEndGlobally to every active object.
/// A finger is followed from its Began to its Ended phase.
/// </summary>
public class TouchDispatcher : MonoBehaviour
{
	ArrayList fingers = new ArrayList();

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			Finger finger = FindFinger(touch.fingerId);
			TouchInfo info = new TouchInfo { position = touch.position, fingerId = touch.fingerId, tapCount = touch.tapCount };
			switch (touch.phase)
			{
			case TouchPhase.Began:
				if (finger == null)
				{
					fingers.Add(new Finger { id = touch.fingerId });
				}
				SendToAll("OnFingerBeginGlobally", info);
				break;
			case TouchPhase.Moved:
				if (finger != null)
				{
					SendToAll("OnFingerMoveGlobally", info);
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if (finger != null)
				{
					fingers.Remove(finger);
					SendToAll("OnFingerEndGlobally", info);
				}
				break;
			}
		}
	}

	Finger FindFinger(int id)
	{
		foreach (Finger finger in fingers)
		{
			if (finger.id == id)
			{
				return finger;
			}
		}
		return null;
	}

	static void SendToAll(string message, TouchInfo info)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (go.transform.parent == null)
			{
				go.BroadcastMessage(message, info, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
