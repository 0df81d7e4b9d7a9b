/*
 * Keeps the in-game HUD in step with game state by polling every frame. While Susie has life left
 * and time runs, Update writes the score, bounces it when it changes and sets each player's weapon
 * icons. When a player's power-up value changes, Update also turns that player's arrow and picks
 * the belly-bag size and bar sprite for the value's band. Other code calls the heart methods and
 * reset, and the sound and music buttons flip UIManager's static flags and icons before calling
 * SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {

	public Text score;
	public Animator scoreAnimator;

	/// <summary>
	/// Hearts are indexed by the life count minus one.
	/// </summary>
	public Animator [] susieHeartsAnimator;

	private int lastScore;

	public GameObject player2HUD;
	public GameObject [] playersShoot1;
	public GameObject [] playersShoot2;

	public CustomTweenRotation [] bellyBag;

	public Image [] powerUpbar;
	public Sprite [] powerUpBarSpritesP1;
	public Sprite [] powerUpBarSpritesP2;

	public RectTransform [] arrow;
	public Animator [] arrowOscilationAnimator;
	/// <summary>
	/// Last power-up value seen for player index 0 and 1. It starts at 0, so a player who begins at
	/// 0 triggers no update.
	/// </summary>
	private float [] lastPowerUpValue = new float[2];

	public Image soundButton;
	public Image musicButton;

	/// <summary>
	/// Index 0 is the enabled icon and index 1 the disabled one, matching Start and the click
	/// handlers.
	/// </summary>
	public Sprite [] soundSprites;
	public Sprite [] musicSprites;

	// Use this for initialization
	void Start () {
		if (UIManager.isSoundEffectsEnabled) {
			soundButton.sprite = soundSprites[0];
		} else {
			soundButton.sprite = soundSprites[1];
		}

		if (UIManager.isMusicEnabled) {
			musicButton.sprite = musicSprites[0];
		} else {
			musicButton.sprite = musicSprites[1];
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Susie.Instance.life > 0 && Time.timeScale > 0f) {
			score.text = string.Format("{0:00}", PlayerCollection.Instance.score);
			// lastScore starts at 0 and a score of 0 is skipped, so the first bounce comes with
			// the first point.
			if (PlayerCollection.Instance.score != 0) {
				if (lastScore != PlayerCollection.Instance.score) {
					lastScore = PlayerCollection.Instance.score;
					scoreAnimator.enabled = true;
					scoreAnimator.SetTrigger("doBounce");
				}
			}

			//Player Belly-Bag
			for (int i = 0; i < PlayerCollection.Instance.players.Count; i++) {
				//Player Weapons
				if (PlayerCollection.Instance.players[i].hasAllWeapons) {
					// With all weapons both icons light. Holding a weapon lights only the first
					// icon, and otherwise both are off. The icon arrays are indexed by player, so
					// they need one entry per player.
					playersShoot1[i].SetActive(true);
					playersShoot2[i].SetActive(true);
				} else if (PlayerCollection.Instance.players[i].isHoldingWeapon) {
					playersShoot1[i].SetActive(true);
					playersShoot2[i].SetActive(false);
				} else {
					playersShoot1[i].SetActive(false);
					playersShoot2[i].SetActive(false);
				}

				//Player Power Up Arrow & PowerUpBar
				if (PlayerCollection.Instance.players[i].powerUpValue != lastPowerUpValue[i]) {
					lastPowerUpValue[i] = PlayerCollection.Instance.players[i].powerUpValue;
					float powerUpValue = PlayerCollection.Instance.players[i].powerUpValue;
					// The arrow angle falls linearly with the value: 0 gives 122 degrees, 50 gives
					// 51.7 and 100 gives -18.6. Player 2's angle is negated to mirror it.
					float zRotation = 122f - 1.406f * powerUpValue;
					if (i == 1) {
						zRotation = -zRotation;
					}

					CustomTweenRotation tween = CustomTweenRotation.Begin(arrow[i].gameObject, 0.3f, Quaternion.Euler(0f, 0f, zRotation));
					tween.style = UITweener.Style.Once;
					// Bands: 100 or more uses sprite 3, full belly-bag scale and triple
					// oscillation speed. 75 to 100 uses sprite 2, 50 to 75 sprite 1 and 25 to 50
					// sprite 0, and below 25 the bar is hidden. Each sprite array needs four
					// entries.
					if (powerUpValue >= 100f) {
						bellyBag[i].duration = 0.25f;
						bellyBag[i].transform.localScale = new Vector3(1f, 1f, 1f);
						bellyBag[i].transform.localPosition = (i == 0) ? new Vector3(-30.5f, 20.6f, 0f) : new Vector3(27.4f, 20.6f, 0f);

						powerUpbar[i].gameObject.SetActive(true);
						arrowOscilationAnimator[i].speed = 3f;
						if (i == 0) {
							powerUpbar[i].sprite = powerUpBarSpritesP1[3];
						} else {
							powerUpbar[i].sprite = powerUpBarSpritesP2[3];
						}
					} 

					else if ((powerUpValue >= 75f) && (powerUpValue < 100f)) {
						bellyBag[i].duration = 0.5f;
						bellyBag[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						bellyBag[i].transform.localPosition = (i == 0) ? new Vector3(-39.7f, 20.6f, 0f) : new Vector3(37.25f, 20.6f, 0f);

						powerUpbar[i].gameObject.SetActive(true);
						if (i == 0) {
							powerUpbar[i].sprite = powerUpBarSpritesP1[2];
						} else {
							powerUpbar[i].sprite = powerUpBarSpritesP2[2];
						}
						arrowOscilationAnimator[i].speed = 1f;
					} 
					else if ((powerUpValue >= 50f) && (powerUpValue < 75f)) {
						bellyBag[i].duration = 0.5f;
						bellyBag[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						bellyBag[i].transform.localPosition = (i == 0) ? new Vector3(-39.7f, 20.6f, 0f) : new Vector3(37.25f, 20.6f, 0f);
						
						powerUpbar[i].gameObject.SetActive(true);
						if (i == 0) {
							powerUpbar[i].sprite = powerUpBarSpritesP1[1];
						} else {
							powerUpbar[i].sprite = powerUpBarSpritesP2[1];
						}
						arrowOscilationAnimator[i].speed = 1f;
					}
					else if ((powerUpValue >= 25f) && (powerUpValue < 50f)) {
						bellyBag[i].duration = 0.5f;
						bellyBag[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						bellyBag[i].transform.localPosition = (i == 0) ? new Vector3(-39.7f, 20.6f, 0f) : new Vector3(37.25f, 20.6f, 0f);
						
						powerUpbar[i].gameObject.SetActive(true);
						if (i == 0) {
							powerUpbar[i].sprite = powerUpBarSpritesP1[0];
						} else {
							powerUpbar[i].sprite = powerUpBarSpritesP2[0];
						}
						arrowOscilationAnimator[i].speed = 1f;
					} 
					else {
						bellyBag[i].duration = 0.5f;
						bellyBag[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
						bellyBag[i].transform.localPosition = (i == 0) ? new Vector3(-39.7f, 20.6f, 0f) : new Vector3(37.25f, 20.6f, 0f);
						
						powerUpbar[i].gameObject.SetActive(false);
						arrowOscilationAnimator[i].speed = 1f;
					}
				}

			}		
		}

	}

	/// <summary>
	/// lives is the count left after the loss, so 3 breaks the heart at index 2. A value of 0 or
	/// less does nothing.
	/// </summary>
	public void breakSusieHeart(int lives) {
		if (lives > 0) {
			int index = lives-1;
			susieHeartsAnimator[index].enabled = true;
			susieHeartsAnimator[index].SetTrigger("breakHeart");
		}
	}

	/// <summary>
	/// Limited to 1 through 3, so only heart indices 0 to 2 are touched.
	/// </summary>
	public void restoreSusieHeart(int lives) {
		if (lives > 0 && lives <= 3) {
			int index = lives-1;
			susieHeartsAnimator[index].enabled = true;
			susieHeartsAnimator[index].SetTrigger("restoreHeart");
		}
	}
	
	public void reset() {
		// Player 2's panel is shown only when more than one player exists.
		if (PlayerCollection.Instance.players.Count > 1) {
			player2HUD.SetActive(true);
		} else {
			player2HUD.SetActive(false);
		}
	}

	/// <summary>
	/// Each click toggles the setting: enabled turns off with icon 1, and disabled turns on with
	/// icon 0.
	/// </summary>
	public void OnSoundButtonClick() {
		if (UIManager.isSoundEffectsEnabled) {
			UIManager.isSoundEffectsEnabled = false;
			soundButton.sprite = soundSprites[1];
		}
		else {
			UIManager.isSoundEffectsEnabled = true;
			soundButton.sprite = soundSprites[0];
		}

		SoundManager.Instance.alterSoundEffects();
	}

	public void OnMusicButtonClick() {
		if (UIManager.isMusicEnabled) {
			UIManager.isMusicEnabled = false;
			musicButton.sprite = musicSprites[1];
		}
		else {
			UIManager.isMusicEnabled = true;
			musicButton.sprite = musicSprites[0];
		}

		SoundManager.Instance.alterMusic();
	}
}
