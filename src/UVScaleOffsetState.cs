/*
 * Blends a material's main texture offset and scale between states stored as Vector4 values, with
 * x and y as the offset and z and w as the scale. An action picks state 0 or 1, SetState records
 * the current value as the start, and Update eases toward the target over lerpTime seconds,
 * applying it each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class UVScaleOffsetState : MonoBehaviour {
	
	int stateIndex;
	Vector4 currentValue;
	Vector4 fromValue;
	float elapsed;
	public List<Vector4> states;
	public float lerpTime;
	
	void Start () {
		currentValue = states[stateIndex];
		// Starting with elapsed at lerpTime leaves the material untouched until the first action.
		elapsed = lerpTime;
	}
	
	void OnAction(ActionType a) {
		switch(a) {
		case ActionType.State0:
			stateIndex=0;
			break;
		case ActionType.State1:
			stateIndex=1;
			break;
		}
		// Other action types keep the current index, so they restart a blend toward the same
		// state.
		SetState(stateIndex);
	}
	
	void SetState(int index) {
		fromValue = currentValue;
		stateIndex = index;
		elapsed = 0;
	}
	
	void Apply() {
		renderer.material.SetTextureOffset("_MainTex", new Vector2(currentValue.x, currentValue.y));
		renderer.material.SetTextureScale("_MainTex", new Vector2(currentValue.z, currentValue.w));
	}
	
	void Update () {
		if(elapsed<lerpTime) {
			elapsed+=Time.deltaTime;			
			float factor = MathUtils.Ease3(elapsed / lerpTime);
			currentValue = Vector4.Lerp(fromValue, states[stateIndex], factor);
			Apply();			
		}
	}
}
