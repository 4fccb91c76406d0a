/*
 * Stores the chosen language in PlayerPrefs and then loads the "start" scene.
 */
using UnityEngine;

public class LangSelector : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void SetLanguage(string language)
    {
        Lang.setLanguage(language);
        UnityEngine.SceneManagement.SceneManager.LoadScene("start");
    }
}
