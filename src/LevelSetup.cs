/*
 * At play start, keeps active only the scene objects whose LevelScheme number matches this
 * component's levelScheme, and deactivates all others along with their children. DrawColliders
 * draws debug shapes for colliders. Solid box and mesh colliders are tinted by whether their
 * physics material is named "Wall", and trigger boxes that carry KillTriggerScript use an
 * out-of-bounds material. The silver score threshold is derived from the gold one.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class LevelSetup : MonoBehaviour
{
	/// <summary>
	/// Used only for mesh colliders, which are drawn lifted by this amount.
	/// </summary>
	public float colliderVisualizationOffset = 0.1f;
	
	public bool 	showCollision = false;
	
	public Mesh 	mesh;
	public Material wallColliderMaterial;
	public Material otherColliderMaterial;
	public Material outOfBoundsColliderMaterial;
	
	public int 		levelScheme;
	
	public int		PointsForGold = 2000;

	/// <summary>
	/// Silver is three quarters of gold, rounded down: 2000 gives 1500, and 2001 also gives 1500
	/// (1500.75 floored).
	/// </summary>
	public int		PointsForSilver
	{
		get
		{
			return Mathf.FloorToInt(PointsForGold * 0.75f);
		}
	}

	public UITutorialDialog tutorialDialog;
	
	UnityEngine.Object[] objects;
	
	int lastScheme;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
		// The component also runs in edit mode, so this check keeps Start in the editor from
		// deactivating the objects of other schemes.
		if (Application.isPlaying)
		{
	        objects = UnityEngine.Object.FindSceneObjectsOfType(typeof(LevelScheme));
	        foreach (LevelScheme scheme in objects)
			{
				// Matching objects are activated and every other one is deactivated recursively,
				// so only the chosen scheme's objects stay active.
				scheme.gameObject.SetActiveRecursively(scheme.levelScheme == levelScheme);
			}
		}
	}
	
	/// <summary>
	/// Toggles behaviours, renderers and colliders on the object and, recursively, on every
	/// descendant, without changing any GameObject's active state.
	/// </summary>
	void EnableComponents(GameObject obj, bool enable)
	{
		foreach (Behaviour behaviour in obj.GetComponents<Behaviour>())
		  behaviour.enabled = enable;
		
		foreach (Renderer renderer in obj.GetComponents<Renderer>())
		  renderer.enabled = enable;
		
		foreach (Collider collider in obj.GetComponents<Collider>())
		  collider.enabled = enable;
		
		foreach (Transform child in obj.transform)
		  EnableComponents(child.gameObject, enable);
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// Graphics.DrawMesh draws only for the current frame, so this must be called every frame for
	/// the collider shapes to stay visible.
	/// </summary>
	public void DrawColliders()
	{
		BoxCollider[] boxColliders = (BoxCollider[])UnityEngine.Object.FindObjectsOfType(typeof(BoxCollider));
		MeshCollider[] meshColliders = (MeshCollider[])UnityEngine.Object.FindObjectsOfType(typeof(MeshCollider));
		
		foreach (BoxCollider collider in boxColliders)
		{
			if (!collider.isTrigger)
			{
				// A missing physics material, or one with any other name, falls back to the
				// other-collider material.
				Material mat = collider.sharedMaterial != null && collider.sharedMaterial.name == "Wall" ? wallColliderMaterial : otherColliderMaterial;
				
				// Places the mesh at the collider's center with the local center rotated into
				// world space, and scales it by the collider size times the object's world scale.
				Matrix4x4 mat1 = Matrix4x4.TRS(collider.transform.position + collider.transform.rotation * collider.center,
					                                collider.transform.rotation,
													Vector3.Scale(collider.transform.lossyScale, collider.size));
				
				UnityEngine.Graphics.DrawMesh(mesh, mat1, mat, 0);
			}
			else
			{
				if (collider.gameObject.GetComponent<KillTriggerScript>() != null)
				{
					// Kill-trigger boxes are drawn raised half a unit above their center; other
					// triggers are not drawn at all.
					Matrix4x4 mat2 = Matrix4x4.TRS(collider.transform.position + collider.transform.rotation * collider.center + Vector3.up * 0.5f,
						                                collider.transform.rotation,
														Vector3.Scale(collider.transform.lossyScale, collider.size));
					
					UnityEngine.Graphics.DrawMesh(mesh, mat2, outOfBoundsColliderMaterial, 0);
				}
			}
		}
		
		foreach (MeshCollider collider in meshColliders)
		{
			if (!collider.isTrigger)
			{
				Material mat = collider.sharedMaterial != null && collider.sharedMaterial.name == "Wall" ? wallColliderMaterial : otherColliderMaterial;
				// Mesh colliders draw their own shared mesh at the transform's pose, lifted by
				// colliderVisualizationOffset, with no size term because the mesh carries its own
				// shape.
				Matrix4x4 mat1 = Matrix4x4.TRS(collider.transform.position + Vector3.up * colliderVisualizationOffset,
					                                collider.transform.rotation,
													collider.transform.lossyScale);
				
				UnityEngine.Graphics.DrawMesh(collider.sharedMesh, mat1, mat, 0);
			}
		}
	}
}
