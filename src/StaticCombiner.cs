using UnityEngine;

public class StaticCombiner : MonoBehaviour {
	// Use this for initialization
	void Awake () {
        // Runs in Awake so children are batched before the first frame. Batched children must stay
        // still afterwards.
        StaticBatchingUtility.Combine(gameObject);
	}
}
