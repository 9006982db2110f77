// Stands in for the Unity engine's player loop: the host's side, which the example and the tests drive.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Host {
		public const float FrameSeconds = 1 / 64f; // seconds a frame, exact in a float, so that runs repeat exactly
		public static KeyCode? Pressed { get; private set; }
		static int frame;

		// One frame: a pending scene load, Start, Update, the coroutines, then the end of the frame
		public static void Frame () {
			frame++;
			Time.time += FrameSeconds * Time.timeScale;
			Time.realtimeSinceStartup += FrameSeconds;
			if (SceneManager.next != null) {
				string name = SceneManager.next;
				SceneManager.next = null;
				SceneManager.LoadScene (name);
			}
			Scene scene = SceneManager.loaded;
			foreach (var behaviour in scene.behaviours.ToArray ())
				if (!behaviour.started && behaviour) {
					behaviour.started = true;
					if (Call (behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine (routine);
				}
			foreach (var behaviour in scene.behaviours.ToArray ())
				if (behaviour.started && behaviour.enabled && behaviour) Call (behaviour, "Update");
			Resume (scene, false);
			Resume (scene, true);
		}

		// Frames for that many unscaled seconds
		public static void Run (float seconds) {
			for (int i = 0; i < Math.Round (seconds / FrameSeconds); i++) Frame ();
		}

		// A key held down for one frame
		public static void Press (KeyCode key) {
			Pressed = key;
			Frame ();
			Pressed = null;
		}

		// A fresh start for each test: nothing saved, normal time
		public static void Reset () {
			PlayerPrefs.saved.Clear ();
			Time.timeScale = 1;
			SceneManager.next = null;
		}

		internal static object Call (object target, string method) =>
			target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, null, null);

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			var coroutine = new Coroutine { routine = routine, owner = owner };
			owner.scene.coroutines.Add (coroutine);
			Step (coroutine);
			return coroutine;
		}

		// Runs a coroutine to its next yield and notes what it waits for
		static void Step (Coroutine coroutine) {
			if (!coroutine.routine.MoveNext ()) {
				coroutine.done = true;
				return;
			}
			object yielded = coroutine.routine.Current;
			float until = Time.time + ((yielded as WaitForSeconds)?.seconds ?? 0);
			coroutine.frame = frame;
			coroutine.endOfFrame = yielded is WaitForEndOfFrame;
			// null and a WWW (done when made) wait for the next frame
			coroutine.ready = yielded is Coroutine other ? () => other.done : () => Time.time >= until;
		}

		static void Resume (Scene scene, bool endOfFrame) {
			foreach (var coroutine in scene.coroutines.ToArray ())
				if (!coroutine.done && coroutine.owner && coroutine.endOfFrame == endOfFrame && (endOfFrame || coroutine.frame < frame) && coroutine.ready ())
					Step (coroutine);
			scene.coroutines.RemoveAll (c => c.done);
		}
	}
}
