/*
 * Plays this object's audio source whenever any action message arrives, whatever its type.
 */
using UnityEngine;

public class AudioAction : MonoBehaviour {

	void OnAction (ActionType a) {
		this.audio.Play();
	}
	
}
