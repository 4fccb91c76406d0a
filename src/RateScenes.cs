/*
 * Handles the rate scene's three choices: each logs an analytics event with the elapsed time and
 * marks the player as asked to rate, then either opens the store page and shows thanks or returns
 * to world selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RateScenes : MonoBehaviour {

    public void Rate5Stars()
    {
        FindObjectOfType<GoogleAnalyticsV4>().LogEvent("rate", "rate5stars", string.Empty, (long)Time.time);
        // This flag also stops Party's level-5 rating prompt and lets ads be proposed at any
        // level.
        PlayerPrefs.SetInt("HasBeenAskedToRate", 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.draft.lineamania");
        SceneManager.LoadScene("rated_thanks");
    }

    public void MaybeLater()
    {
        FindObjectOfType<GoogleAnalyticsV4>().LogEvent("rate", "maybelater", string.Empty, (long)Time.time);
        PlayerPrefs.SetInt("HasBeenAskedToRate", 1);
        SceneManager.LoadScene("world_selection");
    }

    public void ReturnToHome()
    {
        FindObjectOfType<GoogleAnalyticsV4>().LogEvent("rate", "returnhome", string.Empty, (long)Time.time);
        PlayerPrefs.SetInt("HasBeenAskedToRate", 1);
        SceneManager.LoadScene("world_selection");
    }
}
