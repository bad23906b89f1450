using UnityEngine;

public class ControlsController : MonoBehaviour {

	public const float minSwipeDistanceCm = 0.3f;
	public const float swipeTime = 3f; //max possible time for swipe that will be recognized

	// sounds
	public AudioClip moveSound;
	private AudioSource moveSoundAudioSourse;
	public AudioClip mergeSound;
	private AudioSource mergeSoundAudioSourse;

	
	public bool disableControl = false;

	private int minSwipeDistance;
	private Vector2 initPos;
	private float initSwipeTime;
	private bool swiped = true;
	private bool startedSwipeTracking = false;
	private float magn;


	// Use this for initialization
	void Start () {

		moveSoundAudioSourse = SoundController.instance.addAudio(gameObject, moveSound, false, false);
		mergeSoundAudioSourse = SoundController.instance.addAudio(gameObject, mergeSound, false, false);

		float cmPerInch = 2.54f;
		float minSwipeDistIch = minSwipeDistanceCm/cmPerInch;
		// Converts the centimetre threshold to pixels; 0.3 cm at 160 dpi is 0.3/2.54*160 ≈ 18 px.
		// Screen.dpi can be 0 when unknown, which makes the threshold 0 so any movement counts as
		// a swipe.
		minSwipeDistance = (int)(minSwipeDistIch * Screen.dpi);
	}
	
	// Update is called once per frame
	void Update () {

		if(!disableControl) {
			handleKeyBoard();
			handeSwipe();
		}
	}


	void handleKeyBoard() {
		if(Input.GetKeyDown(KeyCode.UpArrow)) {
			moveUp();
		}
		else if(Input.GetKeyDown(KeyCode.RightArrow)) {
			moveRight();
		}
		else if(Input.GetKeyDown(KeyCode.LeftArrow)) {
			moveLeft();
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow)) {
			moveDown();
		}
	}


	void startSwipeTracking() {
		initPos = Input.touches[0].position;
		initSwipeTime = Time.time;
		startedSwipeTracking = true;
		swiped = false;
	}

	void stopSwipeTracking() {
		startedSwipeTracking = false;
		swiped = true;
	}

	void handeSwipe() {
		// if gesture is not swipe stop this tracking
		if(startedSwipeTracking && Input.touchCount != 1) {
			stopSwipeTracking();
		}
		else if(Input.touchCount == 1) {

			// On release, one last distance check runs; stopInAnyCase ends tracking even if the
			// swipe was too short.
			if(startedSwipeTracking && Input.touches[0].phase == TouchPhase.Ended) { // check if swipe has been executed
				checkIfSwiped(true); //checking one last time
				return;
			}
			else if(Input.touches[0].phase == TouchPhase.Began) { // start tracking a swipe
				startSwipeTracking();
			}
			else if(startedSwipeTracking && Time.time - initSwipeTime > swipeTime) { // stop tracking the swipe because it is too slow
				stopSwipeTracking();
			}
			else if(startedSwipeTracking) { // if we are in the middle of a swipe then let's do some checks
				checkIfSwiped(false);
			}
		}
	}

	/// <summary>
	/// Fires at most one move per touch, because stopSwipeTracking runs right after the move. The
	/// axis with the larger absolute delta wins, and a tie goes horizontal.
	/// </summary>
	void checkIfSwiped(bool stopInAnyCase) {
		Vector2 currPos = Input.touches[0].position;
		Vector2 deltaSwipe = currPos - initPos;
		magn = deltaSwipe.magnitude;
		if(magn >= minSwipeDistance) { //check if swipe is long enough
			swiped = true;
			// Types of swipes are defined based on the position of the delta
			// if not horizontal then vertical
			if(Mathf.Abs(deltaSwipe.x) < Mathf.Abs(deltaSwipe.y)) {
				
				// check if its down
				if(deltaSwipe.y < 0) {
					moveDown();
				}
				else {
					moveUp();
				}
			}
			
			else {
				//check if its left
				if(deltaSwipe.x < 0) {
					moveLeft();
				}
				else {
					moveRight();
				}
			}

			stopSwipeTracking();
		}
		else if(stopInAnyCase) {
			stopSwipeTracking();
		}
	}


	/// <summary>
	/// Every move plays the move sound, even when GmController has nothing to shift.
	/// </summary>
	void moveFigures(Directions direction) {
		GmController.instance.moveFigures(direction);
		moveSoundAudioSourse.Play();
	}

	public void moveUp() {
		moveFigures(Directions.Up);
	}

	public void moveDown() {
		moveFigures(Directions.Down);
	}

	public void moveLeft() {
		moveFigures(Directions.Left);
	}

	public void moveRight() {
		moveFigures(Directions.Right);
	}

	public void mergeFigurePlaySound() {
		mergeSoundAudioSourse.Play();
	}
}
