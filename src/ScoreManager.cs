using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SA.Common.Pattern; // Singleton

public class ScoreManager : MonoBehaviour {
    public GameObject Loading; // this images turn arround when the interstitial is loading we have created the loading panel to tell the player 
    public Slider playerHealthSlider; //player health bar to see live
    public Text distanceText; // to see the live distance
    public Text timeDownTXT; // to see the live , it goes down 
    public Text totalCoins; // the total coins which the player collected
    [HideInInspector]
    public Transform player; // player
    public GameObject lostMenu; // finish panel
    public Text currentRecord; // what did the player get last play
    public Text bestRecord; // what is the best record he /she got
    float current; // current distance
    public GameObject timeLimitPanel; // timer panel to see the time goes down
    public GameObject healthPanel; // health panel to see the health of our playe
    public GameObject Rate; // this is the rate us panel when the player finish the game 5 times this is occur 
    private GrdGecis reklam; // it call our function for manage the reklams.
    private bool LoadingKontrol; // it is our checker for the panel when we show the reklams it turns arround according to the load situation
    private int difficulty; // our difficult level
    public int timeSeccond = 30; // the time ,when the play start it goes down from 30 second
    public int awardedTime = 10; // the time that plus when the player passes next player 10 seconds.
    public float timeDownInterval = 1f;// calculation of the seconds that goes to down

    /// <summary>
    /// Starts loading the interstitial early. Without a GrdGecis in the scene, the Singleton
    /// instance is used instead.
    /// </summary>
    private void Awake()
    {
        reklam = FindObjectOfType<GrdGecis>();
        
        if (!reklam)
        {
            Singleton<GrdGecis>.Instance.Gecisyukle(); // load the interstitial at the start
        }
        else
        {
            reklam.Gecisyukle();
        }
    }

    /// <summary>
    /// Waits in scaled time, so this stalls while timeScale is 0.
    /// </summary>
    IEnumerator reklamgoster()
    {
        if (reklam.IsInterstisialsAdReady) // if the reklam can show the panel show it
        {
            LoadingKontrol = true;// while the loading is active or inactive
            Loading.SetActive(true); // show the image that turns arround so turning is a loading to the player that  view while the panel will not enough load then goes up
        }
        yield return new WaitForSeconds(0.5F);
        reklam.ShowInterstitial(); // if game finishes call the showinterstitial function is what i am talking above
    }
    public void gecisgoster()
    {
        StartCoroutine(reklamgoster()); // start the calling the application of IEnumerator from the ShowInterstitial
    }


    /// <summary>
    /// Waits in real time because Finished sets timeScale to 0 right after starting this, and a
    /// scaled wait would never end.
    /// </summary>
    IEnumerator pausereklamgoster()
    {
        if (reklam.IsInterstisialsAdReady) // if the reklam can show the panel show it
        {
            LoadingKontrol = true;// while the loading is active or inactive
            Loading.SetActive(true); // show the image that turns arround so turning is a loading to the player that  view while the panel will not enough load then goes up
        }
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
        reklam.ShowInterstitial(); // if game finishes call the showinterstitial function is what i am talking above
    }

    public static class CoroutineUtil
    {
        /// <summary>
        /// Polls the real clock once per frame, unaffected by Time.timeScale.
        /// </summary>
        public static IEnumerator WaitForRealSeconds(float time)
        {
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + time)
            {
                yield return null;
            }
        }
    }

    IEnumerator Start () {
        reklam = FindObjectOfType<GrdGecis>(); // it makes the reklam variable the totally reklam only this scene

        difficulty = PlayerPrefs.GetInt ("Difficulty"); // take the information of the difficulty from the playerprefs
   
        yield return new WaitForEndOfFrame ();
		player = GameObject.FindGameObjectWithTag ("Player").transform; // take the player as the coordinat game object
		// Difficulty 0 and 1 hide both panels, 2 shows health only, and 3 shows health and runs
		// the countdown. Other values leave the panels as they are.
		if (difficulty == 0) { // if there is no difficulty
			timeLimitPanel.SetActive(false); // close the timer
			healthPanel.SetActive(false); // close the helath
		}
		else if (difficulty == 1) { // first difficulty level
			timeLimitPanel.SetActive(false); // close the timer
			healthPanel.SetActive(false); // close the health
		}
		else if (difficulty == 2) { // second difficulty level
			timeLimitPanel.SetActive(false); // close the connter
			healthPanel.SetActive(true); // show the health panel
		}
		else if (difficulty == 3) { // third difficulty level
			timeLimitPanel.SetActive(true); // show the timer panel
			healthPanel.SetActive(true); // show the health panel

			// Counts in scaled time, so the pause menu also stops the countdown. With 30 and an
			// interval of 1, it ends after 30 ticks unless AddTime adds more.
			while (true) {
				yield return new WaitForSeconds(timeDownInterval); // wait some time
				timeSeccond--; // make the time down

				if (timeSeccond > 0) { // while it is bigger than 0 change the text
					timeDownTXT.text = timeSeccond.ToString();
				}
				else { // if the time is 0
					timeDownTXT.text = "0"; // close the text
				}
				if (timeSeccond <= 0) { // if the time is 0 call the finished function
					StartCoroutine("Finished");
					yield break;
				}
			} 
		}
	}

	/// <summary>
	/// isFinished is set first so the pause menu cannot change the time scale during the two 3
	/// second waits. timeScale 1 makes the second wait run at normal speed.
	/// </summary>
	IEnumerator Finished () { // call when the game is finished
		FindObjectOfType<PauseMenu>().isFinished = true;
		yield return new WaitForSeconds (3); // wait some time
		Time.timeScale = 1;
		yield return new WaitForSeconds (3);
        lostMenu.SetActive(true); // make the menu active when finished
        StartCoroutine(pausereklamgoster());
        int oybaslangic = PlayerPrefs.GetInt("oybaslangic", 0);

        // oy counts finished games, starting from oybaslangic, which is 0 the first time. From 0
        // the panel shows on the 6th finish. After that, oy restarts at 1 and the panel shows
        // every 5th finish.
        int oysay = PlayerPrefs.GetInt("oy", oybaslangic);
        Debug.Log(oysay);
       
        
        // This only matches exactly 5, so a counter above 5 never brings the panel back.
        if (oysay == 5) // if the game was finished 5 times
        {
            PlayerPrefs.SetInt("oybaslangic", 1); // the 1 send to oybaslangic
            PlayerPrefs.SetInt("oy", PlayerPrefs.GetInt("oybaslangic", 0)); // make oy the value from oybaslangic
            oylamasayfasi();
        }
        else
        {
            PlayerPrefs.SetInt("oy", oysay + 1);
        }

        ManageRecords(); // now write the score that we got on the screen.
        totalCoins.text = PlayerPrefs.GetInt ("TotalCoins").ToString(); // write also the total coins on the screen.
        // Freezes the game behind the lost menu until Retry or Exit restores the time scale.
        Time.timeScale = 0;
	}

    public void OylamaButton()
    {
        // Starting from -80, the panel comes back on the 86th finish after rating.
        PlayerPrefs.SetInt("oy",-80);
        Rate.SetActive(false);
        Application.OpenURL("market://details?id=com.nortenix.trafficrace2016");


    }

    public void CancelOylama()
    {
        Rate.SetActive(false);
    }
    void oylamasayfasi()
    {
        Rate.SetActive(true);
    }

    void Update () {

        // Hides the loading image once the ad no longer reports ready, which is taken as the ad
        // being shown.
        if (!reklam.IsInterstisialsAdReady && LoadingKontrol) // this function provides the show tube goes up when the panel shows up
        {
            LoadingKontrol = false;
            Loading.SetActive(false); // make the image decactive ,tube
        }
        // player stays null until Start finds it after the first frame.
        if (!player)return; // if there is not player don't continue,
        // The distance is the z position in tenths, with a floor taken before dividing. For
        // example, z 57.8 gives 57 / 10 = 5.7.
        current = Mathf.Floor (player.position.z) / 10; // if there is player get his/her position in the game,then find cuurent distance 50/10 =5 then make it true
		distanceText.text = current.ToString (); // send the distance to the playing distance screen.
	}

	/// <summary>
	/// Integer division: awardedTime 10 gives 5 for half, and 11 also gives 5.
	/// </summary>
	public void AddTime(bool half) { // when the player pass his next player the time adds 10 seconds
		if (half) // 50 percent of the awardedtime
			timeSeccond += awardedTime / 2;
		else
			timeSeccond += awardedTime; // the full awarded time
	}

	void ManageRecords() {
		currentRecord.text = current.ToString(); // inform our text the result of the game as a current score
		// Best records are kept per LevelID. A stored 0 counts as no record, so a best of 0 is
		// always replaced.
		if (PlayerPrefs.GetFloat ("BestRecord"+PlayerPrefs.GetInt("LevelID")) == 0) { // if there is no best score
			bestRecord.text = current.ToString(); // current is our best score
			PlayerPrefs.SetFloat ("BestRecord"+PlayerPrefs.GetInt("LevelID"), current); // keep it save in the playerprefs in this id
		}
		else if (current >= PlayerPrefs.GetFloat ("BestRecord"+PlayerPrefs.GetInt("LevelID"))) { // if current score is bigger than keeped in the variable
			bestRecord.text = currentRecord.text; // make the best score equal to the current score
			PlayerPrefs.SetFloat ("BestRecord"+PlayerPrefs.GetInt("LevelID"), current); // save again in the playerprefs
		}
		else { // if the current score is lower
			bestRecord.text = PlayerPrefs.GetFloat ("BestRecord"+PlayerPrefs.GetInt("LevelID")).ToString(); // show the saved best score
		}
	}
}
