/*
 * Builds the feather suit screen once in Start from saved progress. It shows the collected and
 * total feathers, how many remain to the next threshold, and which suit parts are earned. When a
 * new part is pending, it clears the pending flag, picks a title and coin reward by part count,
 * and adds the coins to saved money, so each pending part pays out only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeatherSuitController : MonoBehaviour {
	public List<GameObject> parts;
	public ParticleEmitter effect;
	public GameObject reward;
	public TextMesh rewardAmountText;
	public TextMesh title;

	public TextMesh currentFeathersText;
	public TextMesh feathersToGoText;
	public TextMesh allFeathersText;
	public GameObject nextPieceInfoRoot;

	void Start() {
		bool newPartPending = Persistence.IsNewFeatherSuitPartPending();

		// show/hide pop efx and reward
		effect.gameObject.SetActiveRecursively(newPartPending);
		reward.SetActiveRecursively(newPartPending);

		int numParts = Persistence.GetNumFeatherSuitParts();

		// Index 3 is read as the last of the four thresholds, which makes it the feather count for
		// the full suit.
		int maxFeathers = Persistence.SUIT_PART_THRESHOLDS[3];
		int numFeathers = Persistence.GetTotalUnlockedFeathers();

		// show feathers to go
		for (int i = 0; i < 4; i++) {
			int remaining = Persistence.SUIT_PART_THRESHOLDS[i] - numFeathers;
			if (remaining > 0) {
				feathersToGoText.text = remaining.ToString();
				break;
			}
		}
		
		currentFeathersText.text = numFeathers.ToString();
		allFeathersText.text = "/ " + maxFeathers.ToString();

		if (newPartPending) {
			Persistence.SetFeatherSuitPartPending(false);

			int amount = 0;
	
			// The switch below replaces this title for part counts 1 to 4.
			title.text = "" + Persistence.SUIT_PART_THRESHOLDS[numParts - 1] + " Feathers collected !";

			switch (numParts) {
				case 1:
					title.text = "Good Job !\nYou got a piece !";
					amount = 10;
					break;
				case 2:
					title.text = "Great !\nYou got another piece !";
					amount = 25;
					break;
				case 3:
					title.text = "Superb !\nYou got another piece !";
					amount = 50;
					break;
				case 4:
					title.text = "Amazing !\nYou have completed your suit!";
					amount = 100;
					break;
			}

			rewardAmountText.text = amount.ToString();
			Persistence.SetMoney(Persistence.GetMoney() + amount);
		} else {
			int remaining = maxFeathers - numFeathers;
			if (remaining > 0) {
				title.text = "Get your purple\nFeathers back !";
			} else {
				title.text = "You have all feathers\nThe Feather suit is complete";
			} 
		}

		// Only parts whose index is below numParts are shown. The effect ends 1 unit along z from
		// the last shown part, so with 3 parts it sits at parts[2].
		for (int i = 0; i < parts.Count; ++i) {
			parts[i].SetActiveRecursively(i < numParts);
			if (parts[i].active) {
				effect.transform.position = parts[i].transform.position + new Vector3(0f, 0f, 1f);
			}
		}

		// The next-piece info is hidden once all four parts are owned.
		nextPieceInfoRoot.SetActiveRecursively(numParts < 4);
	}
}
