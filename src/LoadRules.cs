/*
 * On click, clears Intent.rules_before_game and loads the rules scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadRules : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnMouseUp()
    {
        Intent.rules_before_game = false;
        Application.LoadLevel("rules");
    }
}
