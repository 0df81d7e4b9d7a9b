/*
 * Runs the character select screen for one or two local players. Awake makes sure the sound,
 * transition and achievement managers exist, creating persistent ones from prefabs when their
 * Instance is null. Each frame, Update plays the delayed swap between P2's active and inactive
 * panels. It then shows either the press-start prompt or a localized error, depending on whether
 * the chosen avatars are unlocked and, with two players, different. Once input is enabled, it
 * handles P1 accept and cancel and P2 join and leave. Input turns on only after LateUpdate sees
 * isLevelLoading set during a transition and disableTransitionLava runs a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectionUI : MonoBehaviour
{
    #region Components
    public GameObject transitionPrefab;
    public GameObject soundManager;
    public GameObject achievementPrefab;
    public Animator playerP2;
    public Animator playerP2Disabled;
    public PlayerSelector p1Selector;
    public PlayerSelector p2Selector;
    public InputManager inputP1;
    public InputManager inputP2;
    public GameObject pressStart;
    public Text avatarError;
    #endregion
    //The timers of the player 2 animator
    private float timerActivatePlayer2;
    private float timerDeactivatePlayer2;
    #region Public
    /// <summary>
    /// Static, so code in other scenes can set it before this scene loads; LateUpdate clears it
    /// after acting on it once.
    /// </summary>
    public static bool isLevelLoading = false;
    [HideInInspector]
    public bool isInputEnabled;
    #endregion
    #region Unity Method
    void Awake()
    {
        // Each manager is created only when missing and kept across loads, so reopening this scene
        // adds no second copy.
        if (SoundManager.Instance == null)
        {
            GameObject prefabSound = (GameObject)Instantiate(soundManager, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(prefabSound);
        }

        if (TransitionManager.Instance == null)
        {
            GameObject prefabTransition = (GameObject)Instantiate(transitionPrefab, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(prefabTransition);
        }

        if (AchievementManager.Instance == null)
        {
            GameObject achievementManager = (GameObject)Instantiate(achievementPrefab, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(achievementManager);
        }
    }

    void Start()
    {
        //If we want to play with a friend, enable the P2
        if (UIManager.playerTwoType != PlayerType.None)
        {
            // P2 was already chosen before this scene, so the panel opens without a join press;
            // the 0.05 s wait lets the hide trigger start first.
            playerP2Disabled.SetTrigger("hide");
            timerActivatePlayer2 = 0.05f;
            p2Selector.enabled = true;
        }
    }

    void Update()
    {
        //Show/Hide the control of the P2
        if (timerActivatePlayer2 > 0)
        {
            timerActivatePlayer2 -= Time.deltaTime;
            if (timerActivatePlayer2 <= 0)
            {
                playerP2.gameObject.SetActive(true);
                playerP2Disabled.gameObject.SetActive(false);
            }
        }

        if (timerDeactivatePlayer2 > 0)
        {
            timerDeactivatePlayer2 -= Time.deltaTime;
            if (timerDeactivatePlayer2 <= 0)
            {
                playerP2.gameObject.SetActive(false);
                playerP2Disabled.gameObject.SetActive(true);
            }
        }

        //Press start logic
        //Two local players
        //Show press start only if both felts are available.
        if (p2Selector.enabled)
        {
            // Start is offered only when both avatars are unlocked and of different types;
            // otherwise avatarError shows the matching localized message.
            if (p1Selector.isAvatarAvailable && p2Selector.isAvatarAvailable)
            {
                if (UIManager.playerOneType != UIManager.playerTwoType)
                {
                    pressStart.gameObject.SetActive(true);
                    avatarError.gameObject.SetActive(false);
                }
                else
                {
                    pressStart.gameObject.SetActive(false);

                    avatarError.text = Localize.get("ChooseDifferentCharacters");
                    avatarError.gameObject.SetActive(true);
                }
            }
            else
            {
                pressStart.gameObject.SetActive(false);

                avatarError.text = Localize.get("CharacterLocked");
                avatarError.gameObject.SetActive(true);
            }
        }
        //Single player game
        else
        {
            if (p1Selector.isAvatarAvailable)
            {
                pressStart.gameObject.SetActive(true);
                avatarError.gameObject.SetActive(false);
            }
            else
            {
                pressStart.gameObject.SetActive(false);

                avatarError.text = Localize.get("CharacterLocked");
                avatarError.gameObject.SetActive(true);
            }
        }

        //Input Player 1
        if (isInputEnabled)
        {
            // Enter also works for P1. A start happens only while the prompt is showing, so the
            // prompt's visibility is the only gate.
            if (inputP1.isAcceptDown() || Input.GetKeyDown(KeyCode.Return))
            {
                if (pressStart.gameObject.activeInHierarchy)
                {
                    startGame();
                }
                else
                {
                    SoundManager.Instance.playInterfaceButtonWrong();
                }
            }

            // Goes back to the main menu and sets MainMenuUI.isLevelLoading so that scene can
            // handle its incoming transition.
            if (inputP1.isCancelDown())
            {
                SoundManager.Instance.playInterfaceButtonBack();
                MainMenuUI.isLevelLoading = true;
                TransitionManager.Instance.doTransition("MainMenu");
            }

            //Input P2
            if (inputP2.isAcceptDown())
            {
                // When P2 joins, their type is the one of the slot p2Selector shows.
                playerP2Disabled.SetTrigger("hide");
                // Pressing accept while P2 is already in repeats these steps and reads the type
                // from p2Selector again.
                timerActivatePlayer2 = 0.15f;
                UIManager.playerTwoType = p2Selector.playerTwoType;
                SoundManager.Instance.playInterfaceButtonPress();
                p2Selector.enabled = true;
            }

            if (inputP2.isCancelDown())
            {
                // The first cancel removes P2 and resets playerTwoType to None; a cancel with P2
                // already gone returns to the main menu.
                if (p2Selector.enabled)
                {
                    playerP2.SetTrigger("hide");
                    timerDeactivatePlayer2 = 0.15f;
                    p2Selector.enabled = false;
                    UIManager.playerTwoType = PlayerType.None;
                    SoundManager.Instance.playInterfaceButtonBack();
                }
                else
                {
                    SoundManager.Instance.playInterfaceButtonBack();
                    MainMenuUI.isLevelLoading = true;
                    TransitionManager.Instance.doTransition("MainMenu");
                }
            }
        }
    }

    void LateUpdate()
    {
        // Clearing the flag makes this run only once per load. timeScale is reset to 1 because
        // Invoke's one-second delay follows scaled time and would never elapse at 0.
        if (isLevelLoading && TransitionManager.Instance.isInTransition)
        {
            Time.timeScale = 1;
            isLevelLoading = false;
            Invoke("disableTransitionLava", 1);
        }
    }

#endregion
    #region Methods
    /// <summary>
    /// Starts the game.
    /// </summary>
    public void startGame()
    {
        // Flags the tutorial's load before the transition to the single-player scene starts.
        TutorialUI.isLoadingLevel = true;
        TransitionManager.Instance.doTransition("singleplayer");
        SoundManager.Instance.playInterfaceButtonPress();
    }

    /// <summary>
    /// Disables the transition lava.
    /// </summary>
    void disableTransitionLava()
    {
        // Ends the transition and only then enables input, so presses can't act while the screen
        // is covered.
        TransitionManager.Instance.exitTransition();
        isInputEnabled = true;
        SoundManager.Instance.playMenuLoop2();
    }
#endregion
}
