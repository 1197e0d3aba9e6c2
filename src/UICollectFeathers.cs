using UnityEngine;
using System.Collections.Generic;

public class UICollectFeathers : MonoBehaviour {
	public List<UIVictoryFeather> feathers;
	public TextMesh numShotsText;
	
	// Use this for initialization
	void Start () {
		numShotsText.text = string.Empty;
	}
	
	/// <summary>
	/// Shots appear only once OnAction arrives. Exactly one shot reads "1 Shot"; any other count
	/// gets "Shots".
	/// </summary>
	void OnAction(ActionType a) {
		int shots = GameScript.Instance.ShotsUsed;		
		numShotsText.text = shots.ToString() + " Shot" + (shots == 1 ? string.Empty:"s");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void UpdateUI() {
		
	}
	
}
