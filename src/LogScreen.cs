/*
 * Keeps one persistent on-screen text that, on every physics step, shows whether four tutorials
 * are flagged to run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class LogScreen : MonoBehaviour
{
    public Text textMessage;

    private static LogScreen _instance = null;

    public static LogScreen Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A later LogScreen's Awake replaces this one as Instance.
        _instance = this;

        // Survives scene loads, so the readout stays across levels.
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void FixedUpdate()
    {
        StringBuilder sb = new StringBuilder();
        // The whole text is rebuilt and overwritten each step, so any message sent to Log lasts
        // only until the next one.
        sb.AppendLine("Weapon Tutorial = " + Weapon.runWeaponTutorial);
        sb.AppendLine("Enemy Tutorial = " + TutorialManager.runFirstEnemyTutorial);
        sb.AppendLine("Susie Tutorial = " + Enemy.runSusieTutorial);
        sb.AppendLine("Power Up Tutorial = " + TutorialManager.runPowerUpTutorial);

        Log(sb.ToString());
    }

    public void Log(string message)
    {
        textMessage.text = message;
    }

    public void clear()
    {
        textMessage.text = string.Empty;
    }
}
