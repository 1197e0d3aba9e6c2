/*
 * Writes the build name and the loaded scene name into the attached GUIText once at start, for
 * example "editor-build(Level1)". On iPhone and Android, the build name comes from the bundle
 * version binding.
 */
using UnityEngine;

public class HUDBuildInfo : MonoBehaviour {
	// Use this for initialization
	void Start () {
		guiText.text = GetBuildNumber() + "(" + Application.loadedLevelName + ")";
	}
	
	// Update is called once per frame
	void Update () {
	}

	private static string GetBuildNumber() {
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			return NSMainBundleBinding.getBundleVersion();
		} else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			return "editor-build";
		} else {
			return "unknown-build";
		}
	}


}
