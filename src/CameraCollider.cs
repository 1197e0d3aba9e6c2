/*
 * Holds a mesh and material reference, and also runs in edit mode.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class CameraCollider : MonoBehaviour
{
	public Mesh mesh;
	public Material material;
}
