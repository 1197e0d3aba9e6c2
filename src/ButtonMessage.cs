/*
 * Turns a mouse tap on this object into a SendMessage call and plays a short scale bounce. Each
 * instance checks in Update whether a press and release close together hit it, by physics raycast
 * or GUI hit test, and adds itself to a static list shared by all instances. The first Update of a
 * frame clears that list, and the first LateUpdate picks one winner, so a single tap fires at most
 * one button. Fire plays the optional sound, restarts the bounce and sends the message to the
 * override receiver or to one of two singletons.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonMessage : MonoBehaviour {
	private const float ANIMTIME = 0.15f;

	public enum OperationType {
		Hit3D,
		HitGUITexture,
		HitGUIText
	}

	public enum ReceiverType {
		StaticDirector,
		StaticGameScript
	}

	/// <summary>
	/// Shared by all instances. The first ClearHits call in a frame sets it and empties the list,
	/// and the first ResolveHits call clears it, so each step runs once per frame whichever button
	/// gets there first.
	/// </summary>
	private static bool hitGatheringInProgress = false;
	private static List<ButtonMessage> buttonsHitThisFrame = new List<ButtonMessage>();

	private Vector3 mouseDownPos;
	/// <summary>
	/// The value is in pixels for a 480-pixel-wide screen. Start scales it to the real width, so 30
	/// becomes 60 on a 960-pixel-wide screen.
	/// </summary>
	private float tapDistanceThreshold = 30f;
	private float elapsedAnimTime;
	private Vector3 originalScale;
	/// <summary>
	/// Awake stores delay here, and OnDisable writes it back into delay.
	/// </summary>
	private float orgDelay;

	public float scaleWhenClicked = 1.35f;
	public string messageWhenTapped;
	public bool useUICamera = true;
	public bool fireOnActionEvent = false;
	public bool playSound = false;
	public OperationType operationType;
	public ReceiverType receiverType;
	public GameObject overrideReceiver;

	/// <summary>
	/// -1 sets every bit, so by default the raycast tests all layers.
	/// </summary>
	public LayerMask layers = -1;
	public float delay;

	private Camera cameraToUse = null;

	void Fire() {
		// Setting this to zero restarts the bounce, which Update plays while the value is below
		// ANIMTIME.
		elapsedAnimTime = 0f;
		if(playSound) {
			AudioSource source = GetComponent<AudioSource>();
			if(source != null) {
				source.Play();
			}
		}

		// The sound still plays when there is no message; an empty message only skips the send.
		if(string.IsNullOrEmpty(messageWhenTapped)) {
			return;
		}

		if(overrideReceiver != null) {
			overrideReceiver.SendMessage(messageWhenTapped);
		} else if (receiverType == ReceiverType.StaticDirector) {
			DirectorScript.Instance.SendMessage(messageWhenTapped);
		} else {
			GameScript.Instance.SendMessage(messageWhenTapped);
		}
	}

	void OnDisable() {
		delay = orgDelay;
	}
	
	void Update() {
		ClearHits();

		if(DirectorScript.Instance.IsLoadingScene) {
			return;
		}

		if(Input.GetMouseButtonDown(0)) {
			mouseDownPos = Input.mousePosition;
		} else if(Input.GetMouseButtonUp(0)) {
			// A release counts as a tap only if the pointer moved less than the threshold since
			// the press, so drags are ignored.
			if((Input.mousePosition - mouseDownPos).magnitude < tapDistanceThreshold) {

				switch (operationType) {
					case OperationType.Hit3D:
						Ray ray = cameraToUse.ScreenPointToRay(Input.mousePosition);
						RaycastHit info;
						if(Physics.Raycast(ray, out info, float.MaxValue, layers.value)) {
							// Only the nearest collider on the chosen layers counts, so this
							// button is not hit when another object lies in front of it.
							if(info.collider.gameObject == gameObject) {
								HitThisFrame(this);
							}
						}
						break;
					case OperationType.HitGUIText:
						if(guiText.HitTest(Input.mousePosition)) {
							HitThisFrame(this);
						}
						break;
					case OperationType.HitGUITexture:
						if(guiTexture.HitTest(Input.mousePosition)) {
							HitThisFrame(this);
						}
						break;
				}
			}
		}

		// The sine term adds up to 0.5 on top of the eased value, so value can pass 1. For
		// example, 0.8 becomes about 1.09, and the unclamped lerp then gives a scale just under
		// the original before it settles.
		if(elapsedAnimTime < ANIMTIME)
		{
			float value = MathUtils.Ease3(elapsedAnimTime / ANIMTIME);
			value += Mathf.Sin(value * Mathf.PI) * 0.5f;
			transform.localScale = originalScale * MathUtils.LerpNoClamp(scaleWhenClicked, 1f, value);
			elapsedAnimTime += Time.deltaTime;
		}
	}

	void OnEnable() {
		// Restores the stored scale and marks the bounce as finished, so a button disabled
		// mid-bounce comes back at full size.
		transform.localScale = originalScale;
		elapsedAnimTime = ANIMTIME;
	}

	void LateUpdate() {
		ResolveHits();
	}

	void OnAction(ActionType a) {
		if(fireOnActionEvent) {
			Fire();
		}
	}

	void Awake() {
		originalScale = gameObject.transform.localScale;
		orgDelay = delay;
	}
	
	// Use this for initialization
	void Start () {
		elapsedAnimTime = ANIMTIME;
		tapDistanceThreshold *= Screen.width / 480f;

		if(useUICamera) {
			// This needs an object tagged UICamera that has a Camera component.
			cameraToUse = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
		} else {
			cameraToUse = Camera.main;
		}
	}

	static void ClearHits() {
		if(!hitGatheringInProgress) {
			hitGatheringInProgress = true;
			buttonsHitThisFrame.Clear();
		}
	}

	static void HitThisFrame(ButtonMessage button) {
		buttonsHitThisFrame.Add(button);
	}

	static void ResolveHits() {
		if(hitGatheringInProgress) {
			hitGatheringInProgress = false;
			// find the first hit that uses UI camera or is a 2d GUI
			foreach(ButtonMessage button in buttonsHitThisFrame) {
				// The first listed hit that uses the UI camera or a GUITexture beats other 3D
				// hits. Otherwise the first entry fires, and list order follows the order in which
				// the buttons ran Update.
				if(button.useUICamera || button.operationType == OperationType.HitGUITexture) {
					button.Fire();
					return;
				}
			}

			// fire the first one
			if(buttonsHitThisFrame.Count > 0) {
				buttonsHitThisFrame[0].Fire();
			}
		}
	}
}
