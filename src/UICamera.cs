/*
 * Scales an orthographic UI camera by screen aspect against a 480x320 baseline, and lights its
 * render with its own ambient colour, restoring the scene's ambient afterwards.
 */
using UnityEngine;

public class UICamera : MonoBehaviour 
{
    [HideInInspector]
    private Color storedAmbience;
    public Color ambience = Color.white;
    
    public bool aspectCorrection = true;
    
    private float currOrthographicSize = 0.0f;
    
    private float baseOrthographicSize = 0.0f;
    
    private bool savedBaseSize = false;

	void Awake() 
    {        
        AdjustForPlatformAspect();
	}
    
    void OnPreRender()
    {
        // correct orthographic size for screen size
        AdjustForPlatformAspect();
        // Ambient light is swapped only around this camera's render, so other cameras see the
        // scene value.
        storedAmbience = RenderSettings.ambientLight;
        RenderSettings.ambientLight = ambience;
    }

    void OnPostRender()
    {
        RenderSettings.ambientLight = storedAmbience;
    }

    public void AdjustForPlatformAspect()
    {
        // check if base value needs to be saved
        if(!savedBaseSize)
        {
            // The first size seen is kept as the base, so repeated calls scale from it instead of
            // compounding.
            baseOrthographicSize = camera.orthographicSize;
            savedBaseSize = true;
        }
        
        if(!aspectCorrection)
        {
            return;
        }        

        // 480x320 is the baseline
        float orthographicfactor = 2 / 3.0f; // 2/3
        float aspectratio = 0;
        
        if (Screen.height > 0)
        {
            aspectratio = (Screen.height / (float)Screen.width);
        }
        
        if(aspectratio != 0)
        {
            // For example, a base of 10 gives 10 at 480x320, about 11.8 at 1136x640 and about 8.9
            // at 1024x768.
            float newOrthographicSize = baseOrthographicSize * (orthographicfactor / aspectratio);
            
            if(newOrthographicSize != currOrthographicSize)
            {                                
                camera.orthographicSize = newOrthographicSize;
            }
            
            currOrthographicSize = newOrthographicSize;
        }      
    }
}
