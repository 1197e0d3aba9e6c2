// Stand-in for the Unity engine (UnityEngine): the built-in components and assets. They hold their values and
// do the bookkeeping the game reads back (camera rays, rigidbody velocity, playing sounds and animations);
// nothing is drawn, heard or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fov = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float[] layerCullDistances = new float[32];

		public static Camera main {
			get {
				foreach (Camera c in (Camera[])Object.FindObjectsOfType (typeof(Camera))) {
					if (c.enabled && c.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		// the point on the view plane at depth z, in camera space
		Vector3 ViewPoint (Vector3 screen, float z)
		{
			float aspect = (float)Screen.width / Screen.height;
			float nx = 2 * screen.x / Screen.width - 1;
			float ny = 2 * screen.y / Screen.height - 1;
			if (orthographic) {
				return new Vector3 (nx * orthographicSize * aspect, ny * orthographicSize, z);
			}
			float tan = (float)Math.Tan (fov * 0.5f * Mathf.Deg2Rad);
			return new Vector3 (nx * tan * aspect * z, ny * tan * z, z);
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 near = transform.position + transform.rotation * ViewPoint (position, nearClipPlane);
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray (near, direction);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			return transform.position + transform.rotation * ViewPoint (position, position.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		public virtual Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }

		// distance along a ray (of unit direction) to this collider grown by radius, with the surface normal
		internal virtual bool Cast (Ray ray, float radius, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			return false;
		}

		/// <summary>
		/// A collider without its own override, such as MeshCollider, counts as the single point at
		/// its transform for OverlapSphere, unlike Unity, which tests the collider's shape.
		/// </summary>
		internal virtual Vector3 ClosestPoint (Vector3 point) { return transform.position; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint (center); } }

		float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Math.Max (Math.Abs (s.x), Math.Max (Math.Abs (s.y), Math.Abs (s.z)));
			}
		}

		public override Bounds bounds { get { return new Bounds (WorldCenter, Vector3.one * WorldRadius * 2); } }

		internal override bool Cast (Ray ray, float castRadius, out float distance, out Vector3 normal)
		{
			float r = WorldRadius + castRadius;
			Vector3 oc = ray.origin - WorldCenter;
			float b = Vector3.Dot (oc, ray.direction);
			float c = oc.sqrMagnitude - r * r;
			float disc = b * b - c;
			distance = -b - (float)Math.Sqrt (Math.Max (disc, 0));
			normal = (ray.GetPoint (distance) - WorldCenter).normalized;
			return disc >= 0 && c > 0 && distance >= 0;
		}

		internal override Vector3 ClosestPoint (Vector3 point)
		{
			Vector3 d = point - WorldCenter;
			return d.magnitude <= WorldRadius ? point : WorldCenter + d.normalized * WorldRadius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds (transform.TransformPoint (center), Vector3.Scale (size, transform.lossyScale)); } }

		internal override bool Cast (Ray ray, float castRadius, out float distance, out Vector3 normal)
		{
			Vector3 s = transform.lossyScale;
			Quaternion inverse = Quaternion.Inverse (transform.rotation);
			Vector3 o = transform.InverseTransformPoint (ray.origin) - center;
			Vector3 d = inverse * ray.direction;
			d = new Vector3 (d.x / s.x, d.y / s.y, d.z / s.z);
			float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z };
			// The box grows by the cast radius on each axis, so a sphere cast near an edge or
			// corner hits sooner than in Unity, where the swept sphere rounds them off.
			float[] half = { size.x / 2 + castRadius / Math.Abs (s.x), size.y / 2 + castRadius / Math.Abs (s.y), size.z / 2 + castRadius / Math.Abs (s.z) };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			float sign = 1;
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				inside &= Math.Abs (origin[i]) < half[i];
				if (Math.Abs (dir[i]) < 1e-8f) {
					if (Math.Abs (origin[i]) > half[i]) {
						tmin = float.PositiveInfinity;
					}
					continue;
				}
				float t1 = (-half[i] - origin[i]) / dir[i], t2 = (half[i] - origin[i]) / dir[i];
				if (Math.Min (t1, t2) > tmin) {
					tmin = Math.Min (t1, t2);
					axis = i;
					sign = dir[i] > 0 ? -1 : 1;
				}
				tmax = Math.Min (tmax, Math.Max (t1, t2));
			}
			Vector3 local = new Vector3 (axis == 0 ? sign / s.x : 0, axis == 1 ? sign / s.y : 0, axis == 2 ? sign / s.z : 0);
			normal = (transform.rotation * local).normalized;
			distance = tmin;
			return !inside && tmin <= tmax && tmin >= 0;
		}

		internal override Vector3 ClosestPoint (Vector3 point)
		{
			Vector3 p = transform.InverseTransformPoint (point) - center;
			Vector3 clamped = new Vector3 (Mathf.Clamp (p.x, -size.x / 2, size.x / 2), Mathf.Clamp (p.y, -size.y / 2, size.y / 2), Mathf.Clamp (p.z, -size.z / 2, size.z / 2));
			return transform.TransformPoint (clamped + center);
		}
	}

	// never hit: the stand-in has no mesh queries
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public ContactPoint (Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Collision (Collider collider, params ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }
	}

	// Queries only: enabled sphere and box colliders of active objects, filtered by layer.
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		static List<RaycastHit> Cast (Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit> ();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType (typeof(Collider))) {
				float distance;
				Vector3 normal;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast (ray, radius, out distance, out normal) && distance <= maxDistance) {
					hits.Add (new RaycastHit { collider = c, distance = distance, normal = normal, point = ray.GetPoint (distance) - normal * radius });
				}
			}
			hits.Sort ((a, b) => a.distance.CompareTo (b.distance));
			return hits;
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast (ray, 0, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit ();
			return hits.Count > 0;
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast (new Ray (origin, direction), out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll (Ray ray, float distance, int layermask) { return Cast (ray, 0, distance, layermask).ToArray (); }

		public static RaycastHit[] SphereCastAll (Vector3 origin, float radius, Vector3 direction, float distance)
		{
			return Cast (new Ray (origin, direction), radius, distance, DefaultRaycastLayers).ToArray ();
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider> ();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType (typeof(Collider))) {
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (c.ClosestPoint (position) - position).magnitude <= radius) {
					found.Add (c);
				}
			}
			return found.ToArray ();
		}
	}

	// Bodies never move by themselves: the host moves them.
	public class Rigidbody : Component
	{
		Vector3 bodyVelocity;
		bool sleeping;
		public Vector3 angularVelocity;
		public float mass = 1;
		public bool isKinematic;
		public float sleepVelocity = 0.14f;

		public Vector3 velocity {
			get { return bodyVelocity; }
			set {
				bodyVelocity = value;
				sleeping &= value == Vector3.zero;
			}
		}

		public void AddForce (Vector3 force, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Impulse:
				velocity += force / mass;
				break;
			default:
				// Acceleration and VelocityChange are treated as Force, and isKinematic is
				// ignored; in Unity the first ignores mass, the second ignores mass and time step,
				// and kinematic bodies take no force.
				velocity += force * Time.fixedDeltaTime / mass;
				break;
			}
		}

		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			if (away.magnitude < explosionRadius) {
				// Applied as a velocity change with no time step, though Unity's default mode is
				// Force; a radius of 0 gives nothing here but full force in Unity. For example,
				// force 10 at half the radius with mass 1 adds 5 along the away direction.
				velocity += away.normalized * explosionForce * (1 - away.magnitude / explosionRadius) / mass;
			}
		}

		public void Sleep ()
		{
			bodyVelocity = Vector3.zero;
			angularVelocity = Vector3.zero;
			sleeping = true;
		}

		public void WakeUp () { sleeping = false; }
		public bool IsSleeping () { return sleeping; }
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// isPlaying stays true until Stop because clip length is not tracked; in Unity it turns
		/// false when a non-looping clip ends.
		/// </summary>
		public void Play () { playing = true; }
		public void Stop () { playing = false; }
		public void PlayOneShot (AudioClip clip) { }
	}

	public sealed class AnimationState
	{
		public float time;
		public float speed = 1;
		public float length = 1;
	}

	// Plays by name; a state made on first use lasts one second.
	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();
		string clip = "default";
		float playEnd = float.NegativeInfinity;

		public AnimationState this[string name] {
			get {
				AnimationState state;
				// An unknown name makes a new state of length 1 here, where Unity returns null and
				// Play returns false.
				if (!states.TryGetValue (name, out state)) {
					states[name] = state = new AnimationState ();
				}
				return state;
			}
		}

		public bool Play () { return Play (clip); }

		public bool Play (string animation)
		{
			AnimationState state = this[animation];
			float left = state.speed < 0 ? state.time : state.length - state.time;
			playEnd = Time.time + Math.Max (left, 0) / Math.Max (Math.Abs (state.speed), 1e-3f);
			return true;
		}

		public bool isPlaying { get { return Time.time < playEnd; } }
	}

	public class Texture : Object { }
	public sealed class Texture2D : Texture { }
	public sealed class Mesh : Object { }
	public sealed class PhysicMaterial : Object { }
	public class ScriptableObject : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, object> properties = new Dictionary<string, object> ();

		public Material () { }

		internal Material (Material source)
		{
			name = source.name;
			color = source.color;
			properties = new Dictionary<string, object> (source.properties);
		}

		/// <summary>
		/// Stored apart from color, so SetColor("_Color", c) leaves color unchanged here, though in
		/// Unity both set the same property.
		/// </summary>
		public void SetColor (string propertyName, Color color) { properties[propertyName] = color; }
		public void SetTexture (string propertyName, Texture texture) { properties[propertyName] = texture; }
		public void SetTextureOffset (string propertyName, Vector2 offset) { properties[propertyName + "_Offset"] = offset; }
		public void SetTextureScale (string propertyName, Vector2 scale) { properties[propertyName + "_Scale"] = scale; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool instanced;

		// the renderer's own copy of its material, made on first use as in the engine
		public Material material {
			get {
				if (!instanced) {
					sharedMaterial = sharedMaterial == null ? new Material () : new Material (sharedMaterial);
					instanced = true;
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class GUIElement : Behaviour
	{
		// no screen layout in the stand-in
		public bool HitTest (Vector3 screenPosition) { return false; }
	}

	public sealed class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Material material = new Material ();
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color = Color.white;
	}

	public struct JointMotor
	{
		public float targetVelocity;
	}

	public class Joint : Component { }

	public class HingeJoint : Joint
	{
		public JointMotor motor;
	}

	public class ParticleEmitter : Component
	{
		/// <summary>
		/// Nothing is emitted on its own here; in Unity the legacy emitter emits between
		/// minEmission and maxEmission per second while emit is true.
		/// </summary>
		public bool emit = true;
		public float minEmission;
		public float maxEmission;
		internal int particleCount;
		public void Emit (int count) { particleCount += count; }
	}
}
