using UnityEngine;

/*
 * attach this to the level starting spot, via prefab, so we get a 2d gizmo in the editor.
 * No actual need for this to be here, other than for developers
 */

public class StartGizmo : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnDrawGizmos() {
		// Editor only. The icon is looked up by file name in the project's Gizmos folder.
		Gizmos.DrawIcon( transform.position, "start_icon.psd");
		Gizmos.DrawWireSphere( transform.position, 0.25f );
	}
}
