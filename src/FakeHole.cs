/*
 * Hole that either deflects or captures entering balls, and keeps a rabbit animation facing the
 * camera. Balls faster than threshold are bounced up and toward the centre. Slower ones are
 * captured and reported through BallInHole, then pulled toward the centre by a spring while
 * falling under downPull until they are hidden.
 */
using UnityEngine;

public class FakeHole : MonoBehaviour
{
    Rigidbody body;
    float y = 0;
    float yVel = 0;

    public BallAttractor attractor;

    public Animation rabbitAnimation;
    public Transform rabbitRoot;
    public VectorSpring flagSpring;

    public float jumpFactor = 1;
    public float threshold = 10;
    public float downPull = 30;

    public VectorSpring spring;

    private void Start() {
        rabbitAnimation.Play("Rabbit");
    }

    void OnTriggerEnter(Collider other) {
        SphereCollider sc = GetComponent<SphereCollider>();
        float speed = other.rigidbody.velocity.magnitude;
        if (speed > threshold)
        {
            Vector3 cPoint = transform.position + sc.center;
            Vector3 relPos = cPoint - other.bounds.center;
            relPos.y = 0;
            float f = 0.5f;
            // The blend weight shrinks with speed: at 15 it is 0.5, and times f it gives 0.25. At
            // 30 or more, the velocity is left unchanged.
            float s = Mathf.Max(0, (1 - speed / 30f));

            Debug.Log(speed.ToString());

            other.rigidbody.velocity = Vector3.Lerp(other.rigidbody.velocity, relPos.normalized * speed + new Vector3(0, speed * jumpFactor, 0), s * f);
        }
        else
        {
            audio.Play();
            other.gameObject.layer = 15;
            body = other.rigidbody;
            Vector3 pos = transform.position + sc.center;
            // The spring runs horizontally only; the fall is added separately in Update.
            pos.y = body.gameObject.transform.position.y;
            spring.Reset(body.gameObject.transform.position, pos);
            GameScript.Instance.BallInHole(other.gameObject);
        }
    }

    void Update() {
        // The rabbit is hidden once its animation stops playing.
        if (rabbitRoot.gameObject.active) {
            if (!rabbitAnimation.isPlaying) {
                rabbitRoot.gameObject.SetActiveRecursively(false);
            } 
            else {
                Vector3 v = GameScript.Instance.CameraLogic.transform.position - transform.position;
                v.y = 0;
                rabbitRoot.rotation = Quaternion.LookRotation(v);
            }
        }

        if (body == null) return;

        attractor.gameObject.SetActiveRecursively(false);
        
        if (y > -2) {
            spring.Update(Time.deltaTime);
            body.gameObject.transform.position = spring.Value + new Vector3(0, y, 0);            
            // Simple gravity on an offset: with downPull 30, y passes -2 after roughly 0.37 s.
            yVel -= downPull * Time.deltaTime;
            y += yVel * Time.deltaTime;            
        }
        else {
            body.transform.position = transform.position;
            body.gameObject.SetActiveRecursively(false);            
        }
    }
}
