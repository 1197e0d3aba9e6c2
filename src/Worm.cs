using UnityEngine;

public class Worm : MonoBehaviour
{

	public Transform wormRoot;	// top-most transform for the worm, translates model in space
	public VectorSpring pushSpring;	// scale of worm when squashed
	
	// State
	private float timeToNextLook;	// how long until turning elsewhere
	private Quaternion targetRotation;	// direction to rotate to

	// start with normal scale
	private void Start()
	{
		// The spring starts and rests at unit scale.
		pushSpring.Reset(new Vector3(1,1,1), new Vector3(1,1,1));
	}
	
	private void FixedUpdate()
	{
		// smooth scale spring
		pushSpring.Update(Time.deltaTime);
	}
	
	private void Update()
	{
		wormRoot.localScale = pushSpring.Value;
		
		// update look angle
		if(timeToNextLook <= 0)
		{
			Vector3 dir = Random.insideUnitSphere;
			// Moves the random y into z and flattens it, so the worm only turns around the
			// vertical axis.
			dir.z = dir.y;
			dir.y = 0;
			targetRotation = Quaternion.LookRotation(dir);
			// Picks the next look in 0.5 to 2.5 seconds.
			timeToNextLook = 0.5f + Random.value * 2f;
		}
		timeToNextLook -= Time.deltaTime;
		
		// smooth rotate into look dir
		wormRoot.rotation = Quaternion.RotateTowards(wormRoot.rotation, targetRotation, 600f * Time.deltaTime);
	}

	private void OnBump(Vector3 dir)
	{
		// change look dir
		wormRoot.rotation = Quaternion.LookRotation(dir);

		// squash for a bit
		pushSpring.Reset(new Vector3(1.5f, 1.5f, 3), new Vector3(1,1,1));
		// Holds the bump direction for 2 seconds before looking around again.
		timeToNextLook = 2;
		targetRotation = Quaternion.LookRotation(dir);
	}
}
