/*
 * Scrolls the shared material's main texture horizontally with time since the level loaded,
 * affecting every renderer that uses that material.
 */
using UnityEngine;

public class texturescroller : MonoBehaviour {
	
	public float speed = 0.1f;

	void Start () {
	}
	

	void Update () {
	   renderer.sharedMaterial.SetTextureOffset ("_MainTex", new Vector2(Time.timeSinceLevelLoad*speed, 0));
	}

}
