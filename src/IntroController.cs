/*
 * Steps through the intro pages each time it receives Next. If the current page's timer has not
 * finished, it is fast-forwarded. Otherwise the next page is shown and the camera rig gets the
 * matching state action for pages 1 to 4. Past the last page, it fades back to the previous scene.
 * Start marks the intro as seen and shows only the first page.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroController : MonoBehaviour {
	private int state = 0;

	public MultiTram camTram;
	public List<EventTimer> pages;

	// Use this for initialization
	void Start () {
		Persistence.SetIntroHasBeenSeen();
		foreach(EventTimer t in pages) {
			t.gameObject.SetActiveRecursively(false);
		}
		pages[0].gameObject.SetActiveRecursively(true);
	}
	
	void Next () {
		if(state < pages.Count && !pages[state].AtEnd) {
			pages[state].OnAction(ActionType.FastForward);
		} else {
			state ++;

			if(state >= pages.Count) {
				DirectorScript.Instance.FadeToPreviousScene();
				return;
			}
			
			// Earlier pages stay active when the next one is shown.
			pages[state].gameObject.SetActiveRecursively(true);
			switch(state) {
				case 1:
					camTram.OnAction(ActionType.State1);
					break;
				case 2:
					camTram.OnAction(ActionType.State2);
					break;
				case 3:
					camTram.OnAction(ActionType.State3);
					break;
				case 4:
					camTram.OnAction(ActionType.State4);
					break;
			}
		}
	}
}
