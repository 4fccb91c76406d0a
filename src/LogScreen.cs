using UnityEngine;

public class LogScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Needs a GoogleAnalyticsV4 on the same object and logs the scene name.
        GetComponent<GoogleAnalyticsV4>().LogScreen(Application.loadedLevelName);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
