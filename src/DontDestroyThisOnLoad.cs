/*
 * Keeps this component's object alive when another scene is loaded.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Utils/DontDestroyThisOnLoad")]
public class DontDestroyThisOnLoad : MonoBehaviour {
	void Awake() {
	    DontDestroyOnLoad(this);	
	}
}
