/*
 * Holds the end transform that a Shooter travels to.
 */
using UnityEngine;

public class ShootTarget : MonoBehaviour {
	public Transform endTransform;
}
