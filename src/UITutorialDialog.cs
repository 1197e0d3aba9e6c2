/*
 * Shows a tutorial panel for a receiver; Close hides it and, if a receiver was given, sends it
 * OnDialogClose.
 */
using UnityEngine;

public class UITutorialDialog : MonoBehaviour {
	GameObject receiver;
	public GameObject image;
	public TextMesh title;
	public TextMesh text;
	
	public void Show(GameObject notificationReceiver, bool showImage) {
		receiver = notificationReceiver;
		gameObject.SetActiveRecursively(true);
		// Without the image, the text is moved to x = 0 of its parent.
		if(!showImage) {
			Vector3 pos = text.transform.localPosition;
			pos.x = 0;
			text.transform.localPosition = pos;
			image.gameObject.SetActiveRecursively(false);
		}
	}
	
	void Close() {
		gameObject.SetActiveRecursively(false);
		if(receiver != null) {
			receiver.SendMessage("OnDialogClose");
		}
	}
	
}
