/*
 * Fills the level select screen for the director's current tier with one button per level. The
 * buttons are laid out in a grid centred on the origin and given staggered spring delays. Awake
 * hides the prefab so that only the activated clones show.
 */
using UnityEngine;

public class LevelSelectController : MonoBehaviour {

	private int tierIndex;

	public LevelButton levelButtonPrefab;
	public Vector2 buttonGridSize;
	public int rows;
	public int columns;
	public float springInterval;

	// Use this for initialization
	void Awake () {
		levelButtonPrefab.gameObject.SetActiveRecursively(false);
	}

	void Start() {
		tierIndex = DirectorScript.Instance.CurrentSelectedTier;

		DataScript.TierInfo tierInfo = DataScript.GetTierInfo(tierIndex);
		for(int i = 0; i < tierInfo.levels.Count; i++) {
			LevelButton instance = (LevelButton)Object.Instantiate(levelButtonPrefab);
			instance.gameObject.SetActiveRecursively(true);

			// Centres the grid on the origin, e.g. 4 columns give an offset of -1.5.
			Vector2 buttonOffset = new Vector2((columns-1) * -0.5f, (rows-1) * -0.5f);
			// Buttons fill row by row. With 4 columns, level 5 lands in column 1 of row 1, at x =
			// (1 - 1.5) * buttonGridSize.x.
			float x = (i % columns + buttonOffset.x) * buttonGridSize.x;
			float y = (i / columns + buttonOffset.y) * buttonGridSize.y;
			instance.transform.localPosition = new Vector3(x, y);
			instance.Configure(tierIndex, i);

			SpringOnStart spring = instance.GetComponent<SpringOnStart>();
			// The prefab must carry a SpringOnStart; level i springs after i * springInterval.
			spring.startDelay = springInterval * i;
		}
	}
}
