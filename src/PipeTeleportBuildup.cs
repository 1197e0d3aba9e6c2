using UnityEngine;

/// <summary>
/// Method added as a component to a Prefbas/Events/TeleportEffect prefab
/// </summary>
public class PipeTeleportBuildup : MonoBehaviour
{
	private float timer = 0.0f;
	private Vector3 originalScale;
	public float amount = 0.2f;

	// Use this for initialization
	void Start ()
	{
		originalScale = transform.localScale;
	}

	void OnTeleportEnded (GameObject ball)
	{
		// Restarts a one-second buildup. The timer counts down to 0.
		timer = 1.0f;
	}

	// Update is called once per frame
	void Update ()
	{
		if(timer <= 0){ return;}
		// Growth scales with elapsed fraction (1 - timer). At timer 0.5 with amount 0.2, z grows
		// by up to 0.1 and x and y by up to 0.02.
		transform.localScale = originalScale + new Vector3(0.2f,0.2f ,1.0f ) * Random.value * (1.0f - timer) * amount;
		timer -= Time.deltaTime;
	}
}
