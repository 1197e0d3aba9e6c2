/*
 * A tip placed in the world. Tapping it opens a tutorial dialog with the tip's title, text and
 * image, and sets the time scale to zero. Closing the dialog restores the game's time scale and
 * destroys both the dialog and the tip. Each frame, the tip shows its first child only while the
 * current ball is within 5.5 units and no shot is in progress. It can also remove itself as soon
 * as the player drags or shoots.
 */
using UnityEngine;

public class InWorldTip : MonoBehaviour {
	private const float VISIBILITY_RADIUS = 5.5f;

	public UITutorialDialog dialogPrefab;
	public string tipTitle;
	public string tipText;
	public Material image;
	public bool removeWhenShooting = true;

	private UITutorialDialog dialog;

	void Tapped() {
		// Only one dialog can be open per tip.
		if(dialog != null) {
			return;
		}

		dialog = (UITutorialDialog)Object.Instantiate(dialogPrefab);
		dialog.text.text = tipText;
		dialog.title.text = tipTitle;
		dialog.image.renderer.material = image;
		dialog.Show(gameObject, image != null);
		Time.timeScale = 0f;
	}

	void OnDialogClose() {
		Object.DestroyObject(dialog.gameObject);
		dialog = null;
		Time.timeScale = GameScript.Instance.gameTimeScale;
		Object.DestroyObject(gameObject);
	}

	void Update() {
		if(DirectorScript.Instance.IsLoadingScene) {
			return;
		}

		if(removeWhenShooting) {
			if(GameScript.Instance.ShotIsInProgress || GameScript.Instance.BallControl.IsDragging) {
				Object.DestroyObject(gameObject);
				return;
			}
		}

		Vector3 toBall = GameScript.Instance.CurrentBall.transform.position - transform.position;
		// This needs a child at index 0.
		transform.GetChild(0).gameObject.SetActiveRecursively(!GameScript.Instance.ShotIsInProgress && toBall.magnitude < VISIBILITY_RADIUS);
	}
}
