// Stand-in for the interstitial ad service (ads are not rebuilt): it loads an interstitial and prints when one is shown.
using UnityEngine;

public class GrdGecis : MonoBehaviour {
	public bool IsInterstisialsAdReady { get; private set; }

	public void Gecisyukle () { // load an interstitial
		IsInterstisialsAdReady = true;
	}

	public void ShowInterstitial () { // with none loaded, nothing is shown
		if (!IsInterstisialsAdReady) return;
		IsInterstisialsAdReady = false;
		Debug.Log ("Interstitial shown");
	}
}
