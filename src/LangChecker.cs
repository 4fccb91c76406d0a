/*
 * Routes the app at startup. With no stored language, it loads lang_selector. Otherwise, on the
 * first launch while the tutorial's bestPassed() is below 1, it clears FirstLaunch so this happens
 * only once, targets tutorial level 1 through Intent with rules_before_game set, and loads the
 * game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LangChecker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if(PlayerPrefs.GetString("Language", string.Empty) == string.Empty)
        {
            SceneManager.LoadScene("lang_selector");
        }
	    else if(PlayerPrefs.GetInt("FirstLaunch", 1) == 1 &&  World.getFromEnum(World.Enum.TUTORIAL).bestPassed() < 1)
        {
            PlayerPrefs.SetInt("FirstLaunch", 0);
            Intent.world = World.getFromEnum(World.Enum.TUTORIAL);
            Intent.level = Intent.world.Get(1);
            Intent.level_id = 1;
            Intent.rules_before_game = true;
            SceneManager.LoadScene("game");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
