using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ControlFreak2;

public class PauseMenu : MonoBehaviour {

	public GameObject pauseMenu; // The pause menu game object
    GrdGecis reklam; // buradan gelen reklamlar paneli  
	public string garageName = "Garage"; // The name of the garage scene
	public Text exitLoadingText; // The loading text when paused
	public Text steerText; // Maximum steer sensitivity text
	public Slider steerSlider; // Maximum steer sensitivity slider
	[HideInInspector]
	public  bool isFinished; // Checks if the game is finished

	/// <summary>
	/// The player is looked up only after the end of the first frame. Without an object tagged
	/// Player, the line below throws.
	/// </summary>
	IEnumerator Start () {

         reklam = FindObjectOfType<GrdGecis>();
        yield return new WaitForEndOfFrame ();
		// Reads 0 when no MaxSteer was ever saved.
		steerSlider.value = PlayerPrefs.GetFloat ("MaxSteer"); // Assign the slider value to the saved value
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RacerController>().maxSteer = steerSlider.value; // Assign the max steer value to the player's racer controller
		steerText.text = Mathf.Floor (steerSlider.value).ToString (); // Make the text equal to the slider value (rounded down)
	}

	void Update () {

		// Escape comes through Control Freak 2 input, so touch controls mapped to it also pause.
		if (CF2Input.GetKeyDown (KeyCode.Escape)) {
			Pause();
		}


	}

	public void Resume () { // Activate this to resume the game

		pauseMenu.SetActive (false); // deactivate the pause menu
        
        // A missing or zero saved TimeScale falls back to 2. Time.timeScale carries across scene
        // loads, so Retry and Exit restore it too before loading.
        if (PlayerPrefs.GetFloat ("TimeScale") != 0) // If the time scale isn't 0
            Time.timeScale = PlayerPrefs.GetFloat ("TimeScale"); // Return the time scale to it's normal value
		else 
			Time.timeScale = 2; // Else make it 2 

	}

	public void Retry () // activate this to restart the scene
    {
		if (PlayerPrefs.GetFloat ("TimeScale") != 0) //if the time scale doesn't equal 0
			Time.timeScale = PlayerPrefs.GetFloat ("TimeScale"); // return the time scale to normal
		else 
			Time.timeScale = 2; // else make it 2
		SceneManager.LoadScene (SceneManager.GetActiveScene().name); // restart the track scene

	}

	public void Exit () { // Activate this to quite to the garage
		if (PlayerPrefs.GetFloat ("TimeScale") != 0) // if time scale doesn't equal 0
			Time.timeScale = PlayerPrefs.GetFloat ("TimeScale"); // Return the time scale to normal
		else 
			Time.timeScale = 2; // else make it 2 
		// Set before the async load starts so the text shows while the garage loads.
		exitLoadingText.text = "Please Wait..."; // make the text active to indicate the garage is loading
		SceneManager.LoadSceneAsync (garageName); // load the garage scene
	}

	public void Pause () {

		// After Finished sets this, pausing is blocked because Finished controls the time scale
		// itself.
		if (!isFinished) { // if the game isn't finished
			Time.timeScale = 0; // time scale is 0 (game is paused)
			pauseMenu.SetActive (true); // activate the pause menu
            reklam.ShowInterstitial(); // show the interstitial ad
        }
    }

    /// <summary>
    /// Applies the slider to the current player and saves it, so Start restores the value on the
    /// next track.
    /// </summary>
    public void SetSteerSens () {
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RacerController>().maxSteer = steerSlider.value; // get the player's max steer component and make it equals to the sens
		PlayerPrefs.SetFloat ("MaxSteer", steerSlider.value); // save the max steer value throughout the game
		steerText.text = Mathf.Floor (steerSlider.value).ToString(); // set the text to the slider value
	}
}
