using UnityEngine;

/// <summary>
/// Pulls feather pickups toward this object when they enter its trigger.
/// </summary>
public class FeatherMagnet : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other != null)
		{
			StarPickupScript feather = other.GetComponent<StarPickupScript>();
			if (feather != null)
			{
				feather.Grabbed(transform);
			}
		}
	}
}
