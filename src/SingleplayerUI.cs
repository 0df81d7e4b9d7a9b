/*
 * Controls one gameplay round and gives the scene static access through Instance. Awake registers
 * the instance and creates any missing particle, sound and achievement managers. Start rebuilds
 * the player list from the UIManager types chosen in the menus and resets the game systems. Each
 * frame it either watches for pause input or, once Susie's life reaches 0, freezes time and shows
 * game over. A shared inputTimer blocks pause, restart, menu and play-again actions for a short
 * time after a pause toggle or game over.
 */
using UnityEngine;

[RequireComponent(typeof(InputManager))]
public class SingleplayerUI : MonoBehaviour {

	public GameObject particleManager;
	public GameObject soundManager;
	public GameObject achievementPrefab;
	public HUD hudSystem;
	public UnityEngine.EventSystems.EventSystem hudEvents;
	public GameOverUI gameOver;
	public PauseUI pauseContainer;

	InputManager input;

	float lastPowerUpValue;
	int lastScore;
	float inputTimer;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null once this object is destroyed.
	/// </summary>
	static SingleplayerUI _instance = null;
	public static SingleplayerUI Instance
	{
		get {return _instance;}
	}

	void Awake()
	{
		_instance = this;
		
		Application.targetFrameRate = 120;
			
		if(ParticleManager.Instance == null)
		{
			GameObject pManager = (GameObject) Instantiate(particleManager, Vector3.zero, Quaternion.identity);
			DontDestroyOnLoad(pManager);
		}
		if(SoundManager.Instance == null) 	
		{
			GameObject sManager = (GameObject) Instantiate(soundManager, Vector3.zero, Quaternion.identity);
			DontDestroyOnLoad(sManager);
		}
		if(AchievementManager.Instance == null) 	
		{
			GameObject achievementManager = (GameObject) Instantiate(achievementPrefab, Vector3.zero, Quaternion.identity);
			DontDestroyOnLoad(achievementManager);
		}
	}

	void Start()
	{
		input = GetComponent<InputManager>();
		PlayerCollection.Instance.clearPlayers();
		PlayerCollection.Instance.addPlayer(UIManager.playerOneType, InputIndex.One);
		// Player two is added only when a type other than None was chosen.
		if(UIManager.playerTwoType != PlayerType.None)
		{
			PlayerCollection.Instance.addPlayer(UIManager.playerTwoType, InputIndex.Two);
		}
		reset();
	}

	void OnDestroy()
	{
		_instance = null;	
	}

	void Update()
	{
		if(inputTimer > 0)
		{
			inputTimer -= RealTime.deltaTime;
		}

		if(Susie.Instance.life > 0)
		{
			if(inputTimer <= 0 && input.isPauseDown())
			{
				OnPauseClick();
			}
		}
		else
		{
			// Runs every frame while life is 0 or below; the activeInHierarchy check in endGame
			// makes it act only once.
			endGame();
		}
	}

	void endGame()
	{
		if(!gameOver.gameObject.activeInHierarchy)
		{
			Time.timeScale = 0;
			gameOver.activate();
			// One second must pass before the game-over choices are accepted.
			inputTimer = 1;
		}
	}

	void reset()
	{
		Time.timeScale = 1;
		Susie.Instance.reset();
		PlayerCollection.Instance.reset();
		WaveManager.Instance.reset();
		hudSystem.reset();
	}

	public void onSusieLifeChanged(int lives)
	{
		hudSystem.breakSusieHeart(lives);
	}


	public void restoreSusieLife(int lives)
	{
		hudSystem.restoreSusieHeart(lives);
	}

	public void OnPauseClick()
	{
		// timeScale doubles as the paused flag: above 0 means the game is running, so this call
		// toggles between the two states.
		if(Time.timeScale > 0)
		{
			Time.timeScale = 0;
			pauseContainer.activate();
			inputTimer = 0.3f;
		}
		else
		{
			inputTimer = 0.3f;
			pauseContainer.deactivate();
		}
	}

	public void OnGameOverPlayAgainSelected()
	{
		if(inputTimer <= 0)
		{
			// Cleared before the reload, so TutorialUI does not run its opening tutorial again.
			TutorialUI.runTutorial = false;
			Application.LoadLevel(Application.loadedLevel);			
		}
	}

	public void OnMenuSelected()
	{
		if(inputTimer <= 0)
		{
			MainMenuUI.isLevelLoading = true;
			TransitionManager.Instance.doTransition("MainMenu");
			// The pause menu is hidden directly instead of through deactivate, so timeScale can
			// stay 0 here; MainMenuUI.LateUpdate sets it back to 1.
			pauseContainer.gameObject.SetActive(false);
			ParticleManager.Instance.clear();
			SoundManager.Instance.playMenuLoop1();
		}
	}

	public void OnRestartSelected()
	{
		if(inputTimer <= 0)
		{
			ParticleManager.Instance.clear();
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	public void OnResumePauseSelected()
	{
		if(inputTimer <= 0)
		{
			OnPauseClick();
		}
	}
}
