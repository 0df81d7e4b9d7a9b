/*
 * Holds per-match statistics for the survival, arena and last-man modes in public fields that game
 * code fills in, and posts one mode's set to a remote script as an HTTP form. A single live
 * instance is reachable through Instance, which is set in Awake and cleared in OnDestroy. Each
 * submit method builds a WWWForm whose "game" field names the mode, starts the request and hands
 * it to the WaitForRequest coroutine, which only logs the reply or the error. The submit methods
 * never clear the fields, so resetFields is what starts the next match from zero.
 */
using UnityEngine;
using System.Collections;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Set by Awake and cleared by OnDestroy; read through Instance, which is null before any Awake
    /// runs and after destruction, so callers should check it.
    /// </summary>
    private static Analytics _instance = null;
    public static Analytics Instance
    {
        get { return _instance; }
    }

    //Survival
    public PlayerType surivalType = PlayerType.None;
    /// <summary>
    /// Empty until game code records a cause; it is posted as the "death" field exactly as stored.
    /// </summary>
    public string survivalDeath = string.Empty;
    public int survivalSkulls;
    public int survivalKilledEnemies;
    public float survivalGameTimer;

    //Arena
    public int arenaTotalKills;
    public float arenaTotalSelfKills;
    public float arenaTotalDoubleCombo;
    public float arenaTotalTripleCombo;
    public int arenaPlayer1Kills;
    public int arenaPlayer2Kills;
    public int arenaPlayer3Kills;
    public int arenaPlayer4Kills;

    /// <summary>
    /// submitArenaData posts only the four per-player skull fields, not this total.
    /// </summary>
    public int arenaTotalSkulls;
    public int arenaPlayer1Skulls;
    public int arenaPlayer2Skulls;
    public int arenaPlayer3Skulls;
    public int arenaPlayer4Skulls;

    public int arenaTotalWoodHits;

    //Last Person Standing
    public float lastManTotalSelfKills;
    public float lastManTotalDoubleCombo;
    public float lastManTotalTripleCombo;
    public int lastManTotalWoodHits;
    public float lastManGameTimer;

    /// <summary>
    /// Restores every statistic of all three modes to its starting value: None for surivalType, an
    /// empty string for the death cause, and zero for the rest. Call it between matches, or the
    /// totals carry over into the next submit.
    /// </summary>
    public void resetFields()
    {
        //How do game finish, and how did you got the death.
        surivalType = PlayerType.None;
        survivalDeath = string.Empty;
        
        //For every survival game (single player / multi)
        survivalGameTimer = 0;
        survivalKilledEnemies = 0;
        survivalSkulls = 0;

        //Analytics for last man
        lastManGameTimer = 0;
        lastManTotalSelfKills = 0;
        lastManTotalDoubleCombo = 0;
        lastManTotalTripleCombo = 0;
        lastManTotalWoodHits = 0;

        //Analytics for arena
        arenaPlayer1Kills = 0;
        arenaPlayer2Kills = 0;
        arenaPlayer3Kills = 0;
        arenaPlayer4Kills = 0;

        arenaPlayer1Skulls = 0;
        arenaPlayer2Skulls = 0;
        arenaPlayer3Skulls = 0;
        arenaPlayer4Skulls = 0;
        arenaTotalSkulls = 0;
         
        arenaTotalKills = 0;
        arenaTotalWoodHits = 0;
        arenaTotalSelfKills = 0;
        arenaTotalDoubleCombo = 0;
        arenaTotalTripleCombo = 0;
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Numbers go through ToString because each AddField call here takes a string value.
    /// </summary>
    public void submitSurvivalData()
    {
        string getUrl = "http://www.analytics.example/dev/porcunipine/analytics.php";
        WWWForm form = new WWWForm();
        form.AddField("game", "survival"); 
        form.AddField("type", surivalType.ToString());
        form.AddField("death", survivalDeath);
        form.AddField("totalTime", survivalGameTimer.ToString());
        form.AddField("totalEnemies", survivalKilledEnemies.ToString());
        form.AddField("totalSkulls", survivalSkulls.ToString());

        // Creating the WWW starts the request at once, and passing a form makes it a POST.
        WWW www = new WWW(getUrl, form);

        // The coroutine runs on this component, so if the object is deactivated or destroyed
        // before the reply arrives, nothing is logged.
        StartCoroutine(WaitForRequest(www));
    }

    /// <summary>
    /// Same pattern as the survival submit, but it posts only the last-man fields.
    /// </summary>
    public void submitLastManData()
    {
        string getUrl = "http://www.analytics.example/dev/porcunipine/analytics.php";
        WWWForm form = new WWWForm();

        form.AddField("game", "lastman");
        form.AddField("totalTime", lastManGameTimer.ToString());
        form.AddField("totalWood", lastManTotalWoodHits.ToString());
        form.AddField("totalSelfKills", lastManTotalSelfKills.ToString());
        form.AddField("totalDoubleKills", lastManTotalDoubleCombo.ToString());
        form.AddField("totalTripleKills", lastManTotalTripleCombo.ToString()); 

        WWW www = new WWW(getUrl, form);

        StartCoroutine(WaitForRequest(www));
    }

    /// <summary>
    /// Arena submit: per-player kills and skulls for four slots, then the shared totals.
    /// </summary>
    public void submitArenaData()
    {
        string getUrl = "http://www.analytics.example/dev/porcunipine/analytics.php";
        WWWForm form = new WWWForm();

        form.AddField("game", "arena");
        form.AddField("player1Kills", arenaPlayer1Kills.ToString());
        form.AddField("player2Kills", arenaPlayer2Kills.ToString());
        form.AddField("player3Kills", arenaPlayer3Kills.ToString());
        form.AddField("player4Kills", arenaPlayer4Kills.ToString());
        form.AddField("player1Skulls", arenaPlayer1Skulls.ToString());
        form.AddField("player2Skulls", arenaPlayer2Skulls.ToString());
        form.AddField("player3Skulls", arenaPlayer3Skulls.ToString());
        form.AddField("player4Skulls", arenaPlayer4Skulls.ToString());
        form.AddField("totalDoubleKills", arenaTotalDoubleCombo.ToString());
        form.AddField("totalTripleKills", arenaTotalTripleCombo.ToString());
        form.AddField("totalKills", arenaTotalKills.ToString());
        form.AddField("totalWood", arenaTotalWoodHits.ToString());
        form.AddField("totalSelfKills", arenaTotalSelfKills.ToString());

        WWW www = new WWW(getUrl, form);

        StartCoroutine(WaitForRequest(www));
    }

    /// <summary>
    /// Yielding the WWW suspends the coroutine until the download ends. After that, error is null
    /// on success and holds a message on failure; either way the result is only logged, never
    /// retried or stored.
    /// </summary>
    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {

            Debug.Log("WWW Error: " + www.error);
        }
    }
}
