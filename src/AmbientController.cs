/*
 * Sets the scene's ambient light to levelAmbientColor once in Awake, in edit mode as well as in
 * play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AmbientController : MonoBehaviour {
	public Color levelAmbientColor = new Color(0.25f,0.25f,0.25f,1.0f);	
	Color lastColor;
	
	// Use this for initialization
	void Awake () {
		lastColor = levelAmbientColor;
		RenderSettings.ambientLight = levelAmbientColor;
	}
}
