// Stands in for the Unity engine's scene loading: a scene is what the host registered under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public class Scene {
		public string name;
		internal readonly List<GameObject> objects = new List<GameObject> ();
		internal readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal readonly List<Coroutine> coroutines = new List<Coroutine> ();
	}

	public static class SceneManager {
		internal static Scene loaded = new Scene { name = "" };
		internal static string next; // loaded at the next frame
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> ();

		// The host's side: what builds the scene of that name
		public static void Register (string name, Action build) { builders[name] = build; }

		public static Scene GetActiveScene () => loaded;

		// Unloads every object of the loaded scene; a name with nothing registered loads an empty scene
		public static void LoadScene (string name) {
			loaded = new Scene { name = name };
			if (builders.TryGetValue (name, out var build)) build ();
		}

		public static void LoadSceneAsync (string name) { next = name; }
	}
}
