/*
 * Builds the track scene in code and plays text commands against it through the host stubs. Start
 * saves the arguments to PlayerPrefs, registers Build under the scene name and loads it, so Build
 * runs inside LoadScene and again on every later load of "Track". Build puts each script on its
 * own GameObject, wires its fields and records objects in shown for Screen. Do turns one command
 * into frames, a key press, a reflected method call or a direct field change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The track scene, built in code as its scene file would hold it, and the commands that play it.
/// </summary>
public static class Track {

	public const string Scene = "Track";
	static readonly List<Object> shown = new List<Object> (); // what the screen line shows, in order

	// Saves each KEY=VALUE to PlayerPrefs, as the garage and menus would have, then loads the track
	public static void Start (string[] prefs) {
		foreach (string pref in prefs) {
			// A limit of 2 splits only at the first '=', so "A=B=C" saves "B=C" under A; an
			// argument with no '=' has no keyValue[1] and throws IndexOutOfRangeException.
			string[] keyValue = pref.Split ('=', 2);
			PlayerPrefs.SetString (keyValue[0], keyValue[1]);
		}
		SceneManager.Register (Scene, Build);
		// Build runs inside this call, and each script's Awake runs inside its AddComponent; Start
		// and Update wait for the first frame that Do's wait or key command runs.
		SceneManager.LoadScene (Scene);
	}

	static GameObject Panel (string name, bool active) {
		var panel = new GameObject (name);
		panel.SetActive (active);
		shown.Add (panel);
		return panel;
	}

	static T Add<T> (string name) where T : Component, new() {
		T component = new GameObject (name).AddComponent<T> ();
		shown.Add (component);
		return component;
	}

	static void Build () {
		// Build runs on every load of the scene, so the previous scene's entries are dropped here
		// rather than piling up.
		shown.Clear ();
		Add<RacerController> ("Player").gameObject.tag = "Player";
		Add<Camera> ("Main Camera").gameObject.tag = "MainCamera";
		Add<SettingsLoader> ("SettingsLoader");

		// Awake has already run by the time these fields are set, so only code from Start onward
		// sees them.
		var pause = Add<PauseMenu> ("PauseMenu");
		pause.pauseMenu = Panel ("pauseMenu", false);
		pause.exitLoadingText = Add<Text> ("exitLoadingText");
		pause.steerText = Add<Text> ("steerText");
		pause.steerSlider = Add<Slider> ("steerSlider");

		// No GrdGecis here: ScoreManager.Awake makes one
		var score = Add<ScoreManager> ("ScoreManager");
		score.Loading = Panel ("Loading", false);
		score.playerHealthSlider = Add<Slider> ("playerHealthSlider");
		score.distanceText = Add<Text> ("distanceText");
		score.timeDownTXT = Add<Text> ("timeDownTXT");
		score.totalCoins = Add<Text> ("totalCoins");
		score.lostMenu = Panel ("lostMenu", false);
		score.currentRecord = Add<Text> ("currentRecord");
		score.bestRecord = Add<Text> ("bestRecord");
		score.timeLimitPanel = Panel ("timeLimitPanel", true);
		score.healthPanel = Panel ("healthPanel", true);
		score.Rate = Panel ("Rate", false);

		var ad = Add<MainAd> ("MainAd");
		ad.reklambuton = Add<Button> ("reklambuton");
		ad.reklambuton.image = ad.reklambuton.gameObject.AddComponent<Image> ();
		ad.reklambuton.image.enabled = false; // no banner until one is downloaded

		var lights = Add<LightFs> ("LightFs");
		lights.t1 = 1;
		lights.t2 = 2;
		lights.l1 = Add<Light> ("l1");
		lights.l2 = Add<Light> ("l2");
	}

	// One line of what the screen shows
	public static string Screen () {
		var parts = new List<string> { "scene " + SceneManager.GetActiveScene ().name, "timeScale " + Time.timeScale };
		foreach (Object o in shown) {
			// The implicit bool is false for objects of an unloaded scene. After a load of
			// "Garage", which has no builder, the line shows only the scene and the timeScale.
			string value = o ? Show (o) : null;
			if (value != null) parts.Add (o.name + " " + value);
		}
		return string.Join (" | ", parts);
	}

	static string Show (Object o) => o switch {
		GameObject panel => panel.activeSelf ? "on" : "off",
		Text text => "\"" + text.text + "\"",
		Slider slider => slider.value.ToString (),
		Light light => light.intensity.ToString (),
		Camera camera => "aspect " + camera.aspect,
		RacerController racer => "maxSteer " + racer.maxSteer,
		Button button => (button.enabled ? "enabled" : "disabled") + ", image " + (button.image.enabled ? "on " : "off ") + button.image.sprite?.texture.name,
		_ => null
	};

	// wait SECONDS, key NAME, click COMPONENT METHOD [ARG], steer VALUE, drive Z
	public static void Do (string line) {
		// RemoveEmptyEntries tolerates repeated spaces; a line of only spaces leaves no words[0]
		// and throws.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0]) {
		case "wait":
			// Host.Run rounds to whole frames of 1/64 s: "wait 0.1" is 6.4, so 6 frames.
			Host.Run (float.Parse (words[1]));
			break;
		case "key":
			Host.Press (Enum.Parse<KeyCode> (words[1]));
			break;
		case "click": // what a button wired to a public method does
			Object target = Find (words[1]);
			MethodInfo method = target.GetType ().GetMethod (words[2]) ?? throw new Exception ("no public " + words[1] + "." + words[2]);
			// Each parameter takes the word at its position after the method name, converted to
			// its type: "click ScoreManager AddTime true" passes the bool true. Missing words
			// throw; extra words are ignored.
			object[] args = method.GetParameters ().Select ((p, i) => Convert.ChangeType (words[3 + i], p.ParameterType)).ToArray ();
			// DoNotWrapExceptions lets the method's own exception reach Program, which prints its
			// message.
			method.Invoke (target, BindingFlags.DoNotWrapExceptions, null, args, null);
			break;
		case "steer": // the slider's change event
			var pause = (PauseMenu)Find ("PauseMenu");
			pause.steerSlider.value = float.Parse (words[1]);
			pause.SetSteerSens ();
			break;
		case "drive":
			((Component)Find ("RacerController")).transform.position = new Vector3 (0, 0, float.Parse (words[1]));
			break;
		default:
			throw new Exception ("unknown command " + words[0]);
		}
	}

	static Object Find (string component) {
		// The class name is looked up, without a namespace, in the scripts' assembly. The first
		// component of that type in the loaded scene's creation order is returned.
		Type type = typeof (PauseMenu).Assembly.GetType (component);
		return (type == null ? null : Object.FindObjectOfType (type)) ?? throw new Exception ("no " + component + " in the scene");
	}
}
