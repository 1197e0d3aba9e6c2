/*
 * Trigger volume that sends objects tagged Ball a damping factor of one tenth of ballDamping on
 * entry, and zero on exit.
 */
using UnityEngine;

public class BallDampingArea : MonoBehaviour {

    public float ballDamping = 1;

    void OnTriggerEnter(Collider other) {
        if (other.tag != "Ball") return;
        other.SendMessage("SetBallDampingFactor", ballDamping * 0.1f);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag != "Ball") return;
        other.SendMessage("SetBallDampingFactor", 0f);
    }
}
