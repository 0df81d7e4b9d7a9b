/*
 * Keeps game-wide settings and the chosen player types in static fields, and turns an
 * InputManager's direction and accept button into NGUI key and touch events. updateInput measures
 * its own real-time delta between calls. While a direction is held, it sends one navigation key
 * per 0.15 s.
 */
using UnityEngine;
public static class UIManager {
    #region Public Variables
    //Player 1
    public static PlayerType playerOneType;
    //Player2
    public static PlayerType playerTwoType = PlayerType.Sitter;
    public static bool isSoundEffectsEnabled = true;
    public static bool isMusicEnabled = true;
    public static bool sendAchievementsCNServer = true;
    #endregion
    #region Private Variables
    /// <summary>
    /// Shared by every caller of updateInput, so two callers share one timer and one delta.
    /// </summary>
    private static float lastTime;
    private static float inputDelay = 0.15f;
    private static float inputTimer;
    #endregion

    #region Methods
    /// Input to the NGUI
    public static void updateInput(UICamera cameraGUI, InputManager input)
    {
        //Get the delta time
        float deltaTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        //Movement for the UI selection
        Vector3 direction = input.getDirection();

        //KeyCodes
        if (inputTimer <= 0)
        {
            // Vertical input wins: a diagonal sends only Up or Down, with positive z as Up.
            if (direction.z != 0)
            {
                inputTimer = inputDelay;

                if (direction.z > 0)
                {
                    UICamera.Notify("OnKey", KeyCode.UpArrow);
                }
                else
                {
                    UICamera.Notify("OnKey", KeyCode.DownArrow);
                }
            }
            else if (direction.x != 0)
            {
                inputTimer = inputDelay;

                if (direction.x > 0)
                {
                    UICamera.Notify("OnKey", KeyCode.RightArrow);
                }
                else
                {
                    UICamera.Notify("OnKey", KeyCode.LeftArrow);
                }
            }
        }
        else
        {
            inputTimer -= deltaTime;
        }

        // NotifyTouch gets both the down and up flags, so NGUI sees a press on the frame accept
        // goes down and a release on the frame it comes up.
        if (input.isAcceptDown() || input.isAcceptUp())
        { 
            if (input.isAcceptDown())
            {
            }

            cameraGUI.NotifyTouch(input.isAcceptDown(), input.isAcceptUp());
        }
    }
    #endregion
}
