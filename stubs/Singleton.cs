// A small replacement for the plug-in's Singleton utility: the loaded scene's T, else a new GameObject with a T.
using UnityEngine;

namespace SA.Common.Pattern {
	public static class Singleton<T> where T : MonoBehaviour, new() {
		public static T Instance => Object.FindObjectOfType<T> () ?? new GameObject (typeof (T).Name).AddComponent<T> ();
	}
}
