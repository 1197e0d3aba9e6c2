using UnityEngine;

public class AnimationAction : MonoBehaviour {

	public GameObject animatedObject;

	// Use this for initialization
	void Start () {
		animatedObject.gameObject.SetActiveRecursively(false);
	}
	
	void OnAction(ActionType a) {
		animatedObject.gameObject.SetActiveRecursively(true);
		animatedObject.animation.Play();
	}
	
	// Update is called once per frame
	void Update () {
		// Hides the object again once its animation stops, so each action shows it for one play
		// only.
		if(!animatedObject.animation.isPlaying) {
			animatedObject.gameObject.SetActiveRecursively(false);
		}
	}
}
