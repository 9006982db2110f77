using UnityEngine;
using System.Collections;

public class SettingsLoader : MonoBehaviour {
    
    IEnumerator Start () {
		// Both values read 0 when never saved.
		Camera.main.aspect = PlayerPrefs.GetFloat ("NativeWidth") / PlayerPrefs.GetFloat ("NativeHeight"); // adjust the screen resolution
		yield return new WaitForEndOfFrame ();
	}
}
