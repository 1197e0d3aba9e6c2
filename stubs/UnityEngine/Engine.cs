// Stand-in for the Unity engine (UnityEngine): the player loop. It keeps the scene's objects, calls the scripts'
// Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnRenderObject, OnDisable and OnDestroy by name,
// runs coroutines, delivers messages, copies prefabs and loads scenes through the host's scene builder.
//
// The host's part (EngineHost at the end of this file):
//   EngineHost.SceneBuilder = name => { ...create that scene's objects... };  called by Application.LoadLevel
//   EngineHost.MakePrefab (new GameObject ("X"))   makes an object a prefab before its components are added
//   EngineHost.Step (frames, frameLength)          advances frames of the given length in seconds
//   EngineHost.SetTouches (touches...) / SetAcceleration (v)   input of the next frame
//   EngineHost.SetScreenSize (width, height)
//   EngineHost.Reset ()                            destroys every object and clears time, input and PlayerPrefs
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		static List<GameObject> scene = new List<GameObject> ();
		static List<Object> pendingDestroy = new List<Object> ();
		static List<Routine> routines = new List<Routine> ();
		static List<MonoBehaviour> collecting;
		internal static string pendingLevel;
		internal static AsyncOperation pendingLoad;
		static double fixedTime;
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]> ();
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator> ();
			public object waitingOn;
			public Coroutine handle = new Coroutine ();
		}

		internal static IEnumerable<GameObject> SceneObjects ()
		{
			return scene.FindAll (go => !go.destroyed);
		}

		internal static void Register (GameObject go) { scene.Add (go); }

		internal static void MakePrefab (GameObject root)
		{
			foreach (Transform t in root.transform.Descendants ()) {
				t.gameObject.isPrefab = true;
				scene.Remove (t.gameObject);
				if (collecting != null) {
					collecting.RemoveAll (mb => mb.gameObject == t.gameObject);
				}
			}
		}

		internal static void ComponentAdded (Component c)
		{
			if (c is MonoBehaviour) {
				FillSerialized (c);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.isPrefab) {
				return;
			}
			if (collecting != null) {
				collecting.Add (mb);
			} else {
				Awake (mb);
			}
		}

		static void Awake (MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeSelf || mb.gameObject.isPrefab) {
				return;
			}
			mb.awoken = true;
			Call (mb, "Awake");
			if (mb.enabled && !mb.destroyed) {
				Call (mb, "OnEnable");
			}
		}

		internal static void SetActive (GameObject go, bool value)
		{
			if (go.activeSelf == value) {
				return;
			}
			go.activeSelf = value;
			if (go.isPrefab || go.destroyed) {
				return;
			}
			// Only this object's own components get OnEnable or OnDisable, and the removal below
			// stops only coroutines owned by this object. Scripts on child objects are not
			// notified and keep their coroutines, whereas Unity calls OnDisable and OnEnable on
			// children whose active state in the hierarchy changes and stops their coroutines.
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) {
					continue;
				}
				if (value && !mb.awoken) {
					Awake (mb);
				} else if (mb.awoken && mb.enabled) {
					Call (mb, value ? "OnEnable" : "OnDisable");
				}
			}
			if (!value) {
				routines.RemoveAll (r => r.owner.gameObject == go);
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null && mb.awoken && mb.gameObject.activeSelf && !mb.gameObject.isPrefab) {
				Call (mb, b.enabled ? "OnEnable" : "OnDisable");
			}
		}

		// Messages and calls by name, at any access level, the most derived method only.
		static MethodInfo[] Methods (Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!methods.TryGetValue (key, out found)) {
				found = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					List<MethodInfo> declared = new List<MethodInfo> ();
					foreach (MethodInfo m in t.GetMethods (AnyInstance)) {
						if (m.Name == name && m.GetParameters ().Length <= 1) {
							declared.Add (m);
						}
					}
					if (declared.Count > 0) {
						found = declared.ToArray ();
						break;
					}
				}
				methods[key] = found;
			}
			return found;
		}

		internal static bool Call (MonoBehaviour mb, string name, object value = null, bool hasValue = false)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in Methods (mb.GetType (), name)) {
				ParameterInfo[] ps = m.GetParameters ();
				if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType (value))) {
					chosen = m;
					break;
				}
				if (ps.Length == 0 || chosen == null) {
					chosen = m;
				}
			}
			if (chosen == null) {
				return false;
			}
			ParameterInfo[] parameters = chosen.GetParameters ();
			object[] args = new object[parameters.Length];
			if (parameters.Length == 1) {
				Type type = parameters[0].ParameterType;
				args[0] = hasValue && (value == null || type.IsInstanceOfType (value)) ? value : (type.IsValueType ? Activator.CreateInstance (type) : null);
			}
			try {
				object result = chosen.Invoke (mb, args);
				if (name == "Start" && result is IEnumerator) {
					StartCoroutine (mb, (IEnumerator)result);
				}
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException.ToString ());
			}
			return true;
		}

		internal static bool Send (GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeSelf && !go.destroyed && !go.isPrefab) {
				foreach (Component c in go.components.ToArray ()) {
					if (c is MonoBehaviour && !c.destroyed) {
						received |= Call ((MonoBehaviour)c, name, value, hasValue);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + name + " has no receiver!");
			}
			return received;
		}

		// Coroutines
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner };
			r.stack.Push (routine);
			Advance (r);
			if (!r.handle.done) {
				routines.Add (r);
			}
			return r.handle;
		}

		static void Advance (Routine r)
		{
			while (r.stack.Count > 0) {
				IEnumerator top = r.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogError (e.ToString ());
					more = false;
					r.stack.Clear ();
				}
				if (!more) {
					if (r.stack.Count > 0) {
						r.stack.Pop ();
					}
					continue;
				}
				if (top.Current is IEnumerator) {
					r.stack.Push ((IEnumerator)top.Current);
					continue;
				}
				r.waitingOn = top.Current;
				return;
			}
			r.handle.done = true;
		}

		static bool Ready (object waitingOn)
		{
			// A yielded WWW blocks here until it is done, and the coroutine then resumes at once.
			// Unity instead keeps the coroutine waiting frame by frame until the download
			// finishes.
			if (waitingOn is WWW) {
				((WWW)waitingOn).Wait ();
				return true;
			}
			if (waitingOn is AsyncOperation) {
				return ((AsyncOperation)waitingOn).isDone;
			}
			if (waitingOn is Coroutine) {
				return ((Coroutine)waitingOn).done;
			}
			return true;
		}

		static void RunCoroutines ()
		{
			// The list is copied after Update has run, so a coroutine started during this frame's
			// Update that yielded null or a value not tested below takes its next step in the same
			// frame. Unity resumes such a coroutine only after the next frame's Update.
			foreach (Routine r in routines.ToArray ()) {
				if (!routines.Contains (r) || !Alive (r.owner)) {
					continue;
				}
				if (Ready (r.waitingOn)) {
					Advance (r);
				}
			}
			routines.RemoveAll (r => r.handle.done || r.owner.destroyed);
		}

		static bool Alive (MonoBehaviour mb)
		{
			// Only the object's own activeSelf is checked, so scripts under an inactive parent
			// still get Start, the update calls and coroutine steps here. Unity skips them when
			// the object is inactive in the hierarchy.
			return !mb.destroyed && mb.gameObject.activeSelf && !mb.gameObject.isPrefab;
		}

		// Copying objects the way the engine copies a prefab
		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			List<MonoBehaviour> saved = collecting;
			collecting = new List<MonoBehaviour> ();
			GameObject copy = CopyTree (source, null, map);
			foreach (KeyValuePair<object, object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields (pair.Key, pair.Value, map, pair.Key.GetType ().Assembly == typeof(Engine).Assembly);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			List<MonoBehaviour> batch = collecting;
			collecting = saved;
			if (saved != null) {
				saved.AddRange (batch);
			} else {
				batch.ForEach (Awake);
			}
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject (source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			map[source] = copy;
			Transform t = copy.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null) {
				parent.children.Add (t);
				typeof(Transform).GetField ("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (t, parent);
			}
			foreach (Component c in source.components) {
				if (c is Transform) {
					continue;
				}
				Component cc = (Component)Activator.CreateInstance (c.GetType (), true);
				cc.gameObject = copy;
				copy.components.Add (cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) {
				CopyTree (child.gameObject, t, map);
			}
			foreach (Component c in copy.components) {
				if (!(c is Transform)) {
					ComponentAdded (c);
				}
			}
			return copy;
		}

		// As in the engine, a serialized field is never null: strings, lists and serializable classes get a value.
		static void FillSerialized (object target)
		{
			for (Type t = target.GetType (); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (AnyInstance)) {
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined (typeof(SerializeField), false)) || f.GetValue (target) != null) {
						continue;
					}
					Type type = f.FieldType;
					if (type == typeof(string)) {
						f.SetValue (target, string.Empty);
					} else if (type.IsArray && Serializable (type)) {
						f.SetValue (target, Array.CreateInstance (type.GetElementType (), 0));
					} else if (Serializable (type) && !type.IsValueType && !typeof(Object).IsAssignableFrom (type) && type.GetConstructor (Type.EmptyTypes) != null) {
						object value = Activator.CreateInstance (type);
						if (!(value is IList)) {
							FillSerialized (value);
						}
						f.SetValue (target, value);
					}
				}
			}
		}

		static readonly object Skip = new object ();

		static void CopyFields (object source, object target, Dictionary<object, object> map, bool allFields)
		{
			for (Type t = source.GetType (); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (AnyInstance)) {
					bool serialized = !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined (typeof(SerializeField), false));
					if (t == typeof(Behaviour) || (allFields ? !f.IsInitOnly && !f.IsNotSerialized : serialized && t != typeof(MonoBehaviour))) {
						object value = CopyValue (f.GetValue (source), f.FieldType, map);
						if (value != Skip) {
							f.SetValue (target, value);
						}
					}
				}
			}
		}

		static bool Serializable (Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom (type)) {
				return true;
			}
			if (type.IsArray) {
				return Serializable (type.GetElementType ());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>)) {
				return Serializable (type.GetGenericArguments ()[0]);
			}
			return type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom (type);
		}

		static object CopyValue (object value, Type type, Dictionary<object, object> map)
		{
			if (!Serializable (type)) {
				return Skip;
			}
			if (value == null || value is string || type.IsValueType) {
				return value;
			}
			if (value is Object) {
				object mapped;
				return map.TryGetValue (value, out mapped) ? mapped : value;
			}
			if (value is Array) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance (type.GetElementType (), source.Length);
				for (int i = 0; i < source.Length; i++) {
					copy.SetValue (CopyValue (source.GetValue (i), type.GetElementType (), map), i);
				}
				return copy;
			}
			if (value is IList) {
				Type element = type.GetGenericArguments ()[0];
				IList copy = (IList)Activator.CreateInstance (type);
				foreach (object item in (IList)value) {
					copy.Add (CopyValue (item, element, map));
				}
				return copy;
			}
			object instance = Activator.CreateInstance (value.GetType (), true);
			CopyFields (value, instance, map, false);
			return instance;
		}

		// Destroying, finding, loading
		internal static void Destroy (Object obj)
		{
			if (obj != null && !pendingDestroy.Contains (obj)) {
				pendingDestroy.Add (obj);
			}
		}

		static void DestroyNow (Object obj)
		{
			if (obj == null) {
				return;
			}
			if (obj is Component) {
				Component c = (Component)obj;
				if (c is Transform) {
					DestroyNow (c.gameObject);
					return;
				}
				DestroyComponent (c);
				c.gameObject.components.Remove (c);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				obj.destroyed = true;
				return;
			}
			List<Transform> all = go.transform.Descendants ();
			if (go.transform.parent != null) {
				go.transform.parent.children.Remove (go.transform);
			}
			foreach (Transform t in all) {
				foreach (Component c in t.gameObject.components.ToArray ()) {
					DestroyComponent (c);
				}
				t.gameObject.destroyed = true;
				scene.Remove (t.gameObject);
			}
		}

		static void DestroyComponent (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && !mb.destroyed) {
				if (mb.enabled && mb.gameObject.activeSelf) {
					Call (mb, "OnDisable");
				}
				Call (mb, "OnDestroy");
			}
			c.destroyed = true;
			routines.RemoveAll (r => r.owner == c);
		}

		internal static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in SceneObjects ()) {
				// As in the checks above, only activeSelf is tested, so components under an
				// inactive parent are still found. Unity leaves them out of FindObjectsOfType.
				if (!go.activeSelf) {
					continue;
				}
				if (type.IsInstanceOfType (go)) {
					found.Add (go);
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType (c)) {
						found.Add (c);
					}
				}
			}
			Array result = Array.CreateInstance (type, found.Count);
			for (int i = 0; i < found.Count; i++) {
				result.SetValue (found[i], i);
			}
			return (Object[])result;
		}

		internal static void LoadLevel (string name)
		{
			foreach (GameObject go in scene.ToArray ()) {
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) {
					DestroyNow (go);
				}
			}
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0;
			List<MonoBehaviour> saved = collecting;
			collecting = new List<MonoBehaviour> ();
			if (EngineHost.SceneBuilder != null) {
				EngineHost.SceneBuilder (name);
			}
			List<MonoBehaviour> batch = collecting;
			collecting = saved;
			batch.ForEach (Awake);
		}

		static List<MonoBehaviour> Behaviours ()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour> ();
			foreach (GameObject go in scene.ToArray ()) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour) {
						all.Add ((MonoBehaviour)c);
					}
				}
			}
			return all;
		}

		static void CallAll (List<MonoBehaviour> all, string name)
		{
			foreach (MonoBehaviour mb in all) {
				if (mb.awoken && mb.started && mb.enabled && Alive (mb)) {
					Call (mb, name);
				}
			}
		}

		internal static void Frame (float length)
		{
			Time.deltaTime = length * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += length;
			Input.NextFrame ();

			foreach (MonoBehaviour mb in Behaviours ()) {
				if (mb.awoken && !mb.started && mb.enabled && Alive (mb)) {
					mb.started = true;
					Call (mb, "Start");
				}
			}
			float frameDelta = Time.deltaTime;
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6) {
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll (Behaviours (), "FixedUpdate");
			}
			Time.deltaTime = frameDelta;
			CallAll (Behaviours (), "Update");
			RunCoroutines ();
			CallAll (Behaviours (), "LateUpdate");
			CallAll (Behaviours (), "OnRenderObject");

			while (pendingDestroy.Count > 0) {
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt (0);
				DestroyNow (obj);
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				AsyncOperation operation = pendingLoad;
				pendingLevel = null;
				pendingLoad = null;
				LoadLevel (level);
				if (operation != null) {
					operation.isDone = true;
				}
			}
		}

		internal static void Reset ()
		{
			foreach (GameObject go in scene.ToArray ()) {
				DestroyNow (go);
			}
			scene.Clear ();
			routines.Clear ();
			pendingDestroy.Clear ();
			pendingLevel = null;
			pendingLoad = null;
			fixedTime = 0;
		}
	}

	public static class EngineHost
	{
		public static Action<string> SceneBuilder;

		public static GameObject MakePrefab (GameObject root)
		{
			Engine.MakePrefab (root);
			return root;
		}

		public static void Step (int frames = 1, float frameLength = 1 / 60f)
		{
			for (int i = 0; i < frames; i++) {
				Engine.Frame (frameLength);
			}
		}

		public static void SetTouches (params Touch[] touches) { Input.nextTouches = touches; }
		public static void SetAcceleration (Vector3 acceleration) { Input.acceleration = acceleration; }

		public static void SetScreenSize (int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Reset ()
		{
			Engine.Reset ();
			PlayerPrefs.DeleteAll ();
			Time.timeScale = 1;
			Time.time = Time.timeSinceLevelLoad = 0;
			Input.nextTouches = new Touch[0];
			Input.NextFrame ();
			Application.loadedLevelName = string.Empty;
			SetScreenSize (480, 320);
		}
	}
}
