// Stands in for the Unity engine (not rebuilt here): only what the scripts, the example and the tests call.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public class Object {
		public string name;
		internal readonly Scene scene = SceneManager.loaded;

		// False when null or when its scene was unloaded
		public static implicit operator bool (Object o) => o != null && o.scene == SceneManager.loaded;

		/// <summary>
		/// Unity skips components on inactive GameObjects here; this stub returns them too.
		/// </summary>
		public static Object FindObjectOfType (Type type) {
			foreach (var gameObject in SceneManager.loaded.objects)
				foreach (var component in gameObject.components)
					if (type.IsInstanceOfType (component)) return component;
			return null;
		}

		public static T FindObjectOfType<T> () where T : Object => (T)FindObjectOfType (typeof (T));
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			SceneManager.loaded.objects.Add (this);
			transform = AddComponent<Transform> ();
		}

		public bool activeSelf { get; private set; } = true;

		/// <summary>
		/// In Unity, deactivating a GameObject stops its behaviours' Update; this stub only sets
		/// the flag, and Host still updates them.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this, name = name };
			components.Add (component);
			if (component is MonoBehaviour behaviour) {
				SceneManager.loaded.behaviours.Add (behaviour);
				Host.Call (behaviour, "Awake");
			}
			return component;
		}

		public T GetComponent<T> () => (T)(object)components.Find (c => c is T);

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) => SceneManager.loaded.objects.Find (g => g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	// Awake, Start and Update are found by name, whatever their access
	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) => Host.StartCoroutine (this, routine);

		public Coroutine StartCoroutine (string methodName) => StartCoroutine ((IEnumerator)Host.Call (this, methodName));
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done, endOfFrame;
		internal int frame; // the frame it last yielded in
		internal Func<bool> ready;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time {
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	// Kept in memory, as text
	public static class PlayerPrefs {
		internal static readonly Dictionary<string, string> saved = new Dictionary<string, string> ();

		/// <summary>
		/// Unity keeps ints, floats and strings apart and gives the default on a type mismatch.
		/// Here everything is text, so SetString ("Difficulty", "3") is read back by GetInt as 3.
		/// </summary>
		public static string GetString (string key, string defaultValue = "") => saved.TryGetValue (key, out var value) ? value : defaultValue;
		public static int GetInt (string key, int defaultValue = 0) => int.TryParse (GetString (key), out var value) ? value : defaultValue;
		public static float GetFloat (string key, float defaultValue = 0) => float.TryParse (GetString (key), out var value) ? value : defaultValue;
		public static void SetString (string key, string value) { saved[key] = value; }
		public static void SetInt (string key, int value) { saved[key] = value.ToString (); }
		public static void SetFloat (string key, float value) { saved[key] = value.ToString (); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Application {
		/// <summary>
		/// Unity opens the URL; this stub only prints it, which the tests capture.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL " + url); }
	}

	public class Transform : Component {
		public Vector3 position;
	}

	public class Light : Behaviour {
		public float intensity;
	}

	public class Camera : Behaviour {
		public float aspect = 16f / 9; // the screen's, as on a 1920 x 1080 display
		public static Camera main => GameObject.FindGameObjectWithTag ("MainCamera")?.GetComponent<Camera> ();
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero => new Vector2 ();
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Floor (float f) => (float)Math.Floor (f);
	}

	public enum KeyCode { Escape = 27 }

	public class HideInInspector : Attribute { }

	public class Texture2D : Object {
		public int width, height;
	}

	public class Sprite : Object {
		public Texture2D texture;

		// Null, with an error line, when the rect doesn't fit in the texture
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) {
			if (rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height) {
				Console.WriteLine ("Error: Could not create a Sprite, the rect is outside the texture " + texture.name);
				return null;
			}
			return new Sprite { texture = texture };
		}
	}

	// A GET, done when the constructor returns. UNITY_WWW_REWRITE="FROM TO" replaces a URL's leading FROM with TO.
	public class WWW {
		public string data, error;
		public Texture2D texture;

		public WWW (string url) {
			string target = url;
			string[] rewrite = Environment.GetEnvironmentVariable ("UNITY_WWW_REWRITE")?.Split (' ');
			if (rewrite?.Length == 2 && url.StartsWith (rewrite[0])) target = rewrite[1] + url.Substring (rewrite[0].Length);
			try {
				using var client = new HttpClient ();
				var reply = client.GetAsync (target).Result;
				byte[] body = reply.Content.ReadAsByteArrayAsync ().Result;
				data = Encoding.UTF8.GetString (body);
				if (!reply.IsSuccessStatusCode)
					error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				else if (body.Length >= 24 && Encoding.ASCII.GetString (body, 1, 3) == "PNG") // width and height from the IHDR header
					texture = new Texture2D { name = url, width = BinaryPrimitives.ReadInt32BigEndian (body.AsSpan (16)), height = BinaryPrimitives.ReadInt32BigEndian (body.AsSpan (20)) };
			}
			catch (Exception e) {
				error = e.GetBaseException ().Message;
			}
		}
	}
}
