/*
 * Places this page at negative x, at its index times a page width scaled by screen aspect.
 */
using UnityEngine;

public class UIFixPage : MonoBehaviour
{
	public int pageIndex = 0;
	
	void Awake()
	{
		int pageSize = 54 * Screen.width * 320 / Screen.height / 480;
		Vector3 position = transform.position;
		position.x = - pageSize * pageIndex;
		transform.position = position;
	}
}
