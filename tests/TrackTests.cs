/*
 * xUnit tests that start the track scene through Track.Start and Track.Do, then check fields,
 * PlayerPrefs and console output. A static HttpListener on loopback serves the panel dictionary,
 * and the UNITY_WWW_REWRITE variable redirects the ad URLs to it. The constructor resets host
 * state and the served ad list before each test. All state is static, so parallel test runs are
 * turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each job of the track scene, played through the example's scene and commands, with the ad
/// panel served on 127.0.0.1.
/// </summary>
public class TrackTests {

	const string List = "/p/kodlar.html";
	/// <summary>
	/// Read by the listener thread and refilled by each test's constructor before any download
	/// starts.
	/// </summary>
	static readonly Dictionary<string, byte[]> panel = new Dictionary<string, byte[]> (); // what the ad panel serves, by path
	/// <summary>
	/// Static initializers run before the first constructor, so the listener and the rewrite
	/// variable exist before any WWW is made.
	/// </summary>
	static readonly HttpListener server = Serve ("http://127.0.0.1:8766");

	static HttpListener Serve (string address) {
		var listener = new HttpListener ();
		listener.Prefixes.Add (address + "/");
		listener.Start ();
		Environment.SetEnvironmentVariable ("UNITY_WWW_REWRITE", "https://adpanel.example " + address);
		new Thread (() => {
			while (true) {
				var context = listener.GetContext ();
				// A path with nothing registered gets a 404, which WWW reports as an error.
				if (panel.TryGetValue (context.Request.Url.AbsolutePath, out byte[] body)) context.Response.OutputStream.Write (body);
				else context.Response.StatusCode = 404;
				context.Response.Close ();
			}
		}) { IsBackground = true }.Start ();
		return listener;
	}

	// The ad list: the advertised app's number, its link and image, the alternative link and image, the frequency, the active flag
	static byte[] Ads (string app, string active) => Encoding.UTF8.GetBytes ("reklamlarö" + app + "çhttps://adpanel.example/app/" + app
		+ "çhttps://adpanel.example/p/reklam.pngçhttps://adpanel.example/app/alternatifçhttps://adpanel.example/p/alternatif.pngç3ç" + active);

	// A PNG's header, 480 x 320
	static readonly byte[] Banner = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 1, 0xE0, 0, 0, 1, 0x40 };

	/// <summary>
	/// xUnit makes a new instance for each test, so each one starts with nothing saved, timeScale 1
	/// and an active ad for app 41 with both images served.
	/// </summary>
	public TrackTests () {
		Host.Reset ();
		panel.Clear ();
		panel[List] = Ads ("41", "1");
		panel["/p/reklam.png"] = Banner;
		panel["/p/alternatif.png"] = Banner;
	}

	/// <summary>
	/// Six frames let every Start run and the first coroutines and the ad download finish before T
	/// is looked up in the loaded scene.
	/// </summary>
	static T Play<T> (params string[] prefs) where T : Object {
		Track.Start (prefs);
		Track.Do ("wait 0.1");
		return Object.FindObjectOfType<T> ();
	}

	/// <summary>
	/// Captures what the command prints, such as Debug.Log lines; finally restores the console even
	/// when Do throws.
	/// </summary>
	static string Said (string command) {
		TextWriter console = Console.Out;
		var said = new StringWriter ();
		Console.SetOut (said);
		try { Track.Do (command); }
		finally { Console.SetOut (console); }
		return said.ToString ();
	}

	[Fact]
	public void LightsAlternate () {
		var lights = Play<LightFs> (); // t1 1 s, t2 2 s
		Assert.Equal ((0f, 0f), (lights.l1.intensity, lights.l2.intensity));
		// Both lights start off: l1 comes on at 1 s, they swap at 3 s and swap back at 4 s.
		Track.Do ("wait 1");
		Assert.Equal ((1f, 0f), (lights.l1.intensity, lights.l2.intensity));
		Track.Do ("wait 2");
		Assert.Equal ((0f, 1f), (lights.l1.intensity, lights.l2.intensity));
		Track.Do ("wait 1");
		Assert.Equal ((1f, 0f), (lights.l1.intensity, lights.l2.intensity));
	}

	[Fact]
	public void ScreenAspectIsTheSavedSize () {
		Play<SettingsLoader> ("NativeWidth=1920", "NativeHeight=1080");
		Assert.Equal (1920f / 1080f, Camera.main.aspect);
		Host.Reset (); // first run: nothing saved, the camera keeps the screen's aspect
		Play<SettingsLoader> ();
		Assert.Equal (16f / 9, Camera.main.aspect);
	}

	[Fact]
	public void EscapePausesAndShowsAnInterstitial () {
		var pause = Play<PauseMenu> ();
		// The interstitial's Debug.Log line is printed during the frame of the key press.
		Assert.Contains ("Interstitial shown", Said ("key Escape"));
		Assert.Equal (0, Time.timeScale);
		Assert.True (pause.pauseMenu.activeSelf);
	}

	[Fact]
	public void ResumeRetryAndExitRestoreTheSavedTimeScale () {
		var pause = Play<PauseMenu> ("TimeScale=1.5");
		Track.Do ("key Escape");
		Track.Do ("click PauseMenu Resume");
		Assert.Equal ((1.5f, false), (Time.timeScale, pause.pauseMenu.activeSelf));
		Track.Do ("key Escape");
		Track.Do ("click PauseMenu Retry");
		Assert.Equal (1.5f, Time.timeScale);
		// False through the implicit bool: Retry's load has already replaced the scene, so the
		// active scene is the new "Track" before any frame runs.
		Assert.False (pause); // unloaded
		Assert.Equal ("Track", SceneManager.GetActiveScene ().name);
		// A new PauseMenu exists after the load, but frames must run before its Start does.
		Track.Do ("wait 0.1");
		pause = Object.FindObjectOfType<PauseMenu> ();
		Track.Do ("key Escape");
		Track.Do ("click PauseMenu Exit");
		// Exit shows the waiting text at once; the "Garage" load only completes during the
		// following frames.
		Assert.Equal ((1.5f, "Please Wait..."), (Time.timeScale, pause.exitLoadingText.text));
		Track.Do ("wait 0.1");
		Assert.Equal ("Garage", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void ResumeWithoutASavedTimeScaleGivesTwo () {
		Play<PauseMenu> ();
		Track.Do ("key Escape");
		Track.Do ("click PauseMenu Resume");
		Assert.Equal (2, Time.timeScale);
	}

	[Fact]
	public void SteerSensitivityIsAppliedSavedAndRestoredOnTheNextTrack () {
		var pause = Play<PauseMenu> ();
		// The text shows "7" while maxSteer and the saved MaxSteer keep 7.6.
		Track.Do ("steer 7.6");
		Assert.Equal ((7.6f, 7.6f, "7"), (Object.FindObjectOfType<RacerController> ().maxSteer, PlayerPrefs.GetFloat ("MaxSteer"), pause.steerText.text));
		// Retry rebuilds every object, so the new RacerController and slider get 7.6 back only
		// from the saved MaxSteer.
		Track.Do ("click PauseMenu Retry");
		Track.Do ("wait 0.1");
		pause = Object.FindObjectOfType<PauseMenu> ();
		Assert.Equal ((7.6f, 7.6f, "7"), (Object.FindObjectOfType<RacerController> ().maxSteer, pause.steerSlider.value, pause.steerText.text));
	}

	[Theory]
	[InlineData (0, false, false)]
	[InlineData (1, false, false)]
	[InlineData (2, false, true)]
	[InlineData (3, true, true)]
	public void DistanceAndTheDifficultysPanels (int difficulty, bool timer, bool health) {
		// Expected from z = 57.8: "5.7", not the rounded 5.8. Difficulties 0 and 1 show neither
		// panel, 2 the health panel, 3 both.
		var score = Play<ScoreManager> ("Difficulty=" + difficulty);
		Track.Do ("drive 57.8");
		Track.Do ("wait 0.1");
		Assert.Equal ("5.7", score.distanceText.text);
		Assert.Equal ((timer, health), (score.timeLimitPanel.activeSelf, score.healthPanel.activeSelf));
	}

	[Fact]
	public void CountdownAddsFullAndHalfTimeAndFinishesAtZero () {
		// Starts at 30 s: 29 after 1 s; AddTime false adds 10 (29 + 10 - 1 = 38); AddTime true
		// adds 5 (38 + 5 - 1 = 42). 41 s more leaves 1 and not finished; one more second reaches 0
		// and isFinished.
		var score = Play<ScoreManager> ("Difficulty=3");
		Track.Do ("wait 1");
		Assert.Equal ("29", score.timeDownTXT.text);
		Track.Do ("click ScoreManager AddTime false");
		Track.Do ("wait 1");
		Assert.Equal ("38", score.timeDownTXT.text);
		Track.Do ("click ScoreManager AddTime true");
		Track.Do ("wait 1");
		Assert.Equal ("42", score.timeDownTXT.text);
		Track.Do ("wait 41");
		Assert.False (Object.FindObjectOfType<PauseMenu> ().isFinished);
		Track.Do ("wait 1");
		Assert.Equal ("0", score.timeDownTXT.text);
		Assert.True (Object.FindObjectOfType<PauseMenu> ().isFinished);
	}

	// Plays a Difficulty 3 race at distance 5.7 to its lost menu
	static ScoreManager Finish (string level = "LevelID=2") {
		// The countdown ends at 30 s, but after Play's 0.1 s and these 35.5 s the lost menu is
		// still hidden; callers wait one more second for it.
		var score = Play<ScoreManager> ("Difficulty=3", level, "TotalCoins=120");
		Track.Do ("drive 57.8");
		Track.Do ("wait 35.5");
		return score;
	}

	[Fact]
	public void FinishShowsTheRecordsAndCoinsAndAnInterstitialThenFreezes () {
		var score = Finish ();
		Assert.False (score.lostMenu.activeSelf);
		Assert.Contains ("Interstitial shown", Said ("wait 1"));
		Assert.True (score.lostMenu.activeSelf);
		// The first recorded distance is both current and best, and the coins are the saved
		// TotalCoins.
		Assert.Equal (("5.7", "5.7", "120"), (score.currentRecord.text, score.bestRecord.text, score.totalCoins.text));
		Assert.Equal (0, Time.timeScale);
		// After the finish, Escape leaves the pause menu closed.
		Track.Do ("key Escape");
		Assert.False (Object.FindObjectOfType<PauseMenu> ().pauseMenu.activeSelf);
	}

	[Fact]
	public void BestRecordIsKeptWhenLowerAndReplacedWhenHigherPerLevel () {
		// Records are kept per LevelID: level 1's 9 is above 5.7 and stays, level 2's 3 is below
		// and becomes 5.7.
		PlayerPrefs.SetFloat ("BestRecord1", 9);
		PlayerPrefs.SetFloat ("BestRecord2", 3);
		var score = Finish ("LevelID=1");
		Track.Do ("wait 1");
		Assert.Equal ("9", score.bestRecord.text);
		Track.Do ("click PauseMenu Retry");
		score = Finish ("LevelID=2");
		Track.Do ("wait 1");
		Assert.Equal ("5.7", score.bestRecord.text);
		Assert.Equal ((9f, 5.7f), (PlayerPrefs.GetFloat ("BestRecord1"), PlayerPrefs.GetFloat ("BestRecord2")));
	}

	[Fact]
	public void RatePanelComesOnTheSixthFinishThenEveryFifth () {
		// Retry rebuilds every object between finishes, so the finish count behind the Rate panel
		// has to survive scene loads.
		for (int finish = 1; finish <= 11; finish++) {
			var score = Finish ();
			Track.Do ("wait 1");
			Assert.Equal (finish == 6 || finish == 11, score.Rate.activeSelf);
			Track.Do ("click PauseMenu Retry");
		}
	}

	[Fact]
	public void RateOpensTheStoreAndCancelHidesThePanel () {
		var score = Play<ScoreManager> ();
		score.Rate.SetActive (true);
		Assert.StartsWith ("OpenURL market://details?id=", Said ("click ScoreManager OylamaButton"));
		// Besides opening the store, OylamaButton saves -80 under "oy" and hides the panel.
		Assert.Equal ((-80, false), (PlayerPrefs.GetInt ("oy"), score.Rate.activeSelf));
		score.Rate.SetActive (true);
		Track.Do ("click ScoreManager CancelOylama");
		Assert.False (score.Rate.activeSelf);
		Assert.StartsWith ("OpenURL market://details?id=", Said ("click MainAd OylamaButton"));
	}

	[Fact]
	public void GecisgosterShowsLoadingThenTheInterstitial () {
		var score = Play<ScoreManager> ();
		// The GrdGecis that ScoreManager.Awake made has loaded an interstitial by the end of Play.
		Assert.True (Object.FindObjectOfType<GrdGecis> ().IsInterstisialsAdReady);
		Track.Do ("click ScoreManager gecisgoster");
		Assert.True (score.Loading.activeSelf);
		// 0.45 s runs 29 frames and the next 0.1 s runs 6, so the interstitial appears between 29
		// and 35 frames after the click.
		Assert.Equal ("", Said ("wait 0.45"));
		Assert.Contains ("Interstitial shown", Said ("wait 0.1"));
		Assert.False (score.Loading.activeSelf);
	}

	[Fact]
	public void BannerShowsTheAdvertisedImageAndOpensItsLink () {
		// The advertised number 41 is not this app's own, so the main image and link are used.
		var button = Play<MainAd> ().reklambuton;
		Assert.Equal ((true, true), (button.enabled, button.image.enabled));
		Assert.Equal ("https://adpanel.example/p/reklam.png", button.image.sprite.texture.name);
		Assert.Equal ("41", PlayerPrefs.GetString ("reklamverilenuygulamano"));
		Assert.Equal ("OpenURL https://adpanel.example/app/41\n", Said ("click MainAd kendireklaminagit"));
	}

	[Fact]
	public void BannerOfThisAppsOwnNumberShowsAndOpensTheAlternative () {
		// App number 38 is this app's own, so the alternative image and link replace the
		// advertised ones.
		panel[List] = Ads ("38", "1");
		var button = Play<MainAd> ().reklambuton;
		Assert.Equal ("https://adpanel.example/p/alternatif.png", button.image.sprite.texture.name);
		Assert.Equal ("OpenURL https://adpanel.example/app/alternatif\n", Said ("click MainAd kendireklaminagit"));
	}

	[Fact]
	public void InactiveBannerShowsNoImage () {
		// With the active flag "0", the button stays enabled but shows no image and gets no
		// sprite.
		panel[List] = Ads ("41", "0");
		var button = Play<MainAd> ().reklambuton;
		Assert.Equal ((true, false, null), (button.enabled, button.image.enabled, button.image.sprite));
	}

	/// <summary>
	/// A missing list gives a 404; the other replies have only the header or six fields, one fewer
	/// than Ads writes. In every case the button is disabled and no app number is saved.
	/// </summary>
	[Theory]
	[InlineData (null)] // the download fails
	[InlineData ("reklamlar")]
	[InlineData ("reklamlarö41çaçbçcçdçe")]
	public void BannerIsDisabledByAFailedDownloadOrTooFewFields (string reply) {
		if (reply == null) panel.Remove (List);
		else panel[List] = Encoding.UTF8.GetBytes (reply);
		var button = Play<MainAd> ().reklambuton;
		Assert.False (button.enabled);
		Assert.Equal ("", PlayerPrefs.GetString ("reklamverilenuygulamano"));
	}
}
