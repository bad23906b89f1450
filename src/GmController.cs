/*
 * Runs one puzzle level. In AI mode a static Ai solver takes one step per frame; otherwise player
 * moves go through moveFigures, and MovableFigureController.onFiguresMoved calls back here. The
 * move total picks a 0–3 star rating. A level is lost once moves pass the one-star limit, and won
 * when checkIfGameEnded finds no two figures sharing a type. Pause, the help animation, the
 * rate/present/skip dialogs, ads and analytics hang off these states. PlayerPrefs and the level
 * profile store skip times, ratings, stars and the level to resume, and static fields carry state
 * across scene reloads.
 */
using System;
using UnityEngine;
using MadLevelManager;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SmartLocalization;
using GoogleMobileAds.Api;

public class GmController : MonoBehaviour {
	/// <summary>
	/// Used only when the static AI is first created. Later scenes reuse that instance, so changing
	/// this value afterwards has no effect on it.
	/// </summary>
	public int maxMovesForAi = 4;
	/// <summary>
	/// Counts consecutive restarts of the same uncompleted level, as tracked by handleLoseCounter
	/// together with lastLevelName. Being static, it survives the scene reload that a restart
	/// performs.
	/// </summary>
	private static int loseSequence = 0;
	public Bounds moveBounds;
	public AudioClip winSound;
	public AudioClip duckLose;
	/// <summary>
	/// Chance that a loss plays the duck sound instead of the win sound, and only when
	/// PresentManager reports a duck on the field.
	/// </summary>
	private float duckLoseSoundProbability = 0.2f;

	public InterstitialAdPlugin interstitialAd;
	public BannerAdPlugin bannerAd;

	private AudioSource winSoundAudioSourse;
	private AudioSource duckLoseAudioSourse;

	/// <summary>
	/// Static so solver progress survives scene reloads; Start creates it only once.
	/// </summary>
	private static Ai AI = null;
	public bool letAiWork = false;

	/// <summary>
	/// With the defaults 10, 1.0, 1.5 and 2.0, the three-, two- and one-star limits come out as 10,
	/// 15 and 20 moves.
	/// </summary>
	public int bestMovesCount = 10;
	public float threeStrarsCof = 1.0f;
	public float twoStrarsCof = 1.5f;
	public float oneStrarsCof = 2.0f;
	/// <summary>
	/// All timeouts are in seconds, compared with DateTime.Now.Ticks / TimeSpan.TicksPerSecond
	/// (whole seconds). 90*60 = 5400 s.
	/// </summary>
	private long skipLevelTimeOut = 90*60;
	private long rateGameTimeOut = 72*60*60; // 3 days
	private long presentTimeOut = 24*60*60; // one day

	private int currentMovesCount = 0;

	/// <summary>
	/// Set by initFigures and cleared in OnDestroy; Update does nothing until the field has been
	/// initialised.
	/// </summary>
	public static volatile bool initGameObject = false;
	public static bool readyToInitGameObject = false;

	private volatile bool _pause = false;
	private bool _gameEnded = false;
	private bool helpEnabled = false;

	public bool win {
		get;
		private set;
	}

	public bool gameEnded {
		get { return _gameEnded; }
	}

	/// <summary>
	/// Seconds until skipping is allowed again, counted from the "lastSkip" timestamp that
	/// skipLevel writes; 0 if no skip was ever stored. Example: last=1000, now=3000 gives
	/// 1000+5400-3000 = 3400; results below zero clamp to 0.
	/// </summary>
	public long timeLeftToLetSkipLevel {
		get {
			long last = long.Parse (PlayerPrefs.GetString ("lastSkip", "0"));
			if (last == 0) {
				return 0;
			}
			long now = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
			long diff = Math.Max(0L, last + skipLevelTimeOut - now);
			Debug.Log (diff + " | " + now + " |  | " + (last + skipLevelTimeOut));
			return diff;
		}
	}

	/// <summary>
	/// skipLevel sets the "skipped" flag and updateStartCount clears it when that level is later
	/// won, so this reports levels skipped but not yet beaten.
	/// </summary>
	public bool hasSkippedLevels() {
		List<string> skippedLevelNames = MadLevelManager.MadLevelProfile.GetLevelNames ();
		for (int i = 0; i < skippedLevelNames.Count; i++) {
			if (MadLevelManager.MadLevelProfile.GetLevelBoolean (skippedLevelNames [i], "skipped")) {
				return true;
			}
		}
		return false;
	}

	private static string lastLevelName = null;
	/// <summary>
	/// Starting the level sets nothing here. The first restart records the level with a count of 0
	/// and the second raises it to 1, so the button appears from the third attempt on.
	/// </summary>
	public bool showRam {
		get { 
			return loseSequence >= 1 && MadLevel.currentLevelName == lastLevelName 
				&& showRamIngoringTries;
		}
	}

	public bool showRamIngoringTries {
		get { 
			return !MadLevelManager.MadLevelProfile.IsCompleted (MadLevel.currentLevelName) 
				&& MadLevel.currentLevelName != MadLevel.FindLastLevelName (MadLevel.Type.Level);
		}
	} 

	/// <summary>
	/// Throws unless bestMovesCount ≥ 1, threeStrarsCof ≥ 1 and the three coefficients strictly
	/// increase; for example 1.0, 1.5, 1.5 throws.
	/// </summary>
	public static void validateMovesCountparameters (int bestMovesCount, float threeStrarsCof, float twoStrarsCof, float oneStrarsCof) {
		if (bestMovesCount < 1) {
			throw new Exception ("'bestMovesCount' can't be less than 1");
		}
		if (threeStrarsCof < 1.0f) {
			throw new Exception ("'threeStrarsCof' can't be less than 1");
		}
		if (twoStrarsCof <= threeStrarsCof || oneStrarsCof <= twoStrarsCof) {
			throw new Exception ("Wrong star cof parameter");
		}
	}

	public bool pause {
		get { return _pause; }
	}
		
	/// <summary>
	/// Searches the scene on every access and returns null when no controller exists.
	/// </summary>
	static public GmController instance {
   	    get { return FindObjectOfType<GmController>();}
	}

	void Start() {
		// In AI mode the player is locked out and the panel shows the solver state: finished with
		// a result, finished without one, or still running.
		if (letAiWork) {
			if (AI == null) {
				AI = new Ai (maxMovesForAi);
			}
			Application.runInBackground = true;
			GameObject.Find ("ai_canvas").GetComponent<Canvas> ().enabled = true;
			disableControls ();

			if (AI.done) {
				if (AI.result == null) {
					DisplayController.instance.displayAiNoResult (AI);
				} else {
					DisplayController.instance.displayAiResult (AI);
				}
			} else {
				DisplayController.instance.displayAiResultInProgress (AI);
			}
		} else {
			// This subscription to a static event must be removed, as OnDestroy and
			// onLevelCompleted do, so a destroyed controller stops receiving moves.
			MovableFigureController.onFiguresMoved += onFiguresMoved;
			winSoundAudioSourse = SoundController.instance.addAudio (gameObject, winSound, false, false);
			duckLoseAudioSourse = SoundController.instance.addAudio (gameObject, duckLose, false, false);
			if (isFirstLevel ()) {
				enableHelp ();
			}

			if (showRam) {
				GameObject ramButton = GameObject.Find ("ram_button");
				ramButton.GetComponent<Button> ().enabled = true;
				ramButton.GetComponent<Image> ().enabled = true;
			}
		}
		// Runs before displayMoves so the star parameters are validated before the limits are
		// shown.
		loadSavedLevel ();
		// oneStarMovesCount + 1 is the first move count that onFiguresMoved treats as a loss.
		DisplayController.instance.displayMoves (currentMovesCount, calcStartsCount (), oneStarMovesCount + 1, twoStarsMovesCount); 
		// Figure joining is deferred by a short Invoke rather than done inside Start.
		Invoke ("initFigures", 0.01f);

		interstitialAd.RequestInterstitial();
		interstitialAd.RequestSkipLevelInterstitial();

		GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
		googleAnalytics.LogEvent ("StartLevel", MadLevel.currentLevelName, string.Empty, 0);

		// Both run at the same delay. Whichever opens its panel first makes isAnyPanelVisible
		// true, so the other returns without showing.
		Invoke ("showRateGameDialog", 1f);
		Invoke ("showPresentDialog", 1f);
	}

	private void loadSavedLevel() {
		int levelId = 0;
		// A numeric MadLevel argument selects an XML level built by XmlLevelBuilder; any other
		// argument keeps the scene's layout as it is.
		if (int.TryParse (MadLevel.arguments, out levelId)) {
			XmlLevelBuilder builder = new XmlLevelBuilder (Path.GetFileNameWithoutExtension (LevelBuilderGenerator.generateFileName (levelId)));
			builder.buildLevel ();
		}
		validateMovesCountparameters (bestMovesCount, threeStrarsCof, twoStrarsCof, oneStrarsCof);
	}

	public bool isFirstLevel() {
		return "Level 1".Equals (MadLevel.currentLevelName);
	}

	public void enableHelp() {
		helpEnabled = true;
		GameObject handPointer = GameObject.Find ("handPointer");
		Animator animator = handPointer.GetComponent<Animator> ();
		animator.SetBool ("Left", true);
		animator.enabled = true;
	}

	/// <summary>
	/// helpEnabled keeps pause and resume from restarting the pointer animation after help was
	/// turned off.
	/// </summary>
	public void pauseHelp() {
		if (helpEnabled) {
			GameObject handPointer = GameObject.Find ("handPointer");
			Animator animator = handPointer.GetComponent<Animator> ();
			animator.enabled = false;
		}
	}

	public void resumeHelp() {
		if (helpEnabled) {
			GameObject handPointer = GameObject.Find ("handPointer");
			Animator animator = handPointer.GetComponent<Animator> ();
			animator.enabled = true;
		}
	}

	/// <summary>
	/// Hides every sprite under the pointer and fires the Exit trigger, instead of only stopping
	/// the animator.
	/// </summary>
	public void disableHelp() {
		helpEnabled = false;
		GameObject handPointer = GameObject.Find ("handPointer");
		Array.ForEach (handPointer.GetComponentsInChildren<SpriteRenderer>(), e => e.enabled = false);
		Animator animator = handPointer.GetComponent<Animator> ();
		animator.SetBool ("Left", false);
		animator.SetTrigger ("Exit");
	}

	public void initFigures() {
		FigureController.tryToJoinFigures ();
		FigureController.tryToJoinFigures ();
		PresentManager.instance.afterFieldInitialized ();
		// Set last so Update, and with it AI steps and Escape handling, starts only after the
		// field is joined.
		initGameObject = true;
	}

	/// <summary>
	/// The +2 floors keep the limits apart when coefficients are close: best 4 with 1.0, 1.2, 1.4
	/// gives 4, max(4,6)=6 and max(5,8)=8.
	/// </summary>
	public int oneStarMovesCount {
		get { return Math.Max((int)(oneStrarsCof * bestMovesCount), twoStarsMovesCount + 2); }
	}

	public int twoStarsMovesCount {
		get { return Math.Max((int)(twoStrarsCof * bestMovesCount), threeStarsMovesCount + 2); }
	}

	public int threeStarsMovesCount {
		get { return (int)(threeStrarsCof * bestMovesCount); }
	}

	/// <summary>
	/// With limits 10/15/20, 12 moves give 2 stars, 20 give 1 and 21 give 0.
	/// </summary>
	public int calcStartsCount() {
		if (currentMovesCount <= threeStarsMovesCount) {
			return 3;
		}
		if (currentMovesCount <= twoStarsMovesCount) {
			return 2;
		}
		if (currentMovesCount <= oneStarMovesCount) {
			return 1;
		}
		return 0;
	}

	public void disableControls() {
		this.GetComponent<ControlsController> ().disableControl = true;
	}

	public void toggleSound() {
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		SoundController.instance.toggleSound ();
		DisplayController.instance.updateSoundButton ();
	}

	public void enableControls() {
		// Refuses after the game ends, so closing a dialog cannot re-enable input on a finished
		// level.
		if (!_gameEnded) {
			this.GetComponent<ControlsController> ().disableControl = false;
		}
	}

	public void pauseGame() {
		pauseGame(true);
	}

	/// <summary>
	/// The sound flag is false only for OnApplicationPause. The guard makes repeat calls no-ops
	/// while already paused or after the game has ended.
	/// </summary>
	private void pauseGame(bool sound) {
		Debug.Log ("Pause");
		if (!_pause && !_gameEnded) {
			if (sound) {
				GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
			}
			ShowBanner ();
			_pause = true;
			pauseHelp ();
			disableControls ();
			DisplayController.instance.showHidePauseMenu (true);
		}
	}

	public void resumeGame() {
		Debug.Log ("Resume");
		if (_pause && !_gameEnded) {
			GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
			StopBanner ();
			resumeHelp ();
			enableControls ();
			DisplayController.instance.showHidePauseMenu (false);
			_pause = false;
		}
	}

	public void openSelectLevelScene() {
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		StopBanner ();
		Application.LoadLevel (MadLevel.currentGroupName);
	}

	/// <summary>
	/// Counts the restart as a loss for the ram streak. The interstitial plugin then reloads the
	/// scene, either after its ad closes or at once if no ad is shown.
	/// </summary>
	public void restartLevel() {
		handleLoseCounter (false);

		GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
		googleAnalytics.LogEvent ("RestartLevel", MadLevel.currentLevelName, string.Empty, 0);

		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		StopBanner ();
		interstitialAd.ShowInterstitialAndRestartLevel ();
	}

	/// <summary>
	/// Resetting initGameObject makes the next scene's Update wait for its own initFigures. In AI
	/// mode nothing was subscribed, so there is nothing to remove.
	/// </summary>
	private void OnDestroy() {
		StopBanner ();
		initGameObject = false;

		if (!letAiWork) {
			MovableFigureController.onFiguresMoved -= onFiguresMoved;
		}
	}

	private void Update() {
		if (!initGameObject) {
			return;
		}
		// The solver advances one makeMove per frame until it reports done.
		if (letAiWork && !AI.done) {
			AI.makeMove ();
		}

		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (_pause && !_gameEnded) {
				resumeGame();
			} else {
				pauseGame();
			}
		} 
	}

	/// <summary>
	/// Pauses silently when the app is backgrounded, unless the game has ended or a panel is
	/// already showing.
	/// </summary>
	void OnApplicationPause() {
		if (!_gameEnded && !DisplayController.instance.isAnyPanelVisible ()) {
			pauseGame (false);
		}
	}

	/// <summary>
	/// The loss check comes first, so a move past the one-star limit loses even if it would also
	/// finish the puzzle.
	/// </summary>
	public void onFiguresMoved(Directions direction) {
		if (currentMovesCount > oneStarMovesCount) {
			onLevelCompleted (false);
		} else if (checkIfGameEnded ()) {
			onLevelCompleted (true);
		} 
	}

	private void onLevelCompleted(bool win) {
		// Unsubscribes first so further move events cannot complete the level twice.
		MovableFigureController.onFiguresMoved -= onFiguresMoved;
		_gameEnded = true;
		this.win = win;
		if (!win && UnityEngine.Random.Range (0f, 1f) <= duckLoseSoundProbability && PresentManager.instance.isDuckOnField ()) {
			duckLoseAudioSourse.Play ();
		} else {
			winSoundAudioSourse.Play ();
		}
		disableControls ();

		GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
		if (win) {
			MadLevelManager.MadLevelProfile.SetCompleted (MadLevel.currentLevelName, true);
			int starCount = calcStartsCount ();
			updateStartCount (starCount);
			googleAnalytics.LogEvent ("LevelCompleted", MadLevel.currentLevelName, "stars=" + starCount, 0);
			// A win shows its dialog after 0.7 s, while a loss shows it at once.
			Invoke ("showWinDialog", 0.7f);
		} else {
			googleAnalytics.LogEvent ("LevelLose", MadLevel.currentLevelName, string.Empty, 0);
			showLoseDialog ();
		}
	}
		
	/// <summary>
	/// Prompts only with more than 2 completed levels, a stored rating below 4 and at least
	/// rateGameTimeOut since the last prompt. The time is saved when the panel opens, so a
	/// dismissed prompt also waits three days.
	/// </summary>
	public void showRateGameDialog() {
		DisplayController display = DisplayController.instance;
		if (!pause && !_gameEnded && !display.isAnyPanelVisible () && Application.internetReachability != NetworkReachability.NotReachable) {
			int completedCount = new MadLevelQuery().CountCompleted();
			if (completedCount <= 2) {
				return;
			}
			int userRate = PlayerPrefs.GetInt ("USER_RATE", 0);
			if (userRate >= 4) {
				return;
			}
			long lastTime = long.Parse (PlayerPrefs.GetString ("LAST_RATE_TIME", "0"));
			if (lastTime != 0) {
				long nextTime = lastTime + rateGameTimeOut;
				if (nextTime > DateTime.Now.Ticks / TimeSpan.TicksPerSecond) {
					return;
				}
			}
			PlayerPrefs.SetString ("LAST_RATE_TIME", (DateTime.Now.Ticks / TimeSpan.TicksPerSecond).ToString());
			disableControls ();
			display.showHideRateGamePanel (true);
		}
	}


	/// <summary>
	/// Needs more than 3 completed levels, an unopened duck with water blocks available, a day
	/// since the last offer and Android SDK 15 or later. The timestamp is saved only when the panel
	/// is actually shown.
	/// </summary>
	public void showPresentDialog() {
		DisplayController display = DisplayController.instance;
		if (!pause && !_gameEnded && !display.isAnyPanelVisible () && Application.internetReachability != NetworkReachability.NotReachable) {
			int completedCount = new MadLevelQuery().CountCompleted();
			if (completedCount <= 3) {
				return;
			}
			PresentManager presentManager = PresentManager.instance;
			if (presentManager.isDuckOpened () || presentManager.getWaterBlocksForDuck () == null) {
				return;
			}
			long lastTime = long.Parse (PlayerPrefs.GetString ("LAST_PRESENT_TIME", "0"));
			if (lastTime != 0) {
				long nextTime = lastTime + presentTimeOut;
				if (nextTime > DateTime.Now.Ticks / TimeSpan.TicksPerSecond) {
					return;
				}
			}
			if (AndroidUtils.getSDKInt () >= 15) {
				PlayerPrefs.SetString ("LAST_PRESENT_TIME", (DateTime.Now.Ticks / TimeSpan.TicksPerSecond).ToString());
				disableControls ();
				DisplayController.instance.showHidePresentPanel (true);
			}
		}
	}

	public void showPresentResultDialog() {
		disableControls ();
		DisplayController.instance.showHidePresentResultPanel (true);
	}


	public void hideRateGameDialog() {
		enableControls ();
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		DisplayController.instance.showHideRateGamePanel (false);
	}

	public void hidePresentDialog() {
		enableControls ();
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		DisplayController.instance.showHidePresentPanel (false);
	}

	public void hidePresentResultDialog() {
		enableControls ();
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		DisplayController.instance.showHidePresentResultPanel (false);
	}

	public void showSkipLevelDialog() {
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		disableControls ();
		DisplayController.instance.showHideSkipLevelPanel (true);
	}

	public void hideSkipLevelDialog() {
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		DisplayController.instance.showHideSkipLevelPanel (false);
		enableControls ();
	}

	/// <summary>
	/// The rating is saved before the check, so a 4 or 5 opens the store page and also stops all
	/// future rate prompts.
	/// </summary>
	public void sendRateGameRequest() {
		DisplayController display = DisplayController.instance;
		GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
		googleAnalytics.LogEvent ("Rate Game (New)", display.currentRate.ToString (), string.Empty, 0);
		hideRateGameDialog ();
		PlayerPrefs.SetInt ("USER_RATE", display.currentRate);
		if (display.currentRate >= 4) {
			Application.OpenURL (Utils.GOOGLE_PLAY_URL);
		}
	}

	/// <summary>
	/// When the skip-level ad is loaded, the skip happens only once that ad closes, through the
	/// plugin's closing handler; otherwise it happens now.
	/// </summary>
	public void skipLevelOrShowInterstitial() {
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		if (interstitialAd.IsSkipLevelLoaded ()) {
			interstitialAd.ShowSkipLevelInterstitial ();
		} else {
			skipLevel ();
		}
	}

	/// <summary>
	/// Marks the level completed and skipped, clears lastLevelName to end the restart streak, and
	/// saves the next level as the resume point before loading it.
	/// </summary>
	public void skipLevel() {
		DisplayController display = DisplayController.instance;
		if (display.isSkipLevelPanelVisible ()) {
			display.showHideSkipLevelPanel (false);
		}
		PlayerPrefs.SetString ("lastSkip", (DateTime.Now.Ticks / TimeSpan.TicksPerSecond).ToString());
		GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
		googleAnalytics.LogEvent ("SkipLevel", MadLevel.currentLevelName, string.Empty, 0);
		MadLevelManager.MadLevelProfile.SetCompleted (MadLevel.currentLevelName, true);
		MadLevelManager.MadLevelProfile.SetLevelBoolean (MadLevel.currentLevelName, "skipped", true);
		lastLevelName = null;
		StopBanner ();
		PlayerPrefs.SetString ("last_level", MadLevel.GetNextLevelName ()); 
		MadLevel.LoadNext (MadLevel.Type.Level);
	}

	private void showWinDialog() {
		showEndDialog (true);
	}

	private void showLoseDialog() {
		showEndDialog (false);
	}

	/// <summary>
	/// Only restartLevel calls this, always with false. Example: two restarts of uncompleted "Level
	/// 5" set lastLevelName to it with count 0, then raise the count to 1. A completed level clears
	/// the tracking.
	/// </summary>
	private void handleLoseCounter(bool win) {
		if (!win && !MadLevelManager.MadLevelProfile.IsCompleted(MadLevel.currentLevelName)) {
			if (MadLevel.currentLevelName == lastLevelName) {
				loseSequence += 1;
			} else {
				loseSequence = 0;
				lastLevelName = MadLevel.currentLevelName;
			}
		} else {
			lastLevelName = null;
		}
	}

	private void showEndDialog(bool win) {
		ShowBanner ();
		bool lastLevel = !MadLevel.HasNext (MadLevel.Type.Level);
		DisplayController.instance.showEndDialog (win, calcStartsCount (), currentMovesCount, threeStarsMovesCount, twoStarsMovesCount, oneStarMovesCount, lastLevel);
	}

	/// <summary>
	/// A formerly skipped level only has its flag cleared, since skipLevel already moved
	/// "last_level" past it. Star flags are only ever set, so a 1-star replay keeps an earlier 3.
	/// </summary>
	private void updateStartCount(int starsCount) {
		string currentLevelName = MadLevel.currentLevelName;
		string nextLevelName = MadLevel.GetNextLevelName();
		if (MadLevelProfile.GetLevelBoolean (currentLevelName, "skipped")) {
			MadLevelProfile.SetLevelBoolean (currentLevelName, "skipped", false);
		} else if (nextLevelName != null && !MadLevelProfile.IsCompleted (nextLevelName)) {
			PlayerPrefs.SetString ("last_level", nextLevelName);
		}
		if (MadLevelProfile.GetLevelBoolean (currentLevelName, "star_1") || starsCount > 0) {
			MadLevelProfile.SetLevelBoolean (currentLevelName, "star_1", true);
		}
		if (MadLevelProfile.GetLevelBoolean (currentLevelName, "star_2") || starsCount > 1) {
			MadLevelProfile.SetLevelBoolean (currentLevelName, "star_2", true);
		}
		if (MadLevelProfile.GetLevelBoolean (currentLevelName, "star_3") || starsCount > 2) {
			MadLevelProfile.SetLevelBoolean (currentLevelName, "star_3", true);
		}
	}
		
	public void moveFigures(Directions direction) {
		// Counted before the move is tried and taken back if MovableFigureController reports that
		// nothing moved.
		currentMovesCount += 1;
		if (!MovableFigureController.moveFigures (direction)) {
			currentMovesCount -= 1;
		}
		DisplayController.instance.displayMoves (currentMovesCount, calcStartsCount(), oneStarMovesCount + 1, twoStarsMovesCount);

		if (currentMovesCount == 1 && isFirstLevel()) {
			disableHelp ();
		}
	}

	public void loadNextLevel() {
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		StopBanner ();
		interstitialAd.ShowInterstitialAndLoadNextLevel ();
	}

	public void quitGame() {
		Application.Quit();
	}
		
	/// <summary>
	/// Looks only at "figure" objects that have children and a type other than none; a type seen
	/// twice means not finished, e.g. A, B, A returns false at the second A. Throws if no typed
	/// figure is found.
	/// </summary>
	public bool checkIfGameEnded() {
		GameObject[] figureObjects = GameObject.FindGameObjectsWithTag ("figure");
		HashSet<Types> foundTypes = new HashSet<Types> ();
		foreach (GameObject f in figureObjects) {
			if (f.transform.childCount == 0) {
				continue;
			}
			Types type = f.GetComponent<FigureController> ().type;
			if (type == Types.none) {
				continue;
			}
			if (foundTypes.Contains (type)) {
				return false;
			}
			foundTypes.Add (type);
		}
		if (foundTypes.Count == 0) {
			throw new UnityException ("No types");
		}
		return true;
	}

	/// <summary>
	/// The null checks let scenes without a banner plugin use the same pause and end-dialog paths.
	/// </summary>
	private void ShowBanner() {
		if (bannerAd != null) {
			bannerAd.RequestBanner (AdPosition.Top);
		}
	}

	private void StopBanner() {
		if (bannerAd != null) {
			bannerAd.StopBanner ();
		}
	}
}
