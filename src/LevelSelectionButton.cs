using UnityEngine;

public class LevelSelectionButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Fires when the press is released over this object's collider.
	/// </summary>
	void OnMouseUp () {
        Application.LoadLevel("level_selection");
	}   
}
