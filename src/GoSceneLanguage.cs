/*
 * Loads the language selection scene when a click is released over this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoSceneLanguage : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnMouseUp()
	{
		SceneManager.LoadScene("lang_selector");
	}
}
