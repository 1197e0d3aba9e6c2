using UnityEngine;

public class KillTriggerScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		// Matches by tag, not by the ball layer.
		if(other.gameObject.tag == "Ball")
		{
			GameScript.Instance.OutOfBounds(other.gameObject);
		}
	}
}
