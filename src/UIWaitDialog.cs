/*
 * Spawns a wait dialog from the director's prefab. Cancel sends DialogCancel with its context to
 * the latest static receiver and destroys the dialog; CloseAndDestroy only destroys it.
 */
using UnityEngine;

public class UIWaitDialog : MonoBehaviour {
	static GameObject receiver;
	
	object dialogContext;
	
	public void CloseAndDestroy() {
		Destroy(gameObject);
	}
	
	void Cancel() {
		receiver.SendMessage("DialogCancel", dialogContext);
		Destroy(gameObject);
	}
	
	
	public static UIWaitDialog Create(GameObject theReceiver, object context) {
		receiver = theReceiver;
		UIWaitDialog dlg = (UIWaitDialog)Object.Instantiate(DirectorScript.Instance.waitDialogPrefab);
		dlg.dialogContext = context; 
		return dlg;
	}
	
}
