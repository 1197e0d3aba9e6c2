// Stand-in for the Unity engine (UnityEngine): Application, Time, Input, Screen, PlayerPrefs, WWW, Debug,
// SystemInfo and the drawing calls that do nothing without a renderer.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }
	public enum SystemLanguage { English }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ForceMode { Force, Impulse }

	public static class Application
	{
		public static string loadedLevelName = string.Empty;
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Fixed values: the platform is always Android and the language English on any machine,
		/// unlike Unity, which reports the running device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate;

		public static void LoadLevel (string name) { Engine.pendingLevel = name; }

		public static AsyncOperation LoadLevelAsync (string levelName)
		{
			Engine.pendingLevel = levelName;
			Engine.pendingLoad = new AsyncOperation ();
			return Engine.pendingLoad;
		}

		/// <summary>
		/// Only prints the address, unlike Unity, which opens it in the device's browser.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL: " + url); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
		public int tapCount;

		public Touch (int fingerId, Vector2 position, TouchPhase phase, int tapCount = 1)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			this.tapCount = tapCount;
		}
	}

	public static class Input
	{
		internal static Touch[] nextTouches = new Touch[0];
		static Touch[] current = new Touch[0];
		static Vector3 lastPosition;

		internal static void NextFrame ()
		{
			current = nextTouches;
			nextTouches = new Touch[0];
			if (current.Length > 0) {
				lastPosition = current[0].position;
			}
		}

		public static Vector3 acceleration { get; internal set; }
		public static Touch[] touches { get { return (Touch[])current.Clone (); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch (int index) { return current[index]; }
		public static Vector3 mousePosition { get { return lastPosition; } }

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 320 unless set internally, unlike Unity, which reports the real display
		/// size.
		/// </summary>
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 320;
		public static int sleepTimeout;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary for the life of the process, unlike Unity, which
		/// saves them to persistent storage across runs.
		/// </summary>
		static Dictionary<string, object> values = new Dictionary<string, object> ();

		public static bool HasKey (string key) { return values.ContainsKey (key); }
		public static void DeleteAll () { values.Clear (); }
		public static int GetInt (string key) { return GetInt (key, 0); }
		public static string GetString (string key) { return GetString (key, string.Empty); }
		public static void SetInt (string key, int value) { values[key] = value; }
		public static void SetString (string key, string value) { values[key] = value; }

		public static int GetInt (string key, int defaultValue)
		{
			object value;
			return values.TryGetValue (key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString (string key, string defaultValue)
		{
			object value;
			return values.TryGetValue (key, out value) && value is string ? (string)value : defaultValue;
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> ();
		public void AddField (string fieldName, string value) { fields.Add (new KeyValuePair<string, string> (fieldName, value)); }
	}

	// A real HTTP request. GAME_SERVER, when set, replaces the scheme, host and port of every address.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		readonly Task task;
		string body;
		string failure;

		public WWW (string url) : this (url, null) { }

		public WWW (string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable ("GAME_SERVER");
			if (!string.IsNullOrEmpty (server)) {
				Uri uri = new Uri (url);
				url = server.TrimEnd ('/') + uri.PathAndQuery;
			}
			task = Task.Run (async () => {
				try {
					HttpResponseMessage response = form == null ? await client.GetAsync (url) : await client.PostAsync (url, new FormUrlEncodedContent (form.fields));
					body = await response.Content.ReadAsStringAsync ();
					if (!response.IsSuccessStatusCode) {
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} catch (Exception e) {
					failure = e.Message;
					body = string.Empty;
				}
			});
		}

		internal void Wait () { task.Wait (); }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { Wait (); return failure; } }
		public string text { get { Wait (); return body; } }

		public static string EscapeURL (string s) { return System.Net.WebUtility.UrlEncode (s); }
		public static string UnEscapeURL (string s) { return System.Net.WebUtility.UrlDecode (s); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
		public static void DrawLine (Vector3 start, Vector3 end) { }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier {
			get {
				byte[] hash = MD5.HashData (Encoding.UTF8.GetBytes (Environment.MachineName));
				return Convert.ToHexString (hash).ToLowerInvariant ();
			}
		}
		public static string deviceModel { get { return "Stand-in " + Environment.OSVersion.Platform; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawIcon (Vector3 center, string name) { }
		public static void DrawLine (Vector3 from, Vector3 to) { }
		public static void DrawWireSphere (Vector3 center, float radius) { }
	}

	public static class Graphics
	{
		public static void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}

	public static class GUI
	{
		public static int depth;
		public static void Label (Rect position, string text) { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine (GameObject staticBatchRoot) { }
	}
}
