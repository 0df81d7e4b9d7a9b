/*
 * Runs the credits screen. On wake it creates the persistent transition and sound objects if they
 * are missing. A cancel press or the back button plays a sound and starts the transition to
 * MainMenu. When a transition that brought the player here is seen running, it restores normal
 * time and closes the transition one second later.
 */
using UnityEngine;

public class CreditsUI : MonoBehaviour {

    /// <summary>
    /// Set by the screen that transitions here. LateUpdate reads and clears it, so the arriving
    /// transition is closed only once.
    /// </summary>
    public static bool isLevelLoading = false;

    public GameObject transitionPrefab;
    public GameObject soundManager;

    public InputManager input;
	
    void Awake()
    {
        if(TransitionManager.Instance == null) 	
        {
            GameObject transition = (GameObject) Instantiate(transitionPrefab, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(transition);
        }

        if(SoundManager.Instance == null) 	
        {
            GameObject sManager = (GameObject) Instantiate(soundManager, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(sManager);
        }
    }

    void Update()
    {
        if(input.isCancelDown())
        {
            SoundManager.Instance.playInterfaceButtonBack();
            // Flags the main menu so that its LateUpdate closes the transition after the scene
            // loads.
            MainMenuUI.isLevelLoading = true;	
            TransitionManager.Instance.doTransition("MainMenu");
        }
    }

    void LateUpdate()
    {
        if(isLevelLoading && TransitionManager.Instance.isInTransition)
        {
            Time.timeScale = 1;
            isLevelLoading = false;
            // Invoke runs on scaled time, so timeScale is set back to 1 first; while it stays at 0
            // the delayed exit would not fire.
            Invoke("disableTransitionLava", 1);
        }
    }

    void disableTransitionLava()
    {
        TransitionManager.Instance.exitTransition();
    }

    public void BackButtonClick()
    {
        SoundManager.Instance.playInterfaceButtonBack();
        MainMenuUI.isLevelLoading = true;	
        TransitionManager.Instance.doTransition("MainMenu");
    }

}
