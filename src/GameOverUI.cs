/*
 * Runs the game-over screen while the game is paused. activate compares the round's score with the
 * best score in PlayerPrefs, which is kept under a one-player or a two-player key, and stores a
 * new best. It then fills the score texts and starts two countdowns. Update advances those
 * countdowns with real time, because scaled time is frozen, and it also moves the button selection
 * from InputManager directions and hands the accepted choice to SingleplayerUI. A coroutine shows
 * the pending achievements one after another and then saves them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InputManager))]
public class GameOverUI : MonoBehaviour {

	public Animator fadeAnimator;


	public Animator newBestTitleAnimator;
	public Animator strapsAnimator;
	public Animator pochetAnimator;
	public Animator tongueAnimator;
	public Animator scoresAnimator;

	public Text scoreNormal;
	public Text scoreBest;

	public GameObject pochetBestTextContainer;
	public Text scorePreviousBest;
	public CurvedText previousBestText;

	public GameObject[] buttons;
	InputManager input;
	public EventSystem eventSystem;

	public Animator achievementLockAnimator;
	public Animator achievementDoneAnimator;
	public Animator achievementUnlockedAnimator;
	public Image achievementBackImage;
	public Text achievementDoneText;
	public Text achievementUnlockedText;

	/// <summary>
	/// Real-time stamp from the previous Update. activate resets it so that the first delta after
	/// opening leaves out the time the screen was hidden.
	/// </summary>
	float lastTime;
	float inputTimer;
	/// <summary>
	/// Both countdowns are in real seconds. Each fires once, on the frame it crosses zero, and a
	/// value of zero keeps it idle.
	/// </summary>
	float elapsedTimerTitle;
	float elapsedTimerScore;

	bool isBestScore;

	int selectedButton;

	void Start () {
		input = GetComponent<InputManager> ();
	}

	void Update () {
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		// For a new best, activate sets 1 s, so the title appears about a second after the screen
		// opens. Otherwise it sets 0, and this never fires.
		if (elapsedTimerTitle > 0f) {
			elapsedTimerTitle -= deltaTime;
			if (elapsedTimerTitle <= 0f) {
				newBestTitleAnimator.gameObject.SetActive(true);
			}
		}

		// activate hides both score displays and sets 0.5 s. When the countdown expires, a plain
		// score shows the animated scores and a new best shows scoreBest instead.
		if (elapsedTimerScore > 0f) {
			elapsedTimerScore -= deltaTime;
			if (elapsedTimerScore <= 0f) {
				if (!isBestScore) {
					scoreBest.gameObject.SetActive(false);
					scoresAnimator.gameObject.SetActive(true);
				}
				else {
					scoreBest.gameObject.SetActive(true);
					scoresAnimator.gameObject.SetActive(false);
				}
			}
		}

		if (gameObject.activeInHierarchy && Time.timeScale == 0f) {
			// Holding a direction moves the selection one button every 0.25 s. activate starts the
			// cooldown at 0.4 s, so a direction still held from play does not move the selection
			// at once.
			if (inputTimer <= 0) {
				Vector3 direction = input.getDirection();
				if (direction.z != 0) {
					inputTimer = 0.25f;
					int oldButton = selectedButton;

					// Positive z moves up the list. With two buttons and index 1 selected,
					// pressing down clamps back to 1, oldButton still matches, and no sound or
					// reselection happens.
					if (direction.z > 0) {
						selectedButton -= 1;
						if (selectedButton < 0)
							selectedButton = 0;
					}
					else {
						selectedButton += 1;
						if (selectedButton > buttons.Length-1)
							selectedButton = buttons.Length-1;
					}

					if (oldButton != selectedButton) {
						SoundManager.Instance.playInterfaceOptionSelect();
						eventSystem.SetSelectedGameObject(buttons[selectedButton], null);
					}
				}
			} else {
				inputTimer -= deltaTime;
			}
			
			// Accept is read on every paused frame, whatever the cooldown. Only indices 0 and 1
			// have actions, though the press sound plays for any index.
			if (input.isAcceptDown()) {
				SoundManager.Instance.playInterfaceButtonPress();
				switch (selectedButton) {
				case 0:
					//Reset gamestate
					SingleplayerUI.Instance.OnRestartSelected ();
					break;
				case 1:
					//Menus
					SingleplayerUI.Instance.OnMenuSelected ();
					break;
				}
			}
		}
	}

	public void activate() {
		lastTime = Time.realtimeSinceStartup;
		elapsedTimerScore = 0.5f;
		SoundManager.Instance.inGameMusicTurnDownPause ();
		
		bool isTwoPlayer = PlayerCollection.Instance.isTwoPlayerGame;
		if (isTwoPlayer) {
			AchievementManager.Instance.addProgressAchievement(AchievementType.PlayWithFriend);
		}
		int score = PlayerCollection.Instance.score;
		// The best score is read before anything is written, so scorePreviousBest shows the old
		// value. Because the comparison is strict, tying the best is not a new best.
		int bestScore = isTwoPlayer ? PlayerPrefs.GetInt ("multiplayerBestScore", 0) : PlayerPrefs.GetInt ("singleplayerBestScore", 0);

		isBestScore = (score > bestScore);
		if (isBestScore) {
			if (!isTwoPlayer)
				PlayerPrefs.SetInt ("singleplayerBestScore", score);
			else
				PlayerPrefs.SetInt ("multiplayerBestScore", score);
			
			scoreBest.gameObject.SetActive (true);
			pochetBestTextContainer.SetActive (false);
			newBestTitleAnimator.gameObject.SetActive (false);
			elapsedTimerTitle = 1f;
			SoundManager.Instance.playInterfaceHighscore ();
			if (UIManager.playerOneType == PlayerType.ChickenMan) {
				AchievementManager.Instance.addProgressAchievement(AchievementType.BestScoreChicken);
			}
		} 
		else {
			scoreBest.gameObject.SetActive (false);
			pochetBestTextContainer.SetActive (true);
			SoundManager.Instance.playInterfaceGameOver ();
			elapsedTimerTitle = 0f;
		}

		// The 00 format pads to two digits: 7 becomes "07", and 123 stays "123".
		scoreBest.text = string.Format ("{0:00}", score);
		scoreNormal.text = string.Format ("{0:00}", score);
		scorePreviousBest.text = string.Format ("{0:00}", bestScore);

		previousBestText.variation = 35;
		// Both score displays start hidden here, including the scoreBest enabled above. Update's
		// score countdown decides which one appears.
		scoresAnimator.gameObject.SetActive (false);
		scoreBest.gameObject.SetActive (false);

		// The object is activated before the StartCoroutine call below, because Unity cannot start
		// a coroutine on an inactive GameObject.
		gameObject.SetActive (true);
		fadeAnimator.gameObject.SetActive (true);
		fadeAnimator.SetBool ("isPaused", true);

		selectedButton = 0;
		inputTimer = 0.4f;

		eventSystem.SetSelectedGameObject(buttons[selectedButton], null);

		if (AchievementManager.Instance.unclockedAchievements.Count > 0) {
			achievementLockAnimator.gameObject.SetActive (true);
			StartCoroutine ("notifyAchievementsUnlocked");
		} 
		else {
			achievementLockAnimator.gameObject.SetActive (false);
			AchievementManager.Instance.debugAchievements();
		}
	}

	/// <summary>
	/// Captures the list count once. For each achievement it shows the completed panel for one real
	/// second and may report its badge id. If the achievement unlocks something, it shows the
	/// unlocked panel for another second. At the end it clears the back image, hides the lock and
	/// saves.
	/// </summary>
	IEnumerator notifyAchievementsUnlocked () {
		int count = AchievementManager.Instance.unclockedAchievements.Count;
		// The waits keep their own last time, apart from the one Update advances every frame.
		float waitLastTime = Time.realtimeSinceStartup;
		for (int i = 0; i < count; i++) {
			Debug.Log ("Current Index - " + i);
			Achievement currentAchievement = AchievementManager.Instance.unclockedAchievements [i];

			//1. Show the achievement done and fade
			achievementBackImage.color = Color.white;
			achievementDoneText.text = currentAchievement.name + "\n" + Localize.get("Completed");
			// The first time, activating the object plays its animator from the start. Later
			// achievements retrigger it with "show".
			if (!achievementDoneAnimator.gameObject.activeInHierarchy) {
				achievementDoneAnimator.gameObject.SetActive (true);
			} else {
				achievementDoneAnimator.SetTrigger ("show");
			}

			// delay adds up real-time deltas, so the loop ends on the first frame after at least
			// one second has passed.
			float delay = 0;
			while (delay < 1.0f) {
				// This waits 1 s in realtime while paused.
				float deltaTime = Time.realtimeSinceStartup - waitLastTime;
				waitLastTime = Time.realtimeSinceStartup;
				
				delay += deltaTime;
				
				yield return new WaitForEndOfFrame();
			}
			
			achievementDoneAnimator.SetTrigger ("hide");

			//2a. Send result to the achievements server. (Web Build Only)
			if (UIManager.sendAchievementsCNServer && !string.IsNullOrEmpty (currentAchievement.badgeId)) {
				// ExternalCall invokes a JavaScript function named "call" in the hosting web page.
				// This happens only when the UIManager flag is set and the badge id is non-empty.
				Application.ExternalCall("call", currentAchievement.badgeId);
			}

			//2b. If achievement has an unlockable, show it and fade
			Debug.Log ("Unlocking = " + currentAchievement.unlocked);
			if (!string.IsNullOrEmpty(currentAchievement.unlocked)) {
				achievementLockAnimator.SetTrigger("unlock");
				achievementUnlockedText.text = currentAchievement.unlocked;
				if (!achievementUnlockedAnimator.gameObject.activeInHierarchy) {
					achievementUnlockedAnimator.gameObject.SetActive (true);
				} else {
					achievementUnlockedAnimator.SetTrigger ("show");
				}
				
				delay = 0;
				while (delay < 1.0f) {
					float deltaTime = Time.realtimeSinceStartup - waitLastTime;
					waitLastTime = Time.realtimeSinceStartup;
					
					delay += deltaTime;
					
					yield return new WaitForEndOfFrame();
				}
				
				achievementUnlockedAnimator.SetTrigger("hide");
			}
		}

		achievementBackImage.color = new Color (1, 1, 1, 0);
		achievementLockAnimator.gameObject.SetActive (false);

		AchievementManager.Instance.saveAchievements ();
	}

}
