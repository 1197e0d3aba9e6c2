using UnityEngine;

/// <summary>
/// Script called off collision with a ball to lower plate by_press
/// </summary>
public class PushPlate : MonoBehaviour {
	
	private Vector3 originalPos;
	public Transform plate;
	public float pushDistance = 0.1f;
	
	// Use this for initialization
	void Start () {
		originalPos = plate.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		// Any collider presses the plate. The offset is measured from the stored rest position, so
		// repeated entries do not stack.
		plate.localPosition = originalPos - new Vector3(0,pushDistance,0);
	}
	
	void OnTriggerExit(Collider other) {
		plate.localPosition = originalPos;
	}
}
