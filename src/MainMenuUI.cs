/*
 * Drives the main menu scene. Awake creates the persistent sound, transition and localization
 * objects when they are missing. Start fills the best-score labels from PlayerPrefs and resets the
 * choice to one Original player. Pressing play enables the menu animators and starts two chained
 * scaled-time timers: after 0.3 s the monster parts appear, and 0.8 s later the transition to
 * playerSelection begins. A separate timer closes a transition that arrived in this scene;
 * LateUpdate arms it through the static isLevelLoading flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenuUI : MonoBehaviour {
    /// <summary>
    /// Set by the screen that transitions here, and cleared in LateUpdate once that transition is
    /// seen running.
    /// </summary>
    public static bool isLevelLoading = false;

    public GameObject transitionPrefab;
    public GameObject soundManager;
    public GameObject localizationManager;
    public Animator creditsAnimator;
    public Animator posterAnimator;
    public Animator bestBoardAnimator;
    public Animator logoAnimator;
    public Animator wallAnimator;
    public Animator switchAnimator;
    public Animator eyeLeftAnimator;
    public Animator eyeRightAnimator;
    public Animator mouthtAnimator;
    public Text singleplayerBestScore;
    public Text multiplayerBestScore;
    public Button[] menuButtons;
    public EventSystem eventSystem;

    InputManager input;

    /// <summary>
    /// Countdowns in scaled seconds. A value above 0 means the timer is running, and its step fires
    /// on the frame the value reaches 0 or below.
    /// </summary>
    float timerToPopMonster;
    float timerToChangeScreen;
    float timerToExitLave;

    void Awake()
    {
        if(SoundManager.Instance == null) 	
        {
            GameObject sManager = (GameObject) Instantiate(soundManager, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(sManager);
        }

        if(TransitionManager.Instance == null) 	
        {
            GameObject transition = (GameObject) Instantiate(transitionPrefab, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(transition);
        }

        if(LocalizationManager.Instance == null) 	
        {
            GameObject localizeObject = (GameObject) Instantiate(localizationManager, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(localizeObject);
        }
    }

    /// <summary>
    /// A missing key reads as 0, so the board shows 0 until a score has been saved.
    /// </summary>
    private int getBestScoreSingleplayer {
        get {return PlayerPrefs.GetInt("singleplayerBestScore", 0);}
    }

    private int getBestScoreMultiplayer {
        get {return PlayerPrefs.GetInt("multiplayerBestScore", 0);}
    }

    void Start()
    {
        input = GetComponent<InputManager>();
        singleplayerBestScore.text = getBestScoreSingleplayer.ToString();
        multiplayerBestScore.text = getBestScoreMultiplayer.ToString();
        // SingleplayerUI.Start reads these two values to add players, so returning to the menu
        // drops any second player.
        UIManager.playerOneType = PlayerType.Original;
        UIManager.playerTwoType = PlayerType.None;
        SoundManager.Instance.playMenuLoop1();
    }

    void Update()
    {
        if(timerToPopMonster > 0)
        {
            timerToPopMonster -= Time.deltaTime;
            if(timerToPopMonster <= 0)
            {
                eyeLeftAnimator.gameObject.SetActive(true);
                eyeRightAnimator.gameObject.SetActive(true);
                mouthtAnimator.gameObject.SetActive(true);
                // Chains the second step: the scene change starts 0.8 s after the monster appears.
                timerToChangeScreen = 0.8f;
            }
        }

        if(timerToChangeScreen > 0)
        {
            timerToChangeScreen -= Time.deltaTime;
            if(timerToChangeScreen <= 0)
            {
                PlayerSelectionUI.isLevelLoading = true;
                TransitionManager.Instance.doTransition("playerSelection");
            }
        }

        if(timerToExitLave > 0)
        {
            timerToExitLave -= Time.deltaTime;
            if(timerToExitLave <= 0)
            {
                TransitionManager.Instance.exitTransition();
            }
        }
    }

    void LateUpdate()
    {
        if(isLevelLoading && TransitionManager.Instance.isInTransition)
        {
            // Gameplay can arrive here with timeScale still at 0, for example from the pause menu,
            // so it is set back to 1.
            Time.timeScale = 1;
            isLevelLoading = false;
            // Gives the transition 0.3 s of scaled time before Update calls exitTransition.
            timerToExitLave = 0.3f;
        }
    }

    public void playButtonClick()
    {
        // wallAnimator.enabled doubles as a started flag, so play clicks after the first do
        // nothing.
        if(!wallAnimator.enabled)
        {
            creditsAnimator.enabled = true;
            posterAnimator.enabled = true;
            bestBoardAnimator.enabled = true;
            logoAnimator.enabled = true;
            wallAnimator.enabled = true;
            switchAnimator.enabled = true;
            timerToPopMonster = 0.3f;
            SoundManager.Instance.playInterfaceButtonPress();
            SoundManager.Instance.playMenuLoopTransition();
        }
    }

    public void creditsButtonClick()
    {
        CreditsUI.isLevelLoading = true;
        TransitionManager.Instance.doTransition("Credits");
    }




}
