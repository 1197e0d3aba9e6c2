/*
 * Starts a particle emitter switched off; State1 actions turn emission on, State0 turns it off,
 * and other action types are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleEmitter))]
public class ParticleAction : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ParticleEmitter p =GetComponent<ParticleEmitter>();
		p.emit = false;
	}
	
	void OnAction(ActionType a) {
		ParticleEmitter p =GetComponent<ParticleEmitter>();
		
		switch(a) {
		case ActionType.State0:
			p.emit = false;
			break;
		case ActionType.State1:
			p.emit = true;
			break;
		}
	}
}
