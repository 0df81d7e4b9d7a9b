/*
 * Shows in-game tutorial highlights that freeze play for a moment. Each play method sets timeScale
 * to 0, places a focus object and a UI circle over a world point, and starts a 1.5 s countdown.
 * Update runs on real time: it fades the focus material in, and when the countdown ends it
 * restarts time, fades the focus out and hides the texts and circles. The circles for the first
 * enemy and the first arm shot follow their targets each frame until the target becomes inactive
 * or the enemy dies. The once-only flags are static, so once cleared they stay cleared across
 * scene reloads.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
    /// <summary>
    /// Master switch checked by every play method.
    /// </summary>
    public static bool runInGameTutorial = true;

    public static bool runFirstEnemyTutorial = true;
    public static bool runPowerUpTutorial = true;

    private static TutorialManager _instance;
    public static TutorialManager Instance { get { return _instance; } }

    public GameObject focus;
    public Material focusMat;

    public RectTransform enemyCircle;
    public RectTransform armCircle;
    public RectTransform reachSusie;
    public RectTransform powerUpCircle;

    public Animator enemyCircleAnimator;
    public Animator armCicleAnimator;
    public Animator powerUpCircleAnimator;
    public Animator susieCircleAnimator;

    public GameObject enemyText;
    public GameObject armText;
    public GameObject powerUpText;

    public RectTransform canvasRect;

    private Enemy firstEnemyReference;
    private GameObject firstArmShoot;

    /// <summary>
    /// Real seconds left in the current freeze; above 0 means a highlight is showing.
    /// </summary>
    private float focusTimer;
    private float lastTime;

    /// <summary>
    /// Progress of the current fade, from 0 to 1. Fade-in and fade-out share it, so starting either
    /// one resets it.
    /// </summary>
    float focusfadeProgress = 0;
    bool focusInActive = false;
    bool focusOutActive = false;
    float focusTimeDuration = 1.5f;
    /// <summary>
    /// White with zero alpha, so the Lerp changes only the opacity.
    /// </summary>
    Color transparentColor = new Color(1,1,1,0);

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void Start()
    {
        lastTime = Time.realtimeSinceStartup; 
    }

    void Update()
    {
        // Uses a real-time delta because the highlights run while timeScale is 0.
        float ellapsedTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        if (focusTimer > 0)
        {
            focusTimer -= ellapsedTime;
            if (focusTimer <= 0)
            {
                focusInActive = false;
                focusOutActive = true;
                focusfadeProgress = 0;

                // Play resumes here, at the start of the fade-out rather than after it.
                Time.timeScale = 1;

                if(reachSusie.gameObject.activeInHierarchy)
                {
                    susieCircleAnimator.SetTrigger("hide");
                }
                if (enemyText.activeInHierarchy) 
                {
                    enemyText.SetActive(false);
                }
                if (armText.activeInHierarchy)
                {
                    armText.SetActive(false);
                }
                if (powerUpCircle.gameObject.activeInHierarchy)
                {
                    powerUpCircleAnimator.SetTrigger("hide");
                }
            }
        }

        if (focusInActive && focusfadeProgress < 1)
        {
            // A rate of 4 makes a full fade take 0.25 s; at 60 fps each frame adds about 0.067.
            focusfadeProgress += ellapsedTime * 4;
            Color gotoColor = Color.Lerp(transparentColor, Color.white, focusfadeProgress);
            focusMat.SetColor("_Color", gotoColor);
            if (focusfadeProgress >= 1)
            {
                focusInActive = false;
                focusfadeProgress = 0;
            }
        }

        if (focusOutActive && focusfadeProgress < 1)
        {
            focusfadeProgress += ellapsedTime * 4;
            Color gotoColor = Color.Lerp(Color.white, transparentColor, focusfadeProgress);
            focusMat.SetColor("_Color", gotoColor);
            if (focusfadeProgress >= 1)
            {
                focusOutActive = false;
                focusfadeProgress = 0;
            }
        }

        if (firstEnemyReference != null)
        {
            // When the enemy becomes inactive or dead, the reference is dropped and the circle's
            // hide trigger fires, which ends the tracking.
            if ((firstEnemyReference.gameObject.activeInHierarchy && firstEnemyReference.currentAction != EnemyAction.Dead)) 
            {
                Vector3 position = firstEnemyReference.transform.position;
                // Maps world X and Z linearly to canvas anchored coordinates, with x 17.5 landing
                // at 430 and z 12 at 250. For example, position (7, 0, -6) gives (172, -125).
                float x = 430 * position.x / 17.5f;
                float y = 250 * position.z / 12;
                Vector2 screenPosition = new Vector2(x, y);
                enemyCircle.anchoredPosition = screenPosition;
            }
            else
            {
                firstEnemyReference = null;
                enemyCircleAnimator.SetTrigger("hide");
            }
        }

        if (firstArmShoot != null)
        {
            if (firstArmShoot.activeInHierarchy)
            {
                Vector3 position = firstArmShoot.transform.position;
                float x = 430 * position.x / 17.5f;
                float y = 250 * position.z / 12;
                Vector2 screenPosition = new Vector2(x, y);
                armCircle.anchoredPosition = screenPosition;
            }
            else
            {
                firstArmShoot = null;
                armCircle.gameObject.SetActive(false);
            }
        }
    }

    public void playKillEnemyTutorial(Enemy enemy)
    {
        if (runInGameTutorial && runFirstEnemyTutorial)
        {
            // Cleared first, so this highlight shows only once.
            runFirstEnemyTutorial = false;
            firstEnemyReference = enemy;
            Time.timeScale = 0;
            Vector3 offset = firstEnemyReference.transform.localPosition;
            offset.y = 0;
            // Shifts the point (-11, 0, -8) to the origin, scales X by 14/22 and Z by 10.8/16,
            // then adds (-7, 12, -9) to get the focus's local position. For example, an enemy at
            // (0, 0, 0) gives offset (11, 0, 8), scaled to (7, 0, 5.4), and a focus at (0, 12,
            // -3.6).
            offset = offset - new Vector3(-11, 0, -8);
            Vector3 offsetTable = new Vector3(offset.x * 14 / 22, 0, offset.z * 10.8f/16);
            focusTimer = focusTimeDuration;
            focus.transform.localPosition = offsetTable + new Vector3(-7, 12, -9);
            focus.SetActive(true);
            focusInActive = true;
            focusOutActive = false;
            focusfadeProgress = 0;

            Vector3 position = enemy.transform.position;
            float x = 430 * position.x / 17.5f;
            float y = 250 * position.z / 12;
            Vector2 screenPosition = new Vector2(x,y);
            enemyCircle.anchoredPosition = screenPosition;
            enemyCircle.gameObject.SetActive(true);


        }
    }

    /// <summary>
    /// Has no once-only flag, so every call while runInGameTutorial is true freezes play again and
    /// retargets the arm circle.
    /// </summary>
    public void playGrabArmTutorial(GameObject arm)
    {
        if (runInGameTutorial)
        {
            Time.timeScale = 0;
            Vector3 offset = arm.transform.position;
            offset.y = 0;
            offset = offset - new Vector3(-11, 0, -8); 
            Vector3 offsetTable = new Vector3(offset.x * 14 / 22,0,offset.z * 10.8f/16);
            focusTimer = focusTimeDuration;
            focus.transform.localPosition = offsetTable + new Vector3(-7, 12, -9);
            focus.SetActive(true);
            focusInActive = true;
            focusOutActive = false;
            focusfadeProgress = 0;
            firstArmShoot = arm;

            Vector3 position = arm.transform.position;
            float x = 430 * position.x / 17.5f;
            float y = 250 * position.z / 12;
            Vector2 screenPosition = new Vector2(x, y);
            armCircle.anchoredPosition = screenPosition;
            armCircle.gameObject.SetActive(true); 

            // Negates the text's current local Y, moving it to the opposite side. The flip is
            // relative, so it acts on whatever position the text has at the time of the call.
            if(arm.transform.position.z > 2)
            {
                armText.transform.localPosition = new Vector3(armText.transform.localPosition.x, -armText.transform.localPosition.y, armText.transform.localPosition.z);
            }
        }
    }

    public void playReachSusieTutorial()
    {
        if (runInGameTutorial)
        {
            Time.timeScale = 0;
            focusTimer = focusTimeDuration;
            // Uses a fixed focus position rather than one derived from a target.
            focus.transform.localPosition = new Vector3(0,12,-4.5f);
            focus.SetActive(true);
            focusInActive = true;
            focusOutActive = false;
            focusfadeProgress = 0;
            // Update hides this circle through its animator when the focus countdown ends.
            reachSusie.gameObject.SetActive(true);
        }
    }

    public void playPowerUpTutorial(Vector3 playerPosition)
    {
        if (runInGameTutorial && runPowerUpTutorial)
        {
            runPowerUpTutorial = false;
            Time.timeScale = 0;
            Vector3 offset = playerPosition;
            offset.y = 0;
            offset = offset - new Vector3(-11, 0, -8);
            Vector3 offsetTable = new Vector3(offset.x * 14 / 22, 0, offset.z * 10.8f/16);
            focusTimer = focusTimeDuration;
            focus.transform.localPosition = offsetTable + new Vector3(-7, 12, -9);
            focus.SetActive(true);
            focusInActive = true;
            focusOutActive = false;
            focusfadeProgress = 0;


            Vector3 position = playerPosition;
            float x = 430 * position.x / 17.5f;
            float y = 250 * position.z / 12;
            Vector2 screenPosition = new Vector2(x, y);
            powerUpCircle.anchoredPosition = screenPosition;
            if(playerPosition.z > 2)
            {
                powerUpText.transform.localPosition = new Vector3(powerUpText.transform.localPosition.x, -powerUpText.transform.localPosition.y, powerUpText.transform.localPosition.z);
            }
            powerUpCircle.gameObject.SetActive(true);
        }
    }
}
