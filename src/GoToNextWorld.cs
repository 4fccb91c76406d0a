/*
 * Opens the world selection scene when a click is released over this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToNextWorld : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	void OnMouseUp()
	{
		SceneManager.LoadScene("world_selection");
	}
}
