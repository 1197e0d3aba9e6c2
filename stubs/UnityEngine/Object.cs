// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and the transform tree.
// A destroyed object compares equal to null and converts to false, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed;
			bool bNull = ReferenceEquals (b, null) || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode () { return base.GetHashCode (); }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static Object Instantiate (Object original) { return Engine.Instantiate (original, null, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate (original, position, rotation);
		}

		public static void Destroy (Object obj) { Engine.Destroy (obj); }
		public static void DestroyObject (Object obj) { Engine.Destroy (obj); }

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) {
				go.transform.Root.gameObject.dontDestroyOnLoad = true;
			}
		}

		public static Object[] FindObjectsOfType (Type type) { return Engine.FindObjectsOfType (type); }
		public static Object[] FindSceneObjectsOfType (Type type) { return Engine.FindObjectsOfType (type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool dontDestroyOnLoad;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in its tag list is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name)
		{
			this.name = name;
			components.Add (new Transform { gameObject = this });
			Engine.Register (this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool active {
			get { return activeSelf; }
			set { Engine.SetActive (this, value); }
		}

		public void SetActiveRecursively (bool state)
		{
			foreach (Transform t in transform.Descendants ()) {
				Engine.SetActive (t.gameObject, state);
			}
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		internal Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			Engine.ComponentAdded (c);
			return c;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof(T)); }

		internal Component GetComponent (Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType (c)) {
					return c;
				}
			}
			return null;
		}

		public Component GetComponent (string type)
		{
			foreach (Component c in components) {
				if (c.GetType ().Name == type) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T> () where T : Component
		{
			List<T> found = new List<T> ();
			foreach (Component c in components) {
				if (c is T) {
					found.Add ((T)c);
				}
			}
			return found.ToArray ();
		}

		public Animation animation { get { return GetComponent<Animation> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public Light light { get { return GetComponent<Light> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		internal AudioSource audio { get { return GetComponent<AudioSource> (); } }
		internal Collider collider { get { return GetComponent<Collider> (); } }

		public void SendMessage (string methodName) { Engine.Send (this, methodName, null, false, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value)
		{
			Engine.Send (this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage (string methodName) { BroadcastMessage (methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage (string methodName, object parameter) { BroadcastMessage (methodName, parameter, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in transform.Descendants ()) {
				received |= Engine.Send (t.gameObject, methodName, parameter, parameter != null, SendMessageOptions.DontRequireReceiver);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag (tag); }

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag)
		{
			foreach (GameObject go in Engine.SceneObjects ()) {
				if (go.activeSelf && go.tag == tag) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectField;

		public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture> (); } }

		public void SendMessage (string methodName) { gameObject.SendMessage (methodName); }
		public void SendMessage (string methodName, object value) { gameObject.SendMessage (methodName, value); }
		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage (methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled != value) {
					isEnabled = value;
					Engine.EnabledChanged (this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return Engine.StartCoroutine (this, routine); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				// Only world position and rotation are kept across a change of parent; Unity's
				// parent setter also adjusts localScale to keep the world scale, which this stub
				// leaves as it was.
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) {
					parentTransform.children.Remove (this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add (this);
					if (value.gameObject.isPrefab) {
						Engine.MakePrefab (gameObject);
					}
				}
				position = p;
				rotation = r;
			}
		}

		internal Transform Root { get { return parentTransform == null ? this : parentTransform.Root; } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); } }

		internal Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

		internal Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale (lossyScale, p); }

		internal Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 local = Quaternion.Inverse (rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3 (local.x / s.x, local.y / s.y, local.z / s.z);
		}

		public Vector3 TransformDirection (Vector3 d) { return rotation * d; }

		public void RotateAround (Vector3 axis, float angle) { rotation = Quaternion.AngleAxis (angle, axis) * rotation; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public Transform FindChild (string name)
		{
			return children.Find (c => c.name == name);
		}

		public IEnumerator GetEnumerator () { return new List<Transform> (children).GetEnumerator (); }

		internal List<Transform> Descendants ()
		{
			List<Transform> all = new List<Transform> { this };
			for (int i = 0; i < all.Count; i++) {
				all.AddRange (all[i].children);
			}
			return all;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class YieldInstruction
	{
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The required type is discarded, so adding a component here never adds the component it
		/// requires, unlike Unity, which adds it automatically.
		/// </summary>
		public RequireComponent (Type requiredComponent) { }
	}
}
