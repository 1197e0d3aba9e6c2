/*
 * Tints a dot and a tip marker with one emission color. IsTip shows exactly one of them, and the
 * tip starts hidden.
 */
using UnityEngine;

public class BallControlAntDot : MonoBehaviour {
	public GameObject dot;
	public GameObject tip;
	public Color color = new Color(1.0f, 0.6f, 0.0f);
	
	void Start() {
		dot.renderer.material.SetColor("_Emission", color);
		tip.renderer.material.SetColor("_Emission", color);

		tip.SetActiveRecursively(false);
	}
	
	public bool IsTip {
		set {
			dot.SetActiveRecursively(!value);
			tip.SetActiveRecursively(value);
		}
	}
}
