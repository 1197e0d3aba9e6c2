/*
 * Dynamite with two actions: State1 lights the fuse and starts a killTime countdown, and Default
 * explodes at once. When the countdown ends, a copy is placed at the original position, this one
 * explodes, and the current ball is reported out of bounds.
 */
using UnityEngine;

public class Dynamite : MonoBehaviour
{
    public ParticleEmitter fuse;
    public ParticleEmitter blast;
    public float killTime = 2;

	private float killTimer;
    Vector3 originalPosition;

	public void Start()
	{
        fuse.emit = false;
        blast.emit = false;

        originalPosition = transform.position;
	}

	public void Update()
	{
        if (killTimer > 0 && fuse.emit)
        {
            killTimer -= Time.deltaTime;
            if (killTimer <= 0)
            {		
                // respawn
                Dynamite d = (Dynamite)Instantiate(this);
                d.transform.parent = null;
                d.transform.position = originalPosition;
                Explode();
                GameScript.Instance.OutOfBounds(GameScript.Instance.CurrentBall.gameObject);
            }
        }
	}
	
    void Explode() {
        fuse.emit = false;

        transform.parent = null;

        // Detached so the blast particles outlive the destroyed dynamite.
        blast.transform.parent = null;

        blast.Emit(10);

        transform.position = originalPosition;

        GameObject.DestroyObject(gameObject);
    }

    private void OnAction(ActionType type) {
        switch (type) {
            case ActionType.State1:
				killTimer = killTime;
                fuse.emit = true;
                break;
            case ActionType.Default:
                Explode();
                break;
        }
    }
}
