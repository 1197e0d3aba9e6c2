using UnityEngine;

// Attach this to a GUIText to make a frames/second indicator.
// It calculates frames/second over each updateInterval,
// so the display does not keep changing wildly.

[RequireComponent(typeof(GUIText))]
public class HUDFPS : MonoBehaviour {
	public float updateInterval = 1f;
	
	private float lastTime;
	private int frames = 0;
	
	void Start() {
		if( !guiText ) {
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		
		lastTime = Time.realtimeSinceStartup;
	}
	
	void Update() {
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		// Uses unscaled real time, so the reading is unaffected by Time.timeScale.
		float deltaTime = timeNow - lastTime;
		if( deltaTime >= updateInterval ) {
			// Averaged over the interval, e.g. 45 frames in 1.5 s gives 30.
			float fps = frames / deltaTime;
			
			// DISPLAY
			guiText.text = "fps:" + Mathf.RoundToInt(fps);
			// Below 10 shows red, below 30 yellow, otherwise white.
			if(fps < 10) {
				guiText.material.color = Color.red;
			} else if(fps < 30) {
				guiText.material.color = Color.yellow;
			} else {
				guiText.material.color = Color.white;
			}
			
			lastTime = Time.realtimeSinceStartup;
			// Restarts the count for the next interval.
			frames = 0;
		}
	}
}
