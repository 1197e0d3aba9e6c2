/*
 * Bounces the object's scale with a vector spring when an action arrives or a trigger is entered,
 * depending on the chosen mode.
 */
using UnityEngine;

public class ScaleAction : MonoBehaviour {

	public enum Mode {
		Action, Trigger
	}
	
	public VectorSpring spring;
	
	public Mode activatedBy = Mode.Action;
	public Vector3 scaleOnAction = new Vector3(1.5f, 1.5f, 1.5f);
	
	Vector3 originalScale;
	
	void Start () {
		originalScale = transform.localScale;
	}
	
	void Update () {
		// Below 0.01 strain the spring is not stepped, and the scale stays as last set.
		if(spring.Strain > 0.01f) {
			spring.Update(Time.deltaTime);
			transform.localScale = spring.Value;
		}
	}
	
	void OnAction (ActionType a) {
		if(activatedBy == Mode.Action) {
			spring.Reset(scaleOnAction, originalScale);
		}
	}
	
	void OnTriggerEnter( Collider other ) {
		if(activatedBy == Mode.Trigger) {
			spring.Reset(scaleOnAction, originalScale);
		}
	}
}
