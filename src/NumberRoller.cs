/*
 * Animates the number shown on a TextMesh toward target. It either moves at a fixed speed per
 * real-time second or closes a fraction of the gap each frame, with a throttled tick sound while
 * counting.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class NumberRoller : MonoBehaviour {
	
	public int target;
	
	public float speed = 5;
	
	public bool linear = true;
	
	float current;
	
	TextMesh textMesh;
		
	public int Current {
		get {
			return Mathf.RoundToInt(current);
		}
	}

	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh>();
		textMesh.text = 0.ToString();
	}
	
	float soundTimer;
	
	void PlaySound() {
		if(soundTimer > 0f) {
			return;
		}
		audio.Play();
		// Limits ticks to one per 0.05 seconds of scaled time, however fast the number changes.
		soundTimer = 0.05f;
	
	}
	
	// Update is called once per frame
	void Update () {
		soundTimer -= Time.deltaTime;
		// The roll stops once the rounded value matches. For example, current 9.6 with target 10
		// already counts as done.
		if(Mathf.RoundToInt(current) != target) {
			if(linear) {
				float sign = target-current;
				float amt = DirectorScript.Instance.DeltaRealTime * speed;
				if(sign > 0f) {
					current = Mathf.Min(target, current+amt);
					PlaySound();
				} else {
					current = Mathf.Max(target, current-amt);
					PlaySound();
				}
				textMesh.text = Mathf.RoundToInt(current).ToString();
			} else {
				float diff = (target-current);
				// The step shrinks as the gap closes: gap 100, speed 5 and delta 0.02 move 10
				// units. No sound plays in this mode.
				current += (diff)*DirectorScript.Instance.DeltaRealTime*speed;
				textMesh.text = Mathf.RoundToInt(current).ToString();
			}
		}
	}
}
