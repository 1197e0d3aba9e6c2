/*
 * Pulls a rolling ball toward the center of this trigger zone. While a ball that is rolling and
 * not mid-teleport stays inside, OnTriggerStay records its speed, its heading and the direction to
 * the center. FixedUpdate then turns the ball's velocity toward the center without changing its
 * speed, and the pull is stronger nearer the center. A particle beam sits on the ball and is aimed
 * at the center while the pull acts. SetTractorBeamLevel creates that beam and sizes the zone, and
 * the trigger handlers use the beam it creates.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class BallAttractor : MonoBehaviour {
	public ParticleEmitter tractorBeamEffectPrefab;
	
	public float force = 1.0f;
	public float maxEffectSpeed = 20.0f;
	public List<int> tractorBeamLevelSizes = new List<int>();

	private Rigidbody bodyToSteer;
	private Vector3 orgDir;
	private float orgVelMagnitude;
	private Vector3 wantedDir;
	private float pullFactor;
	private ParticleEmitter effect;

	void InstantiateEffect() {
		if (effect != null)
			return;
		effect = (ParticleEmitter) Instantiate(tractorBeamEffectPrefab);
		effect.transform.parent = transform;
		effect.gameObject.SetActiveRecursively(false);
	}

	void OnTriggerExit(Collider other) {
		bodyToSteer = null;
		effect.gameObject.SetActiveRecursively(false);
	}

	void FixedUpdate() {
		if (bodyToSteer != null && gameObject.active) {
			BallBehavior ball = bodyToSteer.GetComponent<BallBehavior>();
			if (ball == null || ball.CurrentTeleportExit == null) {
				// Vector3.Lerp clamps pullFactor to 0..1. Blending two unit vectors and
				// renormalizing turns the heading, and the multiply keeps the original speed.
				bodyToSteer.velocity = Vector3.Lerp(orgDir, wantedDir, pullFactor).normalized * orgVelMagnitude;
			}
			else {
				bodyToSteer = null;
				effect.gameObject.SetActiveRecursively(false);
			}
		}
	}

	void OnTriggerStay(Collider other) {
		if (!gameObject.active)
			return;
		float size = transform.localScale.x * 0.5f;
		bodyToSteer = null;
		if (GameScript.Instance.IsBall(other.gameObject)) {
			BallBehavior ball = other.GetComponent<BallBehavior>();
			if (ball.State == BallBehavior.BallState.Rolling && ball.CurrentTeleportExit == null) {
				Vector3 attractorLine = transform.position - other.transform.position;
				float distance = attractorLine.magnitude;
				wantedDir = attractorLine.normalized;
				// Example: a scale of 10 gives size 5. A ball 2 units away gets factor 0.6 and,
				// with force 1, is turned 60% of the way toward the center. Its emission is
				// max(12, 5) = 12.
				float factor = 1.0f - distance / size;
				orgVelMagnitude = other.rigidbody.velocity.magnitude;
				orgDir = other.rigidbody.velocity.normalized;
				pullFactor = force * factor;
				bodyToSteer = other.rigidbody;
				effect.transform.position = other.transform.position;
				effect.transform.rotation = Quaternion.LookRotation(attractorLine);
				effect.gameObject.SetActiveRecursively(true);
				effect.maxEmission = Mathf.Max(factor * maxEffectSpeed, 5.0f);
				effect.minEmission = effect.maxEmission;
			}
			else {
				effect.gameObject.SetActiveRecursively(false);
			}
		}
	}


	public void SetTractorBeamLevel(int level) {
		// Levels are 1-based indexes into tractorBeamLevelSizes. Level 0, or a level past the end
		// of the list, disables the whole attractor.
		if (level == 0 || level > tractorBeamLevelSizes.Count) {
			gameObject.SetActiveRecursively(false);
			return;
		}
		InstantiateEffect();
		gameObject.SetActiveRecursively(true);
		effect.gameObject.SetActiveRecursively(false);
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * tractorBeamLevelSizes[level - 1];
	}

}
