/*
 * Runs the in-game pause menu while time is stopped, with resume, restart and menu buttons at
 * indices 0, 1 and 2. Because timeScale is 0 while paused, Update measures frame time from
 * realtimeSinceStartup to throttle vertical navigation. Accept and pause presses either close the
 * menu or hand off to SingleplayerUI. activate and deactivate drive the pause animators and music.
 * deactivate restarts time at once, but the object is hidden only after a further 0.2 s of scaled
 * time. Mouse hover handlers keep selectedButton in step with the EventSystem selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InputManager))]
public class PauseUI : MonoBehaviour {

    public Animator fadePauseAnimator;
    public Animator titlePauseAnimator;
    public Animator rainbowPauseAnimator;
    public GameObject[] buttons;
    InputManager input;
    public EventSystem eventSystem;
    /// <summary>
    /// Index into buttons. deactivate and the EventSystem use it directly, so it must stay within
    /// buttons.Length.
    /// </summary>
    int selectedButton;
    /// <summary>
    /// Seconds of real time left before the next vertical move is accepted.
    /// </summary>
    float inputTimer;
    /// <summary>
    /// Last realtimeSinceStartup sample. The object is inactive between pauses, so activate
    /// refreshes this value; otherwise the first paused frame would count the whole unpaused span.
    /// </summary>
    float lastTime;
    float timerDeactivate;

    void Start()
    {
        input = GetComponent<InputManager>();
    }

    void Update()
    {
        // Unscaled delta, because Time.deltaTime is 0 while timeScale is 0.
        float ellapsedTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        // Input is handled only while paused. During the 0.2 s close-out time runs again, so
        // presses then are ignored.
        if(gameObject.activeInHierarchy && Time.timeScale == 0)
        {
            if(inputTimer <= 0)
            {
                Vector3 inputDirection = input.getDirection();
                // Positive z moves up the list to a lower index and negative z moves down. The
                // index clamps at both ends instead of wrapping; with 3 buttons, a down input at
                // index 2 stays at 2, so no sound plays.
                if(inputDirection.z != 0)
                {
                    // Holding a direction repeats one step every 0.25 s.
                    inputTimer = 0.25f;
                    int previousButton = selectedButton;
                    if(inputDirection.z > 0)
                    {
                        selectedButton --;
                        if(selectedButton < 0)
                        {
                            selectedButton = 0;
                        }
                    }
                    else
                    {
                        selectedButton ++;
                        if(selectedButton > (buttons.Length - 1))
                        {
                            selectedButton = buttons.Length - 1;
                        }
                    }
                    if(previousButton != selectedButton)
                    {
                        SoundManager.Instance.playInterfaceOptionSelect();
                        eventSystem.SetSelectedGameObject(buttons[selectedButton]);
                    }                    
                }
            }
            else
            {
                inputTimer -= ellapsedTime;
            }

            if(input.isAcceptDown())
            {
                SoundManager.Instance.playInterfaceButtonPress();
                switch(selectedButton)
                {
                    case 0:
                        deactivate();
                        break;
                    case 1:
                        // Restart and menu go through SingleplayerUI, which ignores the call while
                        // its own inputTimer, set to 0.3 when pausing, is still above 0.
                        SingleplayerUI.Instance.OnRestartSelected();
                        break;
                    case 2:
                        SingleplayerUI.Instance.OnMenuSelected();
                        break;
                }   
            }

            if(input.isPauseDown())
            {
                SoundManager.Instance.playInterfaceButtonPress();
                deactivate();
            }
        }

        if(timerDeactivate > 0)
        {
            // Scaled time works here because deactivate has already set timeScale back to 1.
            timerDeactivate -= Time.deltaTime;
            if(timerDeactivate <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void activate()
    {
        lastTime = Time.realtimeSinceStartup;
        gameObject.SetActive(true);
        fadePauseAnimator.SetBool("isPaused", true);
        titlePauseAnimator.SetBool("isPaused", true);
        rainbowPauseAnimator.SetBool("isPaused", true);
        SoundManager.Instance.inGameMusicTurnDownPause();
        SoundManager.Instance.playInterfacePause();

        for(int i = 0; i < buttons.Length; i ++)
        {
            // Resets each button's animation, so a highlight left from the previous pause does not
            // carry over.
            buttons[i].GetComponent<Animator>().SetTrigger("Normal");
        }
        selectedButton = 0;
        eventSystem.SetSelectedGameObject(buttons[0]);
    }

    public void deactivate()
    {
        fadePauseAnimator.SetBool("isPaused", false);
        titlePauseAnimator.SetBool("isPaused", false);
        rainbowPauseAnimator.SetBool("isPaused", false);
        SoundManager.Instance.inGameMusicTurnUpPause();
        buttons[selectedButton].GetComponent<Animator>().SetTrigger("Normal");
        Time.timeScale = 1;
        timerDeactivate = 0.2f;
        PlayerCollection.Instance.addReloadTimer();
    }

    /// <summary>
    /// The hover handlers set the index as well as the selection, so keyboard navigation and accept
    /// continue from the hovered button.
    /// </summary>
    public void OnResumeMouseEnter()
    {
        selectedButton = 0;
        eventSystem.SetSelectedGameObject(buttons[selectedButton]);
    }

    public void OnRestartMouseEnter()
    {
        selectedButton = 1;
        eventSystem.SetSelectedGameObject(buttons[selectedButton]);
    }

    public void OnMenuMouseEnter()
    {
        selectedButton = 2;
        eventSystem.SetSelectedGameObject(buttons[selectedButton]);
    }
}
