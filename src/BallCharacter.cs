/*
 * Animates the bird inside the ball. It opens or closes by playing one animation forward or
 * backward, and while open it turns its head on springs toward points near a camera, picked at
 * random intervals. Blinking runs in every state. SetState is where the state changes, and Update
 * calls it whenever wantedState differs, so setting wantedState from outside also works. A skin
 * applies one material to both the egg and the hat.
 */
using UnityEngine;

public class BallCharacter : MonoBehaviour {
	public enum State {
		Open,
		Closed
	}
	
	public enum Behavior {
		Closed,
		None,
		TurnToInterest,
		Tweet
	}
	
	public GameObject modelPrefab;
	public State wantedState;
	public VectorSpring lookatSpring;
	public Spring headLean;
	public float minBlinkInterval = 0.25f;
	public float maxBlinkInterval = 2.0f;
	public float minLookatInterval = 2.0f;
	public float maxLookatInterval = 4.0f;
	public float maxHeadLean = 30.0f;
	public bool usePrefab = true;
	public bool useUICamera = false;
	public bool alternateLookMode = false;
	
	private Transform egg;
	private float timeLeftToNextLookTarget;
	private State state;
	private Behavior behavior;
	private GameObject model;
	private Transform head;
	private Transform eyes;
	private float timeToBlink;
	private float blinkHold;

	private const string ANIM_OPEN = "Take 001";
	private const string PART_HEAD = "Head";
	private const string PART_EYES = "Eyes";
	private const string PART_BEAK = "Beak";
	private const string PART_EGG = "Original007";
	private const string PART_HAT = "Object018";
	
	public void CloseImmediately() {
		Close ();
		// Close starts reverse playback from the end. Setting time to 0 jumps straight to the
		// first frame, the pose that Open plays forward from.
		model.animation[ANIM_OPEN].time = 0;
	}
	
	public void Close() {
		SetState(State.Closed);
	}

	public void Open() {
		SetState(State.Open);
	}

	// Use this for initialization
	private void Awake () {
		if (usePrefab) {
			model = (GameObject) Instantiate(modelPrefab);
			model.transform.parent = transform;
			model.transform.localPosition = Vector3.zero;
		}
		else {
			model = modelPrefab;
		}
		// Parts are found by name: the head and egg are direct children of the model, and the eyes
		// are a child of the head.
		head = model.transform.FindChild(PART_HEAD);
		eyes = head.transform.FindChild(PART_EYES);
		egg = model.transform.FindChild(PART_EGG);
		state = State.Open;
	}
	
		// Use this for initialization
	private void Start () {
	}

	public void SetSkin(ShopItemDatabase.ShopItem item) {
		egg.renderer.material = item.skin;
		Transform hat = FindRecursively(model.transform, PART_HAT);
		hat.renderer.material = item.skin;
	}

	public void SetSkin(string skin) {
		ShopItemDatabase.ShopItem item = DirectorScript.Instance.ShopItemDatabase.FindSkinByID(skin);
		SetSkin(item);
	}

	// Find a child recursively, since we won't know how deep it will be nested.
	private Transform FindRecursively(Transform root, string name) {
		foreach (Transform child in root) {
			if (child.gameObject.name == name) {
				return child;
			}
			Transform ret = FindRecursively(child, name);
			if (ret != null) {
				return ret;
			}
		}
		return null;
	}

	// Update is called once per frame
	private void Update () {
		if (wantedState != state) {
			SetState(wantedState);
		}
		
		if (state == State.Open) {
			UpdateBehavior();
		}
		UpdateBlinking();
		Debug.DrawLine(transform.position, lookatSpring.Target);
	}

	private void UpdateBehavior() {
		if (timeLeftToNextLookTarget < 0.0f) {
			timeLeftToNextLookTarget = Random.Range(minLookatInterval, maxLookatInterval);
			FindLookAt();
		}
		else {
			timeLeftToNextLookTarget -= Time.deltaTime;
		}
		lookatSpring.Update(Time.deltaTime);
		headLean.Update(Time.deltaTime);
		AlignHead(lookatSpring.Value);
	}

	// Calculate the rotations for the head.
	private void AlignHead(Vector3 lookat) {
		Vector3 dir = lookat - head.position;
		Quaternion a = Quaternion.LookRotation(dir, Vector3.up);
		// The correction aims the head's local -Y axis at the target, the same axis SetState uses
		// to seed the spring. The lean then spins the head around that axis.
		Quaternion correction = Quaternion.Euler(-90.0f, 0.0f, 0.0f);
		Quaternion lean = Quaternion.Euler(0.0f, headLean.Value, 0.0f);
		a = a * correction * lean;
		head.transform.rotation = a;
	}
	
	private void OpenOrClose() {
		if (state == State.Open) {
			Close();
		}
		else {
			Open();
		}
	}

	public void FindLookAt() {
		Vector3 pos = Vector3.zero;
		Camera cam = useUICamera ? GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>() : Camera.main;
		Vector3 toCamera = cam.transform.position - head.position;
		Vector3 randomDir = Random.onUnitSphere;
		// The random offset has no world z part. Default mode aims 2 units toward the camera plus
		// up to 1 unit of offset. Alternate mode aims halfway to the camera plus up to 10 units.
		randomDir.z = 0.0f;
		if (alternateLookMode) {
			pos = head.position + toCamera * 0.5f + randomDir * 10;
		}
		else {
			pos = head.position + toCamera.normalized * 2.0f + randomDir;
		}
	
		headLean.Target = 0.0f;
		lookatSpring.Target = pos;
	}

	private void UpdateBlinking() {
		if (blinkHold > 0) {
			blinkHold -= Time.deltaTime;
			if (blinkHold <= 0) {
				eyes.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			}
			return;
		}
		if (timeToBlink < 0.0f) {
			timeToBlink = Random.Range(minBlinkInterval, maxBlinkInterval);
			// A blink flips the eyes 180 degrees for 0.1 s and then restores them. The next blink
			// waits a random interval.
			eyes.localRotation = Quaternion.Euler(180.0f, 0, 0.0f);
			blinkHold = 0.1f;
		}
		else {
			timeToBlink -= Time.deltaTime;
		}
	}

	private void SetState(State newState) {
		if (newState == state) {
			return;
		}
		
		switch (newState) {
		case State.Closed:
			// Closing plays the opening animation backward, at double speed, from its last frame.
			model.animation[ANIM_OPEN].time = model.animation[ANIM_OPEN].length;
			model.animation[ANIM_OPEN].speed = -2.0f;
			model.animation.Play(ANIM_OPEN);
			break;
		case State.Open:
			transform.localRotation = Quaternion.identity;
			model.animation[ANIM_OPEN].time = 0;
			model.animation[ANIM_OPEN].speed = 1.0f;
			model.animation.Play(ANIM_OPEN);
			// The first new look target comes after one second. The spring restarts 10 units along
			// the head's current facing, so the head does not snap.
			timeLeftToNextLookTarget = 1.0f;
			Vector3 forward = head.position + head.rotation * new Vector3(0.0f, -10.0f, 0.0f);
			lookatSpring.Reset(forward, forward);
			
			break;
		}
		state = newState;
		wantedState = newState;
	}
}
