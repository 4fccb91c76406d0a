using UnityEngine;

public class HomeButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Tapping the collider returns to the start scene.
	/// </summary>
	void OnMouseUp()
	{
		Application.LoadLevel ("start");
	}
}
