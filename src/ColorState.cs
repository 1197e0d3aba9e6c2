/*
 * Treats a list of colors as states and blends the object's color toward the selected one over
 * lerpTime seconds. OnAction picks the state, SetState records the starting color and restarts the
 * timer, and Update applies the blend until the time runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorState : MonoBehaviour {

	Color currentValue;
	float elapsed;
	public float lerpTime;
	public List<Color> colors = new List<Color>{Color.white};
	
	int stateIndex;
	Color fromValue;
	
	public MathUtils.ColorChangeType type;
	
	
	void Start () {
		elapsed = lerpTime;
		currentValue = colors[stateIndex];
		Apply();
	}
	
	void Apply() {		
		MathUtils.SetColor(gameObject, currentValue, type);
	}

	
	void OnAction(ActionType a) {
		switch(a) {
		case ActionType.State0:
			stateIndex=0;
			break;
		case ActionType.State1:
			stateIndex=1;
			break;
		default:
			// Other actions step to the next color and wrap around; with three colors, index 2
			// goes to 0.
			stateIndex = (stateIndex + 1) % colors.Count;
			break;
		}
		SetState(stateIndex);
	}
	
	void SetState(int i) {
		fromValue = currentValue;
		stateIndex = i;
		elapsed = 0;		
		// With no blend time Update never blends, since elapsed 0 is not below 0, so the target
		// color is applied here at once.
		if(lerpTime <= 0f) {
			currentValue = colors[stateIndex];
			Apply();
		}
	}
	
	void Update () {
		if(elapsed < lerpTime) {
			elapsed += Time.deltaTime;		
			currentValue = Color.Lerp(fromValue, colors[stateIndex], elapsed/lerpTime);
			Apply();
		}
	}
}
