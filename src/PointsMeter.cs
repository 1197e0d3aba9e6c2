/*
 * Moves a displayed score toward targetPoints, either at a fixed rate or by easing. It draws the
 * score as a bar for the part below each thousand and a text for the thousands. In linear mode,
 * reaching the target sends TargetReached to receiverWhenDone.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointsMeter : MonoBehaviour {
	public GameObject gauge;
	
	public int targetPoints;
	public float speed = 5;
	public bool linear = true;
	public TextMesh ThousandsText;
	public List<Color> barColors = new List<Color>();
	
	public GameObject receiverWhenDone;
	
	float currentPoints;
	float gaugeLeft;
	float gaugeMaxSize;
	
	// Use this for initialization
	void Start () {
		gaugeMaxSize = gauge.transform.localScale.x;
		// Left edge of the bar, which UpdateUI keeps fixed while the width changes.
		gaugeLeft = (gauge.transform.localPosition.x) - gaugeMaxSize * 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
		if(targetPoints != currentPoints) {
			if(linear) {
				float diff = targetPoints - currentPoints;
				float delta = DirectorScript.Instance.DeltaRealTime * speed;
				if(diff > 0) {
					// Clamping to the target lets the equality test below succeed exactly, so
					// TargetReached is sent once; on the next frame the outer check fails.
					currentPoints = Mathf.Min(targetPoints,currentPoints + delta);
				}
				else {
					currentPoints = Mathf.Max(targetPoints,currentPoints - delta);
				}
				if(currentPoints == targetPoints && receiverWhenDone != null) {
					receiverWhenDone.SendMessage("TargetReached", gameObject);	
				}
				UpdateUI(Mathf.RoundToInt(currentPoints));
				return;
			}
			
			// Eases by a fraction of the remaining gap each frame.
			currentPoints = currentPoints + (targetPoints - currentPoints) * DirectorScript.Instance.DeltaRealTime * speed;
			UpdateUI(Mathf.RoundToInt(currentPoints));
		}
	}
	
	void UpdateUI(int pts) {
		Vector3 gaugePos = gauge.transform.localPosition;
		
		// E.g. 2350 gives remainder 350 and thousands 2: the bar is 35% of its full width and uses
		// barColors[2], or the last color if the list has fewer entries.
		int remainder = pts % 1000;
		int thousands = pts / 1000;
		
		float gaugeSize = remainder / 1000.0f * gaugeMaxSize;
		
		gaugePos.x = gaugeLeft + gaugeSize * 0.5f;
		gauge.transform.localPosition = gaugePos;
		
		Vector3 gaugeScale = gauge.transform.localScale;
		gaugeScale.x = gaugeSize;
		gauge.transform.localScale = gaugeScale;
		
		MathUtils.SetColor(gauge, barColors[Mathf.Min(thousands,barColors.Count-1)], MathUtils.ColorChangeType.Emissive);
		
		ThousandsText.text = thousands.ToString();
	}
	
	public void Reset(int points) {
		currentPoints = points;
		targetPoints = points;
		UpdateUI(points);
	}
}
