using System.Collections.Generic;
using UnityEngine;

public class Track : MonoBehaviour
{
	/// <summary>
	/// The order of this list is the travel order.
	/// </summary>
	public List<Transform> waypoints;	// list of positions the object will travel through
}
