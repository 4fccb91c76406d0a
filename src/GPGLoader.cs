/*
 * Configures and activates the Google Play Games platform with saved games enabled, then signs the
 * user in and unlocks one achievement on success.
 */
using UnityEngine;

public class GPGLoader : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Create client configuration
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = 
			new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder ().EnableSavedGames ().Build ();

		GooglePlayGames.PlayGamesPlatform.InitializeInstance (config);
		// recommended for debugging:
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		GooglePlayGames.PlayGamesPlatform.Activate ();

		// Skipped once any sign-in has failed; a failure increments the stored count, which also
		// stops sign-in at the arcade game over.
		if(PlayerPrefs.GetInt ("gpg_denied_or_failed", 0) == 0)
		{
			Social.localUser.Authenticate ((bool success) => {
				if(success)
				{
					Social.ReportProgress ("ACHIEVEMENT_TECHNICIAN_ID", 100.0f, (bool s) => {});
				}
				else
				{
					PlayerPrefs.SetInt ("gpg_denied_or_failed", PlayerPrefs.GetInt ("gpg_denied_or_failed", 0) + 1);
				}
			});
		}
	}
}
