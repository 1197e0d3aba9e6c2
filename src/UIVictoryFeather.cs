/*
 * Shows a feather count against a total, with a bonus label from
 * SinglePlayerLogic.CalcFeatherBonus. A VectorSpring drives its scale each frame.
 */
using UnityEngine;

public class UIVictoryFeather : MonoBehaviour {
	int count;
	int totalFeathers;
	public VectorSpring spring;
	public TextMesh countText;
	public GameObject feather;
	public GameObject bonusRoot;
	public TextMesh bonusText;
	public TextMesh totalText;
	
	// Use this for initialization
	void Start () {
		feather.SetActiveRecursively(false);
		// Both spring arguments are the current scale, so Update starts out keeping the size.
		spring.Reset(transform.localScale, transform.localScale);
		countText.text = "0";
		bonusRoot.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
		spring.Update(Time.deltaTime);
		
		transform.localScale = spring.Value;
	}
		
	public int Count {
		get { return count; }
		set {
			count = value;
			countText.text = count.ToString();
			int bonus = SinglePlayerLogic.CalcFeatherBonus(count,totalFeathers);
			// Both setters recompute the bonus from count and total, so either may be set first.
			// The bonus label stays hidden while this object is inactive or the bonus is zero or
			// less.
			bonusRoot.gameObject.SetActiveRecursively(gameObject.active && bonus > 0);
			bonusText.text = bonus.ToString();
		}
	}
	
	public int Total {
		get { return totalFeathers;	}
		set {
			totalFeathers = value;
			totalText.text = "/ " + value.ToString();
			int bonus = SinglePlayerLogic.CalcFeatherBonus(count,totalFeathers);
			bonusRoot.gameObject.SetActiveRecursively(gameObject.active && bonus > 0);
			bonusText.text = bonus.ToString();
		}
	}
	
}
