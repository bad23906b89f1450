/*
 * Main menu: Escape quits, the sound button toggles audio and swaps its sprite, and the levels
 * button opens "GroupsLevel". Clicking the menu object triggers the start button's "Pressed"
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using MadLevelManager;

public class MainMenu : MonoBehaviour
{
	
	public Sprite soundOnButton;
	public Sprite soundOffButton;
	
	void Start ()
	{
		updateSoundButton ();
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			gameQuit ();
		}
	}
	
	public void gameQuit ()
	{
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		Application.Quit ();
	}

	public void toggleSound()
	{
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		SoundController.instance.toggleSound ();
		updateSoundButton ();
	}
	
	public void openLevelsScreen()
	{
		GameObject.Find ("EventSystem").GetComponent<AudioManager> ().playAudioButtonClicked ();
		Application.LoadLevel ("GroupsLevel");
	}


	private void updateSoundButton() {
		Image image = GameObject.Find ("sound_button").GetComponent<Image> ();
		if (SoundController.instance.soundOn) {
			image.sprite = soundOnButton;
		} else {
			image.sprite = soundOffButton;
		}
	}

	private void OnMouseDown()
	{
		GameObject.Find("EventSystem").GetComponent<AudioManager>().playAudioButtonClicked();
		GameObject.Find ("start_game").GetComponent<Animator> ().SetTrigger ("Pressed");
	}

	/// <summary>
	/// Resumes at the "last_level" name saved by the game controller, or at "Level 1" when none is
	/// stored.
	/// </summary>
	public void onStartGameFinished() {
		string lastLevelName = PlayerPrefs.GetString ("last_level", string.Empty);
		if (lastLevelName == string.Empty) {
			lastLevelName = "Level 1";
		}
		MadLevel.LoadLevelByName (lastLevelName);
	}
}
