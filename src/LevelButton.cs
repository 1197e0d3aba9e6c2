/*
 * Sets up one level tile from saved data and opens the level when tapped. Configure stores the
 * tier and level and shows either a 1-based number or a padlock. It also shows a feather if unique
 * feathers are left, the best score once the level has been played, and one of three star images
 * for the medal count. Tapped checks the lock again before asking the director to load the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelButton : MonoBehaviour {
	public GameObject feather;
	public TextMesh scoreText;
	public GameObject padLock;
	public TextMesh numberText;
	public List<Transform> stars;
	public Transform frame;


	private int levelIndex;
    private int tierIndex;
	private bool isLocked;

	public void Configure(int tier, int level) {
		// Random.Range with int arguments excludes 4, so the frame turns by 0, 90, 180 or 270
		// degrees.
		frame.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0,4) * 90);

        tierIndex = tier;
		levelIndex = level;
		numberText.text = (level + 1).ToString();

		isLocked = Persistence.IsLevelLocked(tier, levelIndex);
		padLock.SetActiveRecursively(isLocked);
		numberText.gameObject.SetActiveRecursively(!isLocked);
		feather.SetActiveRecursively(Persistence.AnyUniqueFeathersLeftInLevel(tier, level));

		Persistence.ScoreStatus stats = Persistence.GetScoreStatus(tier, levelIndex);

		bool playedLevel = (stats.bestScore > 0);
		if(playedLevel) {
			numberText.renderer.material.color = Color.gray;
		}
		scoreText.gameObject.SetActiveRecursively(playedLevel);
		scoreText.text = stats.bestScore.ToString();
		// Only the star matching the exact medal count is shown, so 0 medals shows none.
		stars[0].gameObject.SetActiveRecursively(!isLocked && stats.medals == 1);
		stars[1].gameObject.SetActiveRecursively(!isLocked && stats.medals == 2);
		stars[2].gameObject.SetActiveRecursively(!isLocked && stats.medals == 3);
	}

	void Tapped() {
		// The lock is read again from saved data rather than taken from the isLocked value set in
		// Configure.
		if(Persistence.IsLevelLocked(tierIndex, levelIndex)) {
			return;
		}
		DirectorScript.Instance.GotoLevel(tierIndex, levelIndex);
	}
}
