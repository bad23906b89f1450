/*
 * Drives the in-game UI by finding scene objects by name, filling them with localized text and
 * toggling canvases, images, buttons and animator triggers for the stats, pause, rating, present,
 * skip-level and end-of-level panels. Awake caches the game controller, which supplies skip-timer
 * and level state. Start wires up the skip-level widgets, and while that panel is open FixedUpdate
 * keeps refreshing it. Each dialog has a visibility flag: opening sets an Appear trigger and
 * enables the canvas a moment later, and closing disables the canvas at once. The AI methods print
 * solver progress into one text field.
 */
using UnityEngine;
using UnityEngine.UI;
using MadLevelManager;
using SmartLocalization;

public class DisplayController : MonoBehaviour {

	/// <summary>
	/// Searches the scene on every access instead of caching the component, so each use costs a
	/// scene lookup.
	/// </summary>
	public static DisplayController instance
	{
		get {
			return FindObjectOfType<DisplayController>();
		}
	}
	
	// Use this for initialization
	void Start () {
		aiOutput = GameObject.Find("ai_result").GetComponent<Text>();
		aiOutput.fontSize = (int) (Screen.height * .05f);

		GameObject.Find("soundButton").GetComponent<Animator>().SetBool("NoShaking" , false);
		GameObject.Find("levelsButton").GetComponent<Animator>().SetBool("NoShaking" , false);
		GameObject.Find("resumeButton").GetComponent<Animator>().SetBool("NoShaking" , false);

		LanguageManager lm = LanguageManager.Instance;
		// The language is switched before any GetTextValue lookup below, so the labels come out in
		// the current language.
		lm.ChangeLanguage(LocalizationManager.getCurrentLanguage());

		skipLevel_skipLevelTimer = GameObject.Find("skipLevelTimer").GetComponent<Text>();
		skipLevel_skipLevelText2 = GameObject.Find("skipLevelText2").GetComponent<Text>();
		skipLevel_internetNotAvaliableWarn = GameObject.Find("internetNotAvaliableWarn" ).GetComponent<Text>();
		GameObject skipLebelButton = GameObject.Find("skipLebelButton");
		skipLevel_skipLebelButton_button = skipLebelButton.GetComponent<Button>();
		skipLevel_skipLebelButton_image = skipLebelButton.GetComponent<Image>();

		Text skipLevelText = GameObject.Find("skipLevelText" ).GetComponent<Text>();
		skipLevelText.text = lm.GetTextValue("too_hard");
		skipLevelText.fontSize = int.Parse(lm.GetTextValue("skip_level_font_size"));
		skipLevel_skipLevelText2.text = lm.GetTextValue("watch_ad_to_skip");
		skipLevel_internetNotAvaliableWarn.text = lm.GetTextValue("internet_must_be_on");
		
		GameObject.Find("rateGameText" ).GetComponent<Text>().text = lm.GetTextValue("rate_game");
		GameObject.Find("presentText" ).GetComponent<Text>().text = lm.GetTextValue("get_present");

		GameObject.Find("presentResultText" ).GetComponent<Text>().text = lm.GetTextValue("have_got_present");

		// Relies on gm having been set in Awake, which Unity runs before Start. The value is read
		// only once, so the timer branch of updateSkipDialogContent uses it as it stood at scene
		// start.
		hasSkippedLevels = gm.hasSkippedLevels();

		updateSkipDialogContent();


	}
	
	void Awake() {
		gm = GmController.instance;
	}
	
	void FixedUpdate () {
		// Refreshing at the fixed-step rate while the skip panel is open keeps its countdown and
		// internet check current.
		if(isSkipLevelPanelVisible()) {
			updateSkipDialogContent();
		}
	}

	
	public void showHideStatsPlanel(bool show) {
		GameObject.Find("ui_canvas").GetComponent<Canvas>().enabled = show;
	}

	

	/// <summary>
	/// Splits seconds into minutes and a zero-padded remainder, and drops the minutes part when it
	/// is zero: 125 gives "2 : 05", 45 gives "45" and 5 gives "05".
	/// </summary>
	private string secToString(long sec) {
		long min = sec / 60;
		sec = sec - (min * 60);
		return (min > 0 ? min.ToString() + " : " : string.Empty) + (sec < 10? "0" + sec: sec.ToString());
	}

	
	/// <summary>
	/// Shows one of three widget groups. The cooldown timer appears when a wait is still running
	/// and a level was already skipped; otherwise an internet warning appears when there is no
	/// connection; otherwise the skip text and button appear.
	/// </summary>
	public void updateSkipDialogContent() {

		long timeLeftToLetSkip = gm.timeLeftToLetSkipLevel;
		if(timeLeftToLetSkip != 0 && hasSkippedLevels) {
			skipLevel_internetNotAvaliableWarn.enabled = false;
			skipLevel_skipLevelText2.enabled = false;
			skipLevel_skipLebelButton_button.enabled = false;
			skipLevel_skipLebelButton_image.enabled = false;

			skipLevel_skipLevelTimer.enabled = true;
			skipLevel_skipLevelTimer.text = secToString(timeLeftToLetSkip);
		}
		else if(Application.internetReachability == NetworkReachability.NotReachable){
			skipLevel_skipLevelTimer.enabled = false;
			skipLevel_internetNotAvaliableWarn.enabled = true;
			skipLevel_skipLevelText2.enabled = false;
			skipLevel_skipLebelButton_button.enabled = false;
			skipLevel_skipLebelButton_image.enabled = false;
		}
		else {
			skipLevel_skipLevelTimer.enabled = false;
			skipLevel_internetNotAvaliableWarn.enabled = false;
			skipLevel_skipLevelText2.enabled = true;
			skipLevel_skipLebelButton_button.enabled = true;
			skipLevel_skipLebelButton_image.enabled = true;
		}
	}

	/// <summary>
	/// Hiding only triggers the animation, and the canvas stays enabled until
	/// onPauseMenuAnimationFinished turns it off.
	/// </summary>
	public void showHidePauseMenu(bool show) {
		GameObject menu = GameObject.Find("pause_canvas");
		if(show) {
			updateSoundButton();
			
			menu.GetComponent<Canvas>().enabled = true;
			menu.GetComponent<Animator>().SetTrigger("show");

			showHideStatsPlanel(false);
		}
		else {
			menu.GetComponent<Animator>().SetTrigger("hide");
		}
	}

	/// <summary>
	/// The pause button shakes only when the canvas is still enabled here, that is, when the menu
	/// was open.
	/// </summary>
	public void onPauseMenuAnimationFinished() {
		GameObject menu = GameObject.Find("pause_canvas");
		showHideStatsPlanel(true);
		
		if(menu.GetComponent<Canvas>().enabled) {
			GameObject.Find("pausetButton").GetComponent<Animator>().SetTrigger("Shake");
		}
		
		menu.GetComponent<Canvas>().enabled = false;

	}


	public void updateSoundButton() {
		Image soundButtonImage = GameObject.Find("soundButton").GetComponent<Image>();
		if(SoundController.instance.soundOn) {
			soundButtonImage.sprite = soundOnButton;
		}
		else {
			soundButtonImage.sprite = soundOffButton;
		}
		
	}

	public bool isAnyPanelVisible() {
		return isSkipLevelPanelVisible() || rateGamePanelVisible || presentPanelVisible || presentResultPanelVisible;
	}

	public bool isSkipLevelPanelVisible() {
		return skipLevelPanelVisible;
	}
	
	/// <summary>
	/// Expects 0 to 5, matching rateStar1 to rateStar5. The confirm button appears on the first
	/// pick after a reset, when currentRate is 0, and is hidden for a pick of 0. For example, 3
	/// checks rateStar1 to rateStar3 and clears 4 and 5.
	/// </summary>
	public void rateGame(int stars) {
		if(currentRate == 0) {
			GameObject confirl = GameObject.Find("rateConfirmlButton");
			confirl.GetComponent<Image>().enabled = true;
			confirl.GetComponent<Button>().enabled = true;
		}
		
		if(stars == 0) {
			GameObject confirl = GameObject.Find("rateConfirmlButton");
			confirl.GetComponent<Image>().enabled = false;
			confirl.GetComponent<Button>().enabled = false;
		}
		
		currentRate = stars;
		
		for(int i = 1; i <= stars; i++) {
			GameObject.Find("rateStar" + i ).GetComponent<Image>().sprite = checkedScoreStart;
		}
		
		for(int i = stars + 1; i <= 5; i++) {
			GameObject.Find("rateStar" + i ).GetComponent<Image>().sprite = uncheckedScoreStart;
		}
	}

	

	/// <summary>
	/// Opening resets the rating to 0, which hides the confirm button. The flag makes repeated
	/// calls do nothing. Invoke finds showRateGamePanel by its name string, so renaming that method
	/// breaks the delayed canvas enable.
	/// </summary>
	public void showHideRateGamePanel(bool show) {
		GameObject dialog = GameObject.Find("RateGamePanel");
		if(show && !rateGamePanelVisible) {
			currentRate = 0;
			rateGame(currentRate);

			rateGamePanelVisible = true;
			dialog.GetComponent<Animator>().SetTrigger("Appear");
			Invoke("showRateGamePanel", 0.01f);
			
		}
		else if(!show && rateGamePanelVisible) {
			rateGamePanelVisible = false;
			dialog.GetComponent<Canvas>().enabled = false;
		}
		
	}

	private void showRateGamePanel() {
		GameObject.Find("RateGamePanel").GetComponent<Canvas>().enabled = true;
	}
	


	public void showHidePresentResultPanel(bool show) {
		GameObject dialog = GameObject.Find("PresentResultPanel");
		if(show && !presentResultPanelVisible) {
			presentResultPanelVisible = true;
			dialog.GetComponent<Animator>().SetTrigger("Appear");
			Invoke("showPresentResultPanel", 0.01f);
		}
		else if(!show && presentResultPanelVisible) {
			presentResultPanelVisible = false;
			dialog.GetComponent<Canvas>().enabled = false;
		}
		
	}

	private void showPresentResultPanel() {
		GameObject.Find("PresentResultPanel").GetComponent<Canvas>().enabled = true;
	}

	
	public void showHidePresentPanel(bool show) {
		GameObject dialog = GameObject.Find("PresentPanel");
		if(show && !presentPanelVisible) {
			presentPanelVisible = true;
			dialog.GetComponent<Animator>().SetTrigger("Appear");
			Invoke("showPresentPanel", 0.01f);
		}
		else if(!show && presentPanelVisible) {
			presentPanelVisible = false;
			dialog.GetComponent<Canvas>().enabled = false;
		}
		
	}
	
	private void showPresentPanel() {
		GameObject.Find("PresentPanel").GetComponent<Canvas>().enabled = true;
	}

	
	
	/// <summary>
	/// Content is refreshed first, so the panel opens in the right timer, warning or button state.
	/// </summary>
	public void showHideSkipLevelPanel(bool show) {
		GameObject dialog = GameObject.Find("SkipLevelPanel");
		if(show && !skipLevelPanelVisible) {
			updateSkipDialogContent();

			skipLevelPanelVisible = true;
			dialog.GetComponent<Animator>().SetTrigger("Appear");
			Invoke("showSkipLevelPanel", 0.01f);
		}
		else if(!show && skipLevelPanelVisible) {
			skipLevelPanelVisible = false;
			dialog.GetComponent<Canvas>().enabled = false;
		}
	}
	
	private void showSkipLevelPanel() {
		GameObject.Find("SkipLevelPanel").GetComponent<Canvas>().enabled = true;
	}







	/// <summary>
	/// A starsCount outside 0 to 3 throws before anything changes. The three moves arguments label
	/// the star holders, and the holder matching the earned count jumps: 2 stars spins fs1 and fs2
	/// and makes starHolder2 jump.
	/// </summary>
	public void showEndDialog(bool win, int starsCount, int currentMovesCount, int threeStrarsMoves, int twoStrarsMoves, int oneStrarsMoves, bool isEndLevel) {
		if(starsCount < 0 || starsCount > 3) {
			throw new System.Exception("Wrong stars number");
		}
		
		showHideStatsPlanel(false);
		
		Image star1 = GameObject.Find("fs1").GetComponent<Image>();
		Image star2 = GameObject.Find("fs2").GetComponent<Image>();
		Image star3 = GameObject.Find("fs3").GetComponent<Image>();
		
		Animator anim1 = star1.gameObject.GetComponent<Animator>();
		Animator anim2 = star2.gameObject.GetComponent<Animator>();
		Animator anim3 = star3.gameObject.GetComponent<Animator>();
		
		star1.sprite = uncheckedScoreStart;
		star2.sprite = uncheckedScoreStart;
		star3.sprite = uncheckedScoreStart;
		
		if(starsCount > 0) {
			anim1.SetTrigger("Spin");
			star1.sprite = checkedWinStart;
		}
		if(starsCount > 1) {
			anim2.SetTrigger("Spin");
			star2.sprite = checkedWinStart;
		}
		if(starsCount > 2) {
			anim3.SetTrigger("Spin");
			star3.sprite = checkedWinStart;
		}
		
		GameObject starsHolder1 = GameObject.Find("starHolder1");
		GameObject starsHolder2 = GameObject.Find("starHolder2");
		GameObject starsHolder3 = GameObject.Find("starHolder3");
		
		starsHolder1.GetComponentInChildren<Text>().text = oneStrarsMoves.ToString();
		starsHolder2.GetComponentInChildren<Text>().text = twoStrarsMoves.ToString();
		starsHolder3.GetComponentInChildren<Text>().text = threeStrarsMoves.ToString();
		
		if(starsCount == 1) {
			starsHolder1.GetComponent<Animator>().SetTrigger("Jump");
		}
		else if(starsCount == 2) {
			starsHolder2.GetComponent<Animator>().SetTrigger("Jump");
		}
		else if(starsCount == 3) {
			starsHolder3.GetComponent<Animator>().SetTrigger("Jump");
		}
		
		LanguageManager lm = LanguageManager.Instance;
		
		GameObject movesTetBoxLabel = GameObject.Find("fMovesTextBoxLabel");
		movesTetBoxLabel.GetComponent<Text>().text = lm.GetTextValue("win_moves");
		
		GameObject movesTetBox = GameObject.Find("fMovesTextBox");
		movesTetBox.GetComponent<Text>().text = currentMovesCount.ToString();
		
		GameObject nextLevelButton = GameObject.Find("winNextLevelButton");
		
		if(!win) {
			GameObject.Find("winStrip").GetComponent<Image>().color = new Color(1f, 29f / 255f, 29f / 255f);
			
			Text text = GameObject.Find("loseSign").GetComponent<Text>();
			text.enabled = true;
			text.text = lm.GetTextValue("lose_sign");
			text.fontSize = int.Parse(lm.GetTextValue("lose_sign_font_size"));
			
			star1.enabled = false;
			star2.enabled = false;
			star3.enabled = false;
		}
		
		// On the last level the button is destroyed. It shakes when the level is won or was
		// completed earlier. Otherwise it is hidden, and the ram button is shown instead when
		// gm.showRam is set.
		if(isEndLevel) {
			Destroy(nextLevelButton);
		}
		else if(win || MadLevelProfile.IsCompleted(MadLevel.currentLevelName)) {
			nextLevelButton.GetComponent<Animator>().SetBool("NoShaking" , false);
		}
		else {
			nextLevelButton.GetComponent<Button>().enabled = false;
			nextLevelButton.GetComponent<Image>().enabled = false;
			if(gm.showRam) {
				GameObject ramButton = GameObject.Find("ram_button_fs");
				ramButton.GetComponent<Button>().enabled = true;
				ramButton.GetComponent<Image>().enabled = true;
			}
		}
		
		
		
		GameObject.Find("NextLevelPanel").GetComponent<Animator>().SetTrigger("Appear");
		Invoke("showNextLevelPanel", 0.01f);
	}
	
	private void showNextLevelPanel() {
		GameObject.Find("NextLevelPanel").GetComponent<Canvas>().enabled = true;
	}
	
	// call from button
	public void loadNextLevel() {
		GmController gm = GmController.instance;
		// Uses the same condition that decides whether the end dialog's next-level button is
		// active; otherwise the one-star holder shakes.
		if(gm.win || MadLevelProfile.IsCompleted(MadLevel.currentLevelName)) {
			gm.loadNextLevel();
		}
		else {
			GameObject.Find("starHolder1").GetComponent<Animator>().SetTrigger("Shake");
		}
	}
	
	
	public void displayMoves(int currentMovesCount, int starsCount, int minMoves, int twoStartsMoves) {
		Image star1 = GameObject.Find("s1").GetComponent<Image>();
		Image star2 = GameObject.Find("s2").GetComponent<Image>();
		Image star3 = GameObject.Find("s3").GetComponent<Image>();
		
		star1.sprite = uncheckedScoreStart;
		star2.sprite = uncheckedScoreStart;
		star3.sprite = uncheckedScoreStart;
		
		if(starsCount < 0 || starsCount > 3) {
			throw new System.Exception("Wrong stars number");
		}
		
		if(starsCount > 0) {
			star1.sprite = checkedScoreStart;
		}
		if(starsCount > 1) {
			star2.sprite = checkedScoreStart;
		}
		if(starsCount > 2) {
			star3.sprite = checkedScoreStart;
		}
		
		string movesText = currentMovesCount > 999 ? "-" : currentMovesCount.ToString();
		GameObject.Find("movesTextBox").GetComponent<Text>().text = movesText;
		// The total label shows one less than minMoves, for example 8 for a minMoves of 9.
		GameObject.Find("movesTotalTextBox").GetComponent<Text>().text = (minMoves - 1).ToString();
		// The alarm is on while the move count exceeds the two-star limit: 11 moves with
		// twoStartsMoves 10 turns it on, and 10 moves does not.
		GameObject.Find("movesBg").GetComponent<Animator>().SetBool("alarm" , (currentMovesCount > twoStartsMoves));
	}

	/// <summary>
	/// Minutes and seconds are padded but hours are not, and Floor drops the fraction: 3725.5 gives
	/// 1:02:05.
	/// </summary>
	private string formatTime(float time) {
		int hours = (int)Mathf.Floor(time / (60 * 60));
		int minutes = (int)Mathf.Floor((time - hours * 60 * 60) / 60);
		int seconds = (int)Mathf.Floor(time - hours * 60 * 60 - minutes * 60);
		return hours + ":" + (minutes < 10 ? "0" + minutes : minutes.ToString()) + ":" + (seconds < 10 ? "0" + seconds : seconds.ToString());
	}
	
	public void displayAiNoResult(Ai ai) {
		aiOutput.text = formatTime(ai.time) + " Not resolved in " + ai.maxAllowedMoves + " m";
	}
	
	public void displayAiResult(Ai ai) {
		aiOutput.text = formatTime(ai.time) + " Resolved in " + ai.result.Count + " m";
		foreach(Directions dir in ai.result) {
			aiOutput.text = aiOutput.text + "\n" + dir;
		}
	}
	
	/// <summary>
	/// progress is shown plus one against maxProgress, so progress 49 of 200 prints 25.00 % and
	/// 50/200. An estimatedFinishTime of 0 omits the time-left line, and a null result prints "not
	/// resolved".
	/// </summary>
	public void displayAiResultInProgress(Ai ai) {
		string text = formatTime(ai.time) + " Working... \n" + 
			"Progress : " + ((float) (ai.progress + 1) * 100 / ai.maxProgress).ToString("0.00") + " %\n" +
			(ai.progress + 1) + "/" + ai.maxProgress + "\n";
		if(ai.estimatedFinishTime != 0) {
			text += "Time left : " + formatTime(ai.estimatedFinishTime) + "\n";
		}
		if(ai.result == null) {
			text += "not resolved";
		}
		else {
			text += "resolved " + ai.result.Count + " m";
			foreach(Directions dir in ai.result) {
				text += "\n" + dir;
			}
		}
		
		aiOutput.text = text;
	}

	/// <summary>
	/// Picks one of three word forms by the last digits after taking the value mod 100. Values 11
	/// to 19 use endArray[2]; otherwise a last digit of 1 uses [0], 2 to 4 use [1], and any other
	/// digit uses [2]. So 21 gives [0], 23 gives [1] and 112 gives [2]. Negative values always get
	/// [2], because the C# remainder keeps the sign.
	/// </summary>
	public static string getNumEnding (int value, string[] endArray) {
		value %= 100;
		if (value >= 11 && value <= 19) {
			return(endArray[2]);
		}
		else {
			string returning;
			int i = value % 10;
			switch (i)
			{
			case (1):
				returning = (endArray[0]);
				break;
			case (2):
			case (3):
			case (4):
				returning = (endArray[1]);
				break;
			default:
				returning = (endArray[2]);
				break;
			}
			return returning;
		}
	}


	
	private Text aiOutput;

	private GmController gm;

	/// <summary>
	/// The showHide methods read these flags, so a repeated show or hide call does nothing.
	/// </summary>
	private bool skipLevelPanelVisible;
	private bool rateGamePanelVisible;
	private bool presentPanelVisible;
	private bool presentResultPanelVisible;

	/// <summary>
	/// Found once in Start; updateSkipDialogContent switches them between the timer, warning and
	/// button states.
	/// </summary>
	private Text skipLevel_skipLevelTimer;
	private Text skipLevel_internetNotAvaliableWarn;
	private Text skipLevel_skipLevelText2;
	private Button skipLevel_skipLebelButton_button;
	private Image skipLevel_skipLebelButton_image;

	public Sprite soundOnButton;
	public Sprite soundOffButton;
	
	public Sprite uncheckedScoreStart;
	public Sprite checkedScoreStart;
	public Sprite checkedWinStart;
	
	/// <summary>
	/// 0 means no stars have been picked yet; rateGame uses it to decide when to show the confirm
	/// button.
	/// </summary>
	public int currentRate = 0;

	private bool hasSkippedLevels;
}
