using UnityEngine;

public class Turnstile : MonoBehaviour
{
	public HingeJoint joint;	// joint to rotate
	public float speed = 100f;	// speed to rotate at

	// set the joint motor's speed
	private void Awake()
	{
		// JointMotor is a struct, so it must be copied, edited and assigned back for the change to
		// take effect.
		JointMotor motor = joint.motor;
		motor.targetVelocity = speed;
		joint.motor = motor;
	}
}
