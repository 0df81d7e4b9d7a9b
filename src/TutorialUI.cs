/*
 * Plays the opening controls tutorial of a gameplay scene while time is stopped. Start picks the
 * keyboard picture from the selected language's keyboard type and shows either the one-player or
 * the two-player control panels. LateUpdate closes an incoming transition and, while the static
 * runTutorial flag is set, freezes time and starts a coroutine that waits in real time before the
 * panels appear. Update, also on real time, pops the tiles in one by one and then takes any
 * player's accept press. It then drops the tiles out, and 3 s later restores time and hides this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialUI : MonoBehaviour {
    public static bool runTutorial = true;

    /// <summary>
    /// Set by the screen that transitions into this scene; LateUpdate clears it once the transition
    /// is seen running.
    /// </summary>
    public static bool isLoadingLevel;

    public GameObject transitionPrefab;
    public Sprite wasdSprite;
    public Sprite zqsdSprite;
    public Image keyboardImage;

    public RectTransform[] onePlayerControls;
    public RectTransform[] twoPlayersControls;
    public Animator tigerAnimator;
    public Animator[] tilesAnimators;
    public Animator skipTextAnimator;
    public Animator fadeAnimator;

    /// <summary>
    /// True only between the panels finishing their entry and the first accept press.
    /// </summary>
    bool isWaitingInput;
    float lastTime;
    /// <summary>
    /// Index of the tile being popped in or dropped out. Both sequences share it, and exitTutorial
    /// resets it to 0.
    /// </summary>
    int tileIndex;
    float timerPopTiles;
    float timerDownTiles;
    float elapsedTimePanelsIn;
    float elapsedTimeToBackGame;

    void Awake()
    {
        if(TransitionManager.Instance == null) 	
        {
            GameObject transition = (GameObject) Instantiate(transitionPrefab, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(transition);
        }
    }

    // Use this for initialization
    void Start () {
        SoundManager.Instance.playInGameMusic();
        // Only an "azerty" keyboard type, in any letter case, gets the ZQSD picture; an empty or
        // null type gets WASD.
        if (!string.IsNullOrEmpty(Localize.selectedLanguage.keyboardType))
        {
            if (Localize.selectedLanguage.keyboardType.ToLower().Equals("azerty"))
            {
                keyboardImage.sprite = zqsdSprite;
            }
            else
            {
                keyboardImage.sprite = wasdSprite;
            }
        }
        else 
        {
            keyboardImage.sprite = wasdSprite;
        }

        if(UIManager.playerTwoType != PlayerType.None)
        {
            for(int i = 0; i < twoPlayersControls.Length; i ++)
            {
                twoPlayersControls[i].gameObject.SetActive(true);
            }
            for(int i = 0; i < onePlayerControls.Length; i ++)
            {
                onePlayerControls[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for(int i = 0; i < twoPlayersControls.Length; i ++)
            {
                twoPlayersControls[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < onePlayerControls.Length; i ++)
            {
                onePlayerControls[i].gameObject.SetActive(true);
            }
        }
    }
	
    // Update is called once per frame
    void Update () 
    {
        // Measured with realtimeSinceStartup because timeScale is 0 while the tutorial shows.
        float ellapsedTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        if(isWaitingInput)
        {
            for(int i = 0; i < PlayerCollection.Instance.players.Count; i ++)
            {
                Player player = PlayerCollection.Instance.players[i];
                // Any player can skip. The break stops the loop at the first press, so
                // exitTutorial runs once per frame.
                if(player.input.isAcceptDown())
                {
                    exitTutorial();
                    break;
                }
            }

        }

        if(timerPopTiles > 0)
        {
            timerPopTiles -= ellapsedTime;
            if(timerPopTiles <= 0)
            {
                // Shows the current tile and schedules the next one 0.3 s later; the last tile
                // ends the chain and leaves tileIndex on it. With 3 tiles, they appear 1.2, 1.5
                // and 1.8 s after the coroutine's wait ends.
                tilesAnimators[tileIndex].gameObject.SetActive(true);
                if(tileIndex == 1)
                {
                    skipTextAnimator.gameObject.SetActive(true);
                }
                if(tileIndex < tilesAnimators.Length - 1)
                {
                    tileIndex++;
                    timerPopTiles = 0.3f;
                }
            }
        }

        if(timerDownTiles > 0)
        {
            timerDownTiles -= ellapsedTime;
            if(timerDownTiles <= 0)
            {
                tilesAnimators[tileIndex].SetTrigger("exit");
                if(tileIndex == 1)
                {
                    skipTextAnimator.SetTrigger("exit");
                }
                // The third tile's exit also sends the tiger out and fades the backdrop.
                if(tileIndex == 2)
                {
                    tigerAnimator.SetTrigger("exit");
                    fadeAnimator.SetBool("isPaused", false);
                }
                if(tileIndex < tilesAnimators.Length - 1)
                {
                    tileIndex ++;
                    timerDownTiles = 0.3f;
                }
            }
        }

        if(elapsedTimePanelsIn > 0)
        {
            elapsedTimePanelsIn -= ellapsedTime;
            if(elapsedTimePanelsIn <= 0)
            {
                // Input is accepted 2 s after the panels start; by then a chain of 3 tiles has
                // finished popping at 1.8 s.
                isWaitingInput = true;
            }
        }

        if(elapsedTimeToBackGame > 0)
        {
            elapsedTimeToBackGame -= ellapsedTime;
            if(elapsedTimeToBackGame <= 0)
            {
                // Time resumes only here, 3 real seconds after the skip press.
                Time.timeScale = 1;
                gameObject.SetActive(false);
            }
        }
    }

    void LateUpdate()
    {
        // The delay is 1 s when a transition was just closed and 0.6 s otherwise.
        float delay = 0;
        if(isLoadingLevel && TransitionManager.Instance.isInTransition)
        {
            isLoadingLevel = false;
            delay = 1;
            TransitionManager.Instance.exitTransition();
        }
        if(runTutorial)
        {
            // Freezes play before the panels appear. runTutorial is cleared at once so the
            // coroutine starts only once; because it is static, it stays false after a reload.
            Time.timeScale = 0;
            runTutorial = false;
            isWaitingInput = false;
            delay = delay != 0 ? delay : 0.6f;
            StartCoroutine(delayStartTutorial(delay));
        }
    }
              
	
    /// <summary>
    /// Starts the drop-out chain from tile 0 together with the 3 s countdown back to play.
    /// </summary>
    void exitTutorial()
    {
        tileIndex = 0;
        timerDownTiles = 0.3f;
        elapsedTimeToBackGame = 3;
        isWaitingInput = false;
    }

    /// <summary>
    /// Waits five frames instead of a timed delay, then starts the same sequence as the overload
    /// below.
    /// </summary>
    IEnumerator delayStartTutorial()
    {
        for(int i = 0; i < 5; i ++)
        {
            yield return 0;
        }

        timerPopTiles = 1.2f;
        elapsedTimePanelsIn = 2;
        tigerAnimator.gameObject.SetActive(true);
        fadeAnimator.gameObject.SetActive(true);
        fadeAnimator.SetBool("isPaused", true);
    }

    IEnumerator delayStartTutorial(float delay)
    {
        // Waits on realtimeSinceStartup because WaitForSeconds would stall while timeScale is 0.
        float targetTime = Time.realtimeSinceStartup + delay;
        while(Time.realtimeSinceStartup < targetTime)
        {
            yield return new WaitForEndOfFrame();
        }
        timerPopTiles = 1.2f;
        elapsedTimePanelsIn = 2;
        tigerAnimator.gameObject.SetActive(true);
        fadeAnimator.gameObject.SetActive(true);
        fadeAnimator.SetBool("isPaused", true);
    }
}
