/*
 * Cycles a color between color1 and color2 on a cosine wave and writes it to a material color,
 * light or GUI text each frame. The blinkTime countdown limits how long it pulses, and an action
 * can restart that countdown.
 */
using UnityEngine;

public class ColorPulsator : MonoBehaviour {

	/// <summary>
	/// At -1 or below the pulse never stops, because the countdown is only halted inside the range
	/// (-1, 0].
	/// </summary>
	public float blinkTime = -1.0f;
	
	public Color color1 = new Color(0,0,0,1);
	public Color color2 = new Color(1,1,1,1);
	public float speed = 1.0f;
	
	public enum Type {
		Default,
		MainColor,
		Emissive,
		Light,
		GuiText
	}
	
	public Type type = Type.Default;
	
	public float blinkTimeOnAction = 0.0f;
	
	void Start () {
	}
	
	void Update () {
		if(blinkTime <= 0.0f && blinkTime > -1.0f) {
			return;
		}
		// val runs from 0 to 1. For example, at blinkTime 0 it is 0 (color1), and at blinkTime
		// 1/(2*speed) it is 1 (color2).
		float val = -Mathf.Cos(blinkTime*Mathf.PI*2*speed)*0.5f+0.5f;
		
		Color c  = Color.Lerp(color1, color2, val);
		switch(type) {
		case Type.Emissive:
			gameObject.renderer.material.SetColor("_Emission", c);
			break;
		case Type.MainColor:
			gameObject.renderer.material.SetColor("_MainColor", c);
			break;
		case Type.Light:
			gameObject.light.color = c;
			break;
		case Type.GuiText:
			MathUtils.SetColor(guiText, c);
			break;
		default:
			gameObject.renderer.material.color = c;
			break;
		}
		
		blinkTime -= Time.deltaTime;
		// Snapping a countdown that just crossed zero to exactly 0 lets the guard at the top stop
		// the pulse.
		if(blinkTime < 0.0f && blinkTime > -1) {
			blinkTime = 0;
		}
	}
	
	void OnAction(ActionType a) {
		if(blinkTimeOnAction != 0) {
			blinkTime = blinkTimeOnAction;
		}
	}
}
