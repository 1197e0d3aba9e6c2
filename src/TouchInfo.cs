using UnityEngine;

/// <summary>
/// One finger's event as the touch dispatcher hands it on: screen position in pixels.
/// </summary>
public class TouchInfo
{
	public Vector2 position;
	public int fingerId;
	public int tapCount;
}
