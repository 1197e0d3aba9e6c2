using UnityEngine;

/// <summary>
/// After OnAction, counts up to the coins earned this level, one coin every 0.05 real seconds, and
/// resets the coin each step.
/// </summary>
public class UICollectCoins : MonoBehaviour {
	public TextMesh textCount;
	public Transform coin;
	
	int collected;
	int current;
	float timeToNext;
	
	bool doUpdate = false;
	
	// Use this for initialization
	void Start () {
		collected = GameScript.Instance.MoneyEarned;
		// Starts at -1 so the first step shows 0; until then 0 is shown too.
		current = -1;
		
		UpdateUI();
		
		coin.gameObject.SetActiveRecursively(false);
	}
	
	void OnAction(ActionType a) {
		coin.gameObject.SetActiveRecursively(true);
		doUpdate = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!doUpdate) return;
		
		if(current >= collected) {
			return;
		}
		
		if(timeToNext > 0) {
			timeToNext -= DirectorScript.Instance.DeltaRealTime;
			return;
		}
		
		current++;
		
		UpdateUI();
	
		timeToNext = 0.05f;
	}
	
	void UpdateUI() {
		textCount.text = Mathf.Max(0, current).ToString();
		coin.SendMessage("Reset");
	}
}
