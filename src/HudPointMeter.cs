/*
 * Shows a score as a bar that fills once per thousand points, plus one star for each full
 * thousand. Awake clones the star prefab into a row of eight stars. Setting Score changes only the
 * target; Update then moves the displayed score toward it, at a fixed rate or by easing, and
 * redraws through UpdateUI. UpdateUI sets the fill and the bar colour for the current thousand,
 * shows the stars, and spawns a pop effect when the thousand changes. Reset jumps straight to a
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class HudPointMeter : MonoBehaviour {
	public GameObject receiverWhenDone;
	public List<Color> barColors;
	public GameObject starPrefab;
	public GameObject fill;
	public ParticleEmitter starPopEffectPrefab;
	public float speed = 5f;
	public bool linear = true;

	private List<GameObject> stars = new List<GameObject>();
	private float currentScore;
	private int targetScore;
	private int currentNumThousands;

	void Awake() {
		starPrefab.gameObject.SetActiveRecursively(false);
		stars.Add(starPrefab);
		// Clone i sits 1.2 * i units along the meter's negative x axis. Clones 1 to 7 plus the
		// prefab itself make eight stars.
		for(int i = 1; i < 8; ++i) {
			Vector3 newPosition = starPrefab.transform.position + (transform.rotation * new Vector3(i * -1.2f, 0f, 0f));
			GameObject newStar = (GameObject)Object.Instantiate(starPrefab, newPosition, starPrefab.transform.rotation);
			newStar.transform.parent = transform;
			newStar.transform.localScale = starPrefab.transform.localScale;
			newStar.gameObject.SetActiveRecursively(false);
			stars.Add(newStar);
		}
	}

	void Update() {
		// Only linear mode sends TargetReached. In easing mode, the gap shrinks by a fraction of
		// itself each frame.
		if(targetScore != currentScore) {
			if(linear) {
				float diff = targetScore - currentScore;
				// In linear mode, speed is points per second, so the default of 5 needs 200 s to
				// add 1000 points.
				float step = DirectorScript.Instance.DeltaRealTime * speed;
				if(diff > 0) {
					currentScore = Mathf.Min(targetScore, currentScore + step);
				} else {
					currentScore = Mathf.Max(targetScore, currentScore - step);
				}

				if(currentScore == targetScore && receiverWhenDone != null) {
					receiverWhenDone.SendMessage("TargetReached", gameObject);
				}
			} else {
				currentScore += (targetScore - currentScore) * DirectorScript.Instance.DeltaRealTime * speed;
			}
			UpdateUI();
		}
	}

	public void SetVisible( bool visible ) {
		gameObject.SetActiveRecursively( visible );
		if(visible) {
			UpdateUI();
		}
	}

	void PopStar(int num) {
		if(num < stars.Count) {
			Vector3 popPos = stars[num].transform.position;
			popPos += transform.rotation * new Vector3(0f, 0f, 1f);
			Object.Instantiate(starPopEffectPrefab, popPos, Quaternion.identity);
		}
	}

	void SetFill(float f) {
		// 95% -> 0%
		fill.renderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0.95f - (f * 0.95f), 0f));
	}

	void UpdateUI() {
		// For 2350 points, numThousands is 2 (clamped to the last colour index) and the remainder
		// 350 gives a fill of 0.35, so stars 0 and 1 are shown.
		int numThousands = Mathf.Clamp(((int)(currentScore) / 1000), 0, barColors.Count - 1);
		int remainder = ((int)currentScore % 1000);
		SetFill(remainder / 1000f);
		MathUtils.SetColor(fill, barColors[numThousands], MathUtils.ColorChangeType.Emissive);
		for(int i = 0; i < stars.Count; ++i) {
			// Stars stay hidden while the meter itself is inactive.
			stars[i].SetActiveRecursively(i < numThousands && gameObject.active);
		}

		// create a star pop effect
		if(numThousands != currentNumThousands) {
			// The pop uses the old count as the index. Rising from 1 to 2 thousands pops star 1,
			// the star that just appeared.
			PopStar(currentNumThousands);
		}
		currentNumThousands = numThousands;
	}

	public int Score {
		get { return targetScore; }
		set { targetScore = value; }
	}

	public void Reset(int points) {
		currentScore = points;
		targetScore = points;
		// Matching the count before UpdateUI means a reset normally does not pop a star.
		currentNumThousands = ((int)currentScore/1000);
		UpdateUI();
	}
}
