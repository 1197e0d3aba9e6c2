/*
 * Unlocks once when a ball carrying the key whose index matches requiredKey enters the trigger.
 * The lock takes that key, and after timeToHoldKey seconds destroys it and broadcasts OnAction.
 */
using UnityEngine;

/// <summary>
/// Script used with locker prefab.
/// </summary>
public class Lock : MonoBehaviour 
{
	public int requiredKey;
	public Key holdingKey;
	public float timeToHoldKey = 1.0f;
	
	bool unlocked = false;
	
	void OnTriggerEnter (Collider collider)
	{
		if(GameScript.Instance.IsBall(collider.gameObject))
		{
			// A requiredKey of -1 means no key opens this lock.
			if(requiredKey != -1)
			{
				BallBehavior bb = collider.gameObject.GetComponent<BallBehavior>();
			
				if(bb.CurrentKey && bb.CurrentKey.keyIndex == requiredKey )
				{
					Debug.Log("Ball uses key");
					Unlock( bb );
				}
			}
		}
	}
	
	void Unlock ( BallBehavior bb )
	{
		if(unlocked)
			return;
		unlocked = true;
		
		holdingKey = bb.CurrentKey;

		holdingKey.transform.parent = transform.parent;

		bb.CurrentKey = null;
	}
	
	void Update ()
	{
		if(holdingKey)
		{
			if(timeToHoldKey <= 0)
			{
				DestroyObject(holdingKey.gameObject);
				gameObject.BroadcastMessage("OnAction", ActionType.Default); // unlock deactivate
				holdingKey = null;
			}
			// The countdown only runs while a key is held.
			timeToHoldKey -= Time.deltaTime;
		}
	}
}
