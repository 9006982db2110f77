using UnityEngine;
using System.Collections;

public class SettingsLoader : MonoBehaviour {
    
    IEnumerator Start () {
		// Never saved, the camera keeps its own aspect.
		Camera.main.aspect = PlayerPrefs.GetFloat ("NativeWidth", Camera.main.aspect) / PlayerPrefs.GetFloat ("NativeHeight", 1f); // adjust the screen resolution
		yield return new WaitForEndOfFrame ();
	}
}
