/*
 * Drives the player's ball through shooting, rolling, stopping, shrinking, teleporting and replay.
 * Shoot applies an impulse and enters Rolling. Update then spins the visible character with the
 * ball's motion and tracks distance. After a short delay, it puts the ball to sleep once the body
 * sleeps or the ball has crawled for over a second, which returns it to Idle and notifies
 * GameScript. While a shrink or grow is running, Update does nothing else. Shop upgrade levels
 * read in Awake set the shot power and the feather magnet size.
 */
using UnityEngine;
using System.IO;

public class BallBehavior : Replayable {
	public enum BallState {
		Idle,
		Rolling,
		Rewinding
	};

	private const float SHRINK_TIME = 0.75f;

	public static float MAX_SHOT_POWER = 1.5f;
	
	public BallCharacter character;
	public float rotateFactor = 0.05f;
	public float timeBeforeSleepTest = 0.25f;
	public AudioClip openingSound;
	public AudioClip soundShoot;
	public AudioClip soundWall;
	public AudioClip soundFloor;
	public float sleepVelocity;
	public ParticleEmitter featherEffect;
	public Transform dropShadow;
	public float dropShadowOffset = 0.05f;
	public ParticleEmitter rewindEffectPrefab;
	public float wallSoundMinVolume = 0.5f;
	public float wallSoundMaxVolume = 1.0f;
	public float wallSoundMinPitch = 0.7f;
	public float wallSoundMaxPitch = 1.0f;
	public float wallSoundHitFactor = 10.0f;
	public VectorSpring shrinkSpring;
	public Transform featherMagnet;

	private float distanceTraveled;
	private bool logicEnabled;
	private GameObject attachedTo;
	private ContactPoint? lastGroundContactPoint;
	private float sleepTestTimer;
	private float additionalBallDamping;
	private float timeStandingStill;
	private bool isShrunked;
	private BallState state;
	private float shrinkTimeLeft;
	private float growTimeLeft;
	private float updateDelay;
	private int powerShotLevel, holeMagnetLevel, featherMagnetLevel;

	void Awake() {
		powerShotLevel = Persistence.GetShopItemLevel("powershot", AppConfig.NUM_ITEM_LEVELS);
		holeMagnetLevel = Persistence.GetShopItemLevel("holemagnet", AppConfig.NUM_ITEM_LEVELS);
		featherMagnetLevel = Persistence.GetShopItemLevel("feathermagnet", AppConfig.NUM_ITEM_LEVELS);
	}

	// Use this for initialization
	private void Start () {
		logicEnabled = true;
		rigidbody.sleepVelocity = 0.2f;
		string skin = Persistence.EquippedSkin();
		if (!string.IsNullOrEmpty(skin))
			character.SetSkin(skin);
		// The magnet scale grows with the square of the level: level 2 gives a = 4 and a scale of
		// 1 + 4/5 = 1.8. At level 0 the magnet object is destroyed instead.
		if (featherMagnetLevel > 0) {
			float a = featherMagnetLevel * featherMagnetLevel;
			featherMagnet.localScale = new Vector3(1.0f, 1.0f, 1.0f) * (1.0f + a / 5.0f);
		}
		else {
			DestroyObject(featherMagnet.gameObject);
		}
	}

	public void GoToState(BallState newState) {
		switch (newState) {
		case BallState.Idle:
			Vector3 camDir = Camera.main.transform.position - transform.position;
			camDir.Normalize();
			camDir.y = 0;
			transform.rotation = Quaternion.LookRotation(camDir);
			
			character.Open ();
			audio.volume = 1.0f;
			audio.pitch = 1.0f;
			if (GameScript.Instance.State != GameScript.GameState.IntroFlyby)
				audio.PlayOneShot(openingSound);
			break;
		case BallState.Rolling:
			character.Close();
			// Sleep tests wait for this delay so a ball just shot is not taken as stopped, and the
			// still time of the last roll is forgotten.
			sleepTestTimer = timeBeforeSleepTest;
			timeStandingStill = 0.0f;
			break;
		case BallState.Rewinding:
			character.Close ();
			break;
		}
		state = newState;
	}
	
	public void Attach(GameObject obj) {
		attachedTo = obj;
	}
	
	public void Detach() {
		if (attachedTo == null)
			return;
		attachedTo.BroadcastMessage("OnDetach");
		attachedTo = null;
	}
	
	public void ActivateShrink() {
		GameScript.Instance.CameraLogic.shrinkMode = true;
		shrinkTimeLeft = SHRINK_TIME;
		// The spring starts at the current scale, so the shrink begins without a jump. updateDelay
		// holds all Update logic for half a second before the shrink starts.
		shrinkSpring.Reset(transform.localScale, transform.localScale);
		updateDelay = 0.5f;
		isShrunked = true;
	}
	
	public void DeactivateShrink() {
		growTimeLeft = SHRINK_TIME;
		isShrunked = false;
	}

	public void BeginTeleport(GameObject teleportExit) {
		// The exit stays set until EndTeleport, and BallAttractor ignores the ball while it is
		// set. Entering Rolling also restarts the sleep-test delay.
		CurrentTeleportExit = teleportExit;
		gameObject.SetActiveRecursively(false);
		GoToState(BallState.Rolling);
	}
	public void ExitTeleport() {
		gameObject.SetActiveRecursively(true);
		GoToState(BallState.Rolling);
	}
	public void EndTeleport() {
		CurrentTeleportExit = null;
	}

	// Update is called once per frame
	private void Update () {
		if (!logicEnabled)
			return;
		
		if (updateDelay > 0.0f) {
			updateDelay -= Time.deltaTime;
			return;
		}
		
		if (shrinkTimeLeft > 0.0f) {
			float factor = shrinkTimeLeft / SHRINK_TIME;
			// The target moves in quarter steps that the spring smooths. With 0.6 s left, 0.6/0.75
			// = 0.8, and 3.2 rounds to 3, giving 0.75, so the target scale is 0.875. Growing
			// mirrors this with 1 - factor, and camera shrink mode ends only when growth finishes.
			factor = Mathf.Round(factor * 4) / 4.0f;
			shrinkSpring.Target = Vector3.Lerp(new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1.0f, 1.0f, 1.0f), factor);
			shrinkSpring.Update(Time.deltaTime);
			transform.localScale = shrinkSpring.Value;
			shrinkTimeLeft -= Time.deltaTime;
			return;
		}
		
		if (growTimeLeft > 0.0f) {
			float factor = growTimeLeft / SHRINK_TIME;
			factor = Mathf.Round(factor * 4) / 4.0f;
			shrinkSpring.Target = Vector3.Lerp(new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1.0f, 1.0f, 1.0f), 1.0f - factor);
			shrinkSpring.Update(Time.deltaTime);
			transform.localScale = shrinkSpring.Value;
			growTimeLeft -= Time.deltaTime;
			if (growTimeLeft <= 0.0f) {
				GameScript.Instance.CameraLogic.shrinkMode = false;
			}
			return;
		}

		sleepVelocity = rigidbody.sleepVelocity;
		if (state == BallState.Rolling && sleepTestTimer > 0.0f)
			sleepTestTimer -= Time.deltaTime;
		
		if (state == BallState.Rolling) {
			// Rotate the ball
			Vector3 normal = new Vector3(0, 1, 0);
			if (lastGroundContactPoint.HasValue)
				normal = lastGroundContactPoint.Value.normal;

			// The axis is perpendicular to both the ground normal and the motion, so the character
			// visibly rolls. The angle per frame scales with speed and rotateFactor.
			Vector3 rotationAxis = Vector3.Cross(normal, rigidbody.velocity);
			character.transform.RotateAround(rotationAxis, rigidbody.velocity.magnitude * rotateFactor * Time.deltaTime);
			
			distanceTraveled += rigidbody.velocity.magnitude * Time.deltaTime;

			// hack to make ball stop
			if (rigidbody.velocity.magnitude < 1) {
				timeStandingStill += Time.deltaTime;
			}
			else {
				timeStandingStill = 0.0f;
			}
			// Stopping is checked only after the delay set on entering Rolling. After that, a
			// sleeping body, or more than 1 s spent below speed 1, forces sleep.
			if (sleepTestTimer <= 0.0f) {
				if (rigidbody.IsSleeping() || timeStandingStill > 1.0f) {
					rigidbody.Sleep();
					OnBallSleep();
				}
			}
		}
		UpdateDropShadowOneRay();
	}

	void UpdateDropShadowOneRay() {
		if (dropShadow == null)
			return;
		RaycastHit rc;
		// raycast against layer 10 only
		if (Physics.Raycast(transform.position, new Vector3(0,-1,0), out rc, 5, 1 << 10)) {
			Vector3 offset = rc.normal * dropShadowOffset;
			dropShadow.position = rc.point + offset;
			dropShadow.rotation = Quaternion.LookRotation(rc.normal);
			dropShadow.gameObject.SetActiveRecursively(true);
		}
		else {
			dropShadow.gameObject.SetActiveRecursively(false);
		}
	}

	private void FixedUpdate() {
		if (state == BallState.Rolling && additionalBallDamping > 0.0f) {
			// Applied on each physics step while rolling: a factor of 0.02 removes 2% of the
			// velocity per step. OnBallSleep sets the factor back to zero.
			rigidbody.velocity *= 1.0f - additionalBallDamping;
		}
	}

	void SetBallDampingFactor(float factor) {
		additionalBallDamping = factor;
	}

	public void PickupKey(Key key) {
		if (CurrentKey != null)
			return;
		CurrentKey = key;
		GameObject gameobj = CurrentKey.gameObject;
		gameobj.transform.position = transform.position;
		gameobj.transform.parent = transform;
		gameobj.transform.position += new Vector3(0.0f, 2.0f, 0.0f);
	}

	void OnBallSleep() {
		SetBallDampingFactor(0.0f);
		// Idle is set directly rather than through GoToState, so the ball does not turn to the
		// camera or play the opening sound here.
		state = BallState.Idle;
		character.Open();
		GameScript.Instance.BallStoppedRolling(this);
	}
	
	public void Shoot(Vector3 shootDirection, float normalizedPower) {
		float power = Mathf.Clamp01(normalizedPower);
		// Normalized power 0.5 becomes about 0.354. With powerShotLevel 2 the cap is 1.5 + 0.4 =
		// 1.9, giving an impulse of about 0.67 along the normalized direction.
		power = Mathf.Pow(power, 1.5f);
		float maxPower = MAX_SHOT_POWER + powerShotLevel * 0.2f;
		rigidbody.AddForce(shootDirection.normalized * power * maxPower, ForceMode.Impulse);
		GameScript.Instance.OnShoot(gameObject);
		audio.PlayOneShot(soundShoot);
		GoToState(BallState.Rolling);
	}

	public bool IsReadyForShot { get { return state == BallState.Idle; } }

	public BallState State { get { return state; }}

	private void OnCollisionEnter(Collision collision) {
		if (GameScript.Instance.IsWall(collision.gameObject)) {
			GameScript.Instance.OnBallCollision(collision);
			// With the default hit factor of 10, factor is speed × 0.1. A speed of 5 gives volume
			// 0.75 and pitch 0.85, and because Lerp clamps, speeds of 10 and above give the
			// maxima.
			float factor = rigidbody.velocity.magnitude * (wallSoundHitFactor * 0.01f);
			audio.volume = Mathf.Lerp(wallSoundMinVolume, wallSoundMaxVolume, factor);
			audio.pitch = Mathf.Lerp(wallSoundMinPitch, wallSoundMaxPitch, factor);
			audio.PlayOneShot(soundWall);
			if (featherEffect != null) {
				featherEffect.Emit (7);
			}
		}
		if (GameScript.Instance.IsGround(collision.gameObject)) {
			lastGroundContactPoint = collision.contacts[0];
			// Only the velocity component along the contact normal counts, so rolling along the
			// floor stays quiet while a bounce is heard.
			float dot = Vector3.Dot(rigidbody.velocity, collision.contacts[0].normal);
			dot = Mathf.Abs(dot) * (wallSoundHitFactor * 0.02f);
			audio.volume = Mathf.Lerp(0.0f, 0.6f, dot);
			audio.pitch = Mathf.Lerp(0.4f, 1.0f, dot);
			audio.PlayOneShot(soundFloor);
		}
	}
	
	public float DistanceTraveled { get { return distanceTraveled; } }
	public bool LogicEnabled { get { return logicEnabled; } set {
			logicEnabled = value;
			if (value) {
				// Disabling, as StartPlayback does, moves the ball to layer 15, sleeps it and
				// makes it kinematic. Enabling restores the ball layer, wakes the body and returns
				// control to physics.
				gameObject.layer = DirectorScript.BALL_LAYER;
				rigidbody.WakeUp();
			}
			else {
				gameObject.layer = 15;
				rigidbody.Sleep();
			}
			rigidbody.isKinematic = !value;
	}}

	public override void StoreState(MemoryStream data) {
		base.StoreState (data);
		// The character rotation is written after the base data, and ApplyState reads it back in
		// the same order.
		WriteQuaternion(character.transform.rotation, data);
	}

	public override void ApplyState(MemoryStream stream) {
		base.ApplyState (stream);
		character.transform.rotation = ReadQuaternion(stream);
	}

	public override void StartPlayback() {
		LogicEnabled = false;
	}

	public override void StopPlayback() {
		LogicEnabled = true;
	}

	private void OnCollisionStay(Collision collision) {
		if (collision.contacts.Length > 0 && GameScript.Instance.IsGround(collision.gameObject)) {
			lastGroundContactPoint = collision.contacts[0];			
		}
	}

	public bool IsShrunked { get { return isShrunked; } }

	public Key CurrentKey { get; set; }
	public GameObject CurrentTeleportExit { get; private set; }

	public int PowerShotLevel { get { return powerShotLevel; } }
	public int HoleMagnetLevel { get { return holeMagnetLevel; } }
}
