using UnityEngine;

public class NotificationLoader : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        // Schedules a reminder 60*60*24 = 86400 s (one day) ahead unless notifications were
        // denied.
        if (PlayerPrefs.GetInt("NotificationsDenied", 0) == 0) {
            LocalNotification.SendNotification(1, System.TimeSpan.FromSeconds(60 * 60 * 24), Lang.get("notificationtitle"), Lang.get("notificationtext"));
        }
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
