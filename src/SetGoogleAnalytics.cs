/*
 * Reports play to Google Analytics. A session opens with a "Game" screen at start, level events
 * are sent while playing, and the session closes when the app quits.
 */
using UnityEngine;

public class SetGoogleAnalytics : MonoBehaviour {

    public GoogleAnalyticsV4 googleAnalytics;

    // Use this for initialization
    void Start () {

        googleAnalytics.StartSession();
        googleAnalytics.LogScreen("Game");
    }

    public void SendWinLevel()
    {
        // The label joins the pack number and the level, for example "Level number: 2.5" for pack
        // 2 with "win_level" 5. Wins read "win_level", while restarts and hints use
        // CellManager.current_level.
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Level").SetEventAction("Won").SetEventLabel("Level number: " + PlayerPrefs.GetInt("pack_number", 1).ToString() + "." + PlayerPrefs.GetInt("win_level")));
    }

    public void SendRestartLevel()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Level").SetEventAction("Restarted").SetEventLabel("Level number: " + PlayerPrefs.GetInt("pack_number", 1).ToString() + "." + CellManager.current_level.ToString()));
    }

    public void SendPromptLevel()
    {
        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Level").SetEventAction("Prompts").SetEventLabel("Level number: " + PlayerPrefs.GetInt("pack_number", 1).ToString() + "." + CellManager.current_level.ToString()));
    }

    void OnApplicationQuit()
    {
        // The session is stopped before the tracker is disposed.
        googleAnalytics.StopSession();
        googleAnalytics.Dispose();
    }
}
