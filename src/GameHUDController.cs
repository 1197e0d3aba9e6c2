/*
 * Drives the in-game HUD. It spreads the point meter and pause button out for wider screens,
 * passes visibility on to them, and pops up a short text when points are awarded. ShowPointsText
 * pushes the current score to the meter and, if text is given, starts a one-second timer. Update
 * then scales, wobbles and fades the text and its shadow, and hides them when the timer runs out.
 * Show and Hide move the HUD instead of deactivating it.
 */
using UnityEngine;

public class GameHUDController : MonoBehaviour {
	private const float TEXT_TIME = 1f;

	private Vector3 addPointsTextScale;

	private float pointsTextTimer = 0f;
	private float currentPoints;
	private bool bigText;

	public GameObject pauseButton;
	public HudPointMeter pointsMeter;
	public TextMesh addPointsText;
	public TextMesh addPointsTextShadow;

	void Start() {
		addPointsTextScale = addPointsText.transform.localScale;

		addPointsText.gameObject.SetActiveRecursively(false);

		AdjustForPlatformAspect();
	}

	void OnDestroy() {
	}

	void AdjustForPlatformAspect() {
		// Positions assume a 1.5 aspect, as on 480x320, and x is scaled by aspect / 1.5. At 16:9
		// (about 1.78), both objects move outward by about 19%.
		float orgAspect = 1.5f;
		float aspect = 0f;
		// A zero height leaves aspect at 0, which skips the adjustment and avoids a division by
		// zero.
		if (Screen.height > 0) {
			aspect = (float)Screen.width / Screen.height;
		}
		
		if (aspect != 0f) {
			Vector3 pos = pointsMeter.transform.localPosition;
			pos.x *= aspect / orgAspect;
			pointsMeter.transform.localPosition = pos;

			pos = pauseButton.transform.localPosition;
			pos.x *= aspect / orgAspect;
			pauseButton.transform.localPosition = pos;
		} 
	}

	public void SetVisible( bool visible ) {
		gameObject.SetActiveRecursively( visible );
		pointsMeter.SetVisible( visible );
		pauseButton.SetActiveRecursively( visible );
	}

	public void ShowPointsText(int p, string text, bool important) {
		// The meter is updated even when there is no text to show.
		pointsMeter.Score = GameScript.Instance.PointsAsResource;

		if(string.IsNullOrEmpty(text)) {
			return;
		}
		
		bigText = important;

		// Important text sits lower, at y 5, and Update draws it at 1.3 times the stored scale
		// instead of 0.8.
		addPointsText.transform.localPosition = new Vector3(0f, important ? 5 : 14, 0f);

		addPointsText.text = text;
		addPointsTextShadow.text = text;

		pointsTextTimer = TEXT_TIME;
		addPointsText.gameObject.SetActiveRecursively(true);
	}

	public void Show()
	{
		transform.localPosition = Vector3.zero;
	}
	
	public void Hide()
	{
		// just move it far away
		transform.localPosition = new Vector3(10000f, 10000f, 0f);
	}

	public void Update() {
		if(pointsTextTimer > 0f) {
			// Alpha stays at 1 until the last 0.15 s, then fades linearly to 0.
			float alpha = Mathf.Min(pointsTextTimer / 0.15f, 1f);
			// With the timer starting at 1, (1 - timer) * 10 reaches 1 after 0.1 s, so the text
			// shrinks from 1.5 to 1 in the first tenth of a second. The wobble only plays while
			// the timer is above 0.75, and it fades out as the timer nears that value.
			float scale = Mathf.Lerp(1.5f, 1f, (1f-pointsTextTimer) * 10f);
			scale += Mathf.Sin(pointsTextTimer * 40f) * 0.5f * Mathf.Max(pointsTextTimer - 0.75f, 0f);

			addPointsText.transform.localScale = addPointsTextScale * scale * (bigText ? 1.3f : 0.8f);

			MathUtils.SetColor(addPointsText.gameObject, new Color(1f, 1f, 1f, alpha));
			MathUtils.SetColor(addPointsTextShadow.gameObject, new Color(0f, 0f, 0f, alpha));
			// The countdown uses the director's DeltaRealTime rather than Time.deltaTime.
			pointsTextTimer -= DirectorScript.Instance.DeltaRealTime;
			if(pointsTextTimer <= 0f) {
				addPointsText.gameObject.SetActiveRecursively(false);
			}
		}
	}

	private void PauseGame() {
		if(GameScript.Instance.State == GameScript.GameState.Playing) {
			GameScript.Instance.State = GameScript.GameState.Paused;
		}
	}

	public bool HandleTouchBegin(TouchInfo info) {
		return false;
	}
}
