/*
 * Pins this object to a screen corner or edge midpoint of the UI camera, plus a world-space
 * offset, on Awake and optionally in every LateUpdate.
 */
using UnityEngine;

public class UIAlign : MonoBehaviour 
{
	public Vector2 cornerShift = Vector2.zero;
	public TextAnchor alignType = TextAnchor.UpperLeft;
	public Camera uiCamera = null;
    public bool fixEveryFrame = true;

	void Awake()
	{
		// If no camera is assigned, the object tagged UICamera is used. Its orthographic size is
		// corrected first, because that size decides where the screen edges fall in world space.
		if(!uiCamera)
			uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;

		if(uiCamera != null)
		{
			UICamera cameraUI = uiCamera.GetComponent<UICamera>();
			if(cameraUI != null)
			{
				cameraUI.AdjustForPlatformAspect();
			}
		}
		
		AlignPosition();
	}

    void LateUpdate()
    {
        if (fixEveryFrame)
        {
            AlignPosition();
        }
    }

	void CorrectObject(Vector2 coord)
	{
		// The converted screen point keeps this object's own depth, and cornerShift is then added
		// in world units.
		Vector3 pos = uiCamera.ScreenToWorldPoint(coord);
		pos.z = transform.position.z;
		transform.position = pos + new Vector3(cornerShift.x, cornerShift.y, 0.0f);
	}
	
	void AlignPosition()
	{
	    // Eight anchors map to screen pixels using integer halving, so a width of 481 centres at
	    // 240. MiddleCenter, the one anchor left over, only logs an error.
	    switch(alignType)
        {
            case TextAnchor.UpperLeft:		
				CorrectObject(new Vector2(0.0f, Screen.height));
            break;
			
            case TextAnchor.LowerRight:		
				CorrectObject(new Vector2(Screen.width, 0.0f));
            break;
			
            case TextAnchor.LowerLeft:	
				CorrectObject(new Vector2(0.0f, 0.0f));
            break;
					
            case TextAnchor.UpperRight:		
				CorrectObject(new Vector2(Screen.width, Screen.height));
            break;
			
            case TextAnchor.LowerCenter:	
				CorrectObject(new Vector2(Screen.width / 2, 0.0f));
            break;
			
            case TextAnchor.UpperCenter:
				CorrectObject(new Vector2(Screen.width / 2, Screen.height));
            break;
			
            case TextAnchor.MiddleLeft:	
				CorrectObject(new Vector2(0.0f, Screen.height / 2));
            break;
			
            case TextAnchor.MiddleRight:	
				CorrectObject(new Vector2(Screen.width, Screen.height / 2));
            break;
			
            default:
				Debug.LogError("UIAlign: " + alignType.ToString() + " is not supported");
			break;
		}
	}
}
