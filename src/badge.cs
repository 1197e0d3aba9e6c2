using UnityEngine;

public class badge : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        MeshRenderer renderer = GetComponent<MeshRenderer>();

        // Shown only while at least one badge is counted. This is rechecked every frame.
        renderer.enabled = DirectorScript.Instance.BadgeCount > 0;
	}
}
