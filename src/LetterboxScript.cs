/*
 * Slides two letterbox bars in and out. Setting BarsVisible activates the bars when showing them
 * and sends the sign an OnAction state. Update then moves visibility toward 1 or 0 at 3 per
 * second, and PlaceBars offsets the bars from their authored positions. The bars are deactivated
 * once fully hidden. Setting doToggle flips the bars once.
 */
using UnityEngine;

public class LetterboxScript: MonoBehaviour {

	public GameObject sign;
	public GameObject upper;
	public GameObject lower;
	public float hidingOffset = 0.1f;

	public bool doToggle = false;

	public GUIText levelTitle;
	public GUIText numShotsText;
	public GUIText numShotsTitle;
	public GUIText goldText;

	private float visibility = 0f;
	private bool barsVisible = false;
	private Vector3 upperPos;
	private Vector3 lowerPos;

	void Awake() {
		upper.SetActiveRecursively(false);
		lower.SetActiveRecursively(false);

		upperPos = upper.transform.localPosition;
		lowerPos = lower.transform.localPosition;

		PlaceBars(0f);
	}

	void PlaceBars(float f) {
		// f = 0 gives the full hidingOffset and f = 1 gives 0, the authored position. f = 0.75
		// gives 1 - (0.75 + 0.35), about -0.1, so the bars briefly pass their authored spot.
		f += Mathf.Sin(f * Mathf.PI) * 0.5f;
		f = 1f-f;
		Vector3 offset = new Vector3(0f, f * hidingOffset, 0f);
		upper.transform.localPosition = upperPos + offset;
		lower.transform.localPosition = lowerPos - offset;
	}

	void Update() {
		if(doToggle) {
			BarsVisible = !BarsVisible;
			doToggle = false;
			return;
		}

		// An inactive upper bar means the bars are fully hidden and there is nothing to animate.
		// Showing the bars activates them first, in the setter.
		if(!upper.active) {
			return;
		}
		
		if(barsVisible && visibility < 1f) {
			// Showing advances with Time.deltaTime, which is zero while timeScale is zero. Hiding
			// uses the director's DeltaRealTime instead.
			visibility = Mathf.Min(visibility + 3f * Time.deltaTime, 1f);
			PlaceBars(visibility);
		}
		if(!barsVisible && visibility > 0f) {
			visibility -= 3f * DirectorScript.Instance.DeltaRealTime;
			PlaceBars(visibility);
			if(visibility <= 0f) {
				upper.SetActiveRecursively(false);
				lower.SetActiveRecursively(false);
			}
		}
	}

	public bool BarsVisible
	{
		get { return barsVisible; }
		// The setter does not reset visibility, so the slide continues from wherever it currently
		// is.
		set {
			barsVisible = value;
			if(value) {
				upper.SetActiveRecursively(true);
				lower.SetActiveRecursively(true);

				sign.BroadcastMessage("OnAction", ActionType.State0);
			} else {
				sign.BroadcastMessage("OnAction", ActionType.State1);
			}
		}
	}
}
