/*
 * Builds a text dialog from the director's prefab. Confirm or Cancel sends DialogConfirm or
 * DialogCancel with the given context to the receiver, then destroys the dialog. Without a
 * confirmText the button reads Ok.
 */
using UnityEngine;

public class UITextDialog : MonoBehaviour {
	/// <summary>
	/// Static, so every open dialog reports to the receiver of the latest Create.
	/// </summary>
	static GameObject receiver;
	public TextMesh text;
	public TextMesh headline;
	public int maxCharsPerLine;
	public GameObject image;
	public TextMesh confirmButtonText;
	
	object dialogContext;
	
	void Cancel() {
		receiver.SendMessage("DialogCancel", dialogContext);
		Destroy(gameObject);
	}
	
	void Confirm() {
		receiver.SendMessage("DialogConfirm", dialogContext);
		Destroy(gameObject);
	}
	
	
	public static UITextDialog Create(GameObject theReceiver, string headline, string text, object context) {
		return Create(theReceiver, headline, text, context, "Ok");
	}
	public static UITextDialog Create(GameObject theReceiver, string headline, string text, object context, string confirmText) {
		receiver = theReceiver;
		UITextDialog dlg = (UITextDialog)Object.Instantiate(DirectorScript.Instance.textDialogPrefab);
		dlg.text.text = text; 
		dlg.headline.text = headline;
		dlg.dialogContext = context;
		dlg.confirmButtonText.text = confirmText;
		return dlg;
	}
	
}
