/*
 * Character that glances at random nearby points and ducks while idle, turns to watch and rises
 * for anything inside its trigger, and jerks its gaze downward when bumped. Look target and local
 * position each follow a spring.
 */
using UnityEngine;

public class CharacterWorm : MonoBehaviour
{
	public Transform character;
    public VectorSpring lookatSpring;
    public VectorSpring posSpring;
	
	public float duckWhenIdle = 0.5f;
	
	private float snap;
	
	private Transform intruder;
	
	private float timeToNewLookTarget = 0;

    void Start()
    {
        lookatSpring.Reset(character.position + new Vector3(1, 0, 0), character.position + new Vector3(1, 0, 0));
        posSpring.Reset(character.localPosition, character.localPosition);
    }
	
	void ApplyLookAt()
	{
		Quaternion q = new Quaternion();
			
		Vector3 delta = lookatSpring.Value - character.position;
		delta.y = -snap;
		
		q.SetLookRotation(delta);
		character.rotation = q;
	}

	private void Update()
	{		
        if (timeToNewLookTarget <= 0)
        {
            // Random horizontal offset within a unit radius, with the sphere's y used as z. A new
            // offset comes every 1 to 3 seconds.
            Vector3 target = UnityEngine.Random.insideUnitSphere;
            target.z = target.y;
            target.y = 0;
            lookatSpring.Target = character.position + target;
			posSpring.Target = new Vector3(0, -duckWhenIdle, 0);
            timeToNewLookTarget = 1 + UnityEngine.Random.value * 2.0f;
        }

        timeToNewLookTarget -= Time.deltaTime;

        if (intruder != null)
        {
            // Set every frame while an intruder is present, overriding the random target.
            lookatSpring.Target = intruder.position;
			posSpring.Target = new Vector3(0, 0, 0);
        }
		
		lookatSpring.Update(Time.deltaTime);		
		ApplyLookAt();
        posSpring.Update(Time.deltaTime);
        character.localPosition = posSpring.Value;
		
		// Per-frame decay, so it depends on frame rate: after 10 frames, snap is about 0.43.
		snap *= 0.92f;
	}
	
	private void OnBump(Vector3 dir)
	{
		GameScript.Instance.OnRabbitBump();
		lookatSpring.Target = character.position + dir;
		snap = 1.0f;
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(character.position, lookatSpring.Target);		
	}
	
	private void OnTriggerEnter(Collider other)
	{
		intruder = other.gameObject.transform;
		timeToNewLookTarget = 2;
	}
	
	private void OnTriggerExit(Collider other)
	{
		intruder = null;
	}
}
