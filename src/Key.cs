using UnityEngine;

/// <summary>
/// Script to attach to key item.
/// </summary>
public class Key : MonoBehaviour 
{
	public int keyIndex;
	
	public void OnTriggerEnter (Collider other)
	{
		if(GameScript.Instance.IsBall(other.gameObject))
		{
			BallBehavior bb = other.GetComponent<BallBehavior>();
			bb.PickupKey(this);
			// Broadcasts to this object and its children to signal pickup.
			gameObject.BroadcastMessage ("OnAction", ActionType.State1); // key get
		}
	}
}
