/*
 * Wall that, on OnAction, destroys its visible model and replaces it with hidden debris pieces,
 * which are blown apart by an explosion force centred on the wall.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakableWall : MonoBehaviour {

    public float explosionForce = 1.0f;
    public float explosionRadius = 1.0f;
    Transform debrisRoot;
    GameObject model;

    Vector3 center = Vector3.zero;
    List<Transform> debris = new List<Transform>();

    void Awake() {
        // Needs children named debris and model. The debris pieces are gathered and averaged here,
        // then hidden until the break.
        debrisRoot = transform.FindChild("debris");

        // calculate center (for debris explosion - not for wall)
        foreach (Transform t in debrisRoot)
        {
            debris.Add(t);
            center += t.position;
        }

        center /= debrisRoot.childCount;
        debrisRoot.gameObject.SetActiveRecursively(false);

        model = transform.FindChild("model").gameObject;
        
    }

    void OnTriggerEnter(Collider other) {
        if (GameScript.Instance.IsBall(other.gameObject)) 
        {
        }
    }

    void BreakTheWall(Vector3 explosionCenter) {

        GameObject.DestroyObject(model);
        model = null;

        debrisRoot.gameObject.SetActiveRecursively(true);

        foreach (Transform t in debrisRoot)
        {
            // Every debris child needs a rigidbody; the force falls off within explosionRadius of
            // explosionCenter.
            t.gameObject.rigidbody.AddExplosionForce(explosionForce, explosionCenter, explosionRadius);
        }
    }

    void OnAction(ActionType type) {
        BreakTheWall(transform.position);
    }
}
