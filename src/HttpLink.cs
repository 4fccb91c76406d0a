using UnityEngine;

public class HttpLink : MonoBehaviour {

	public string url;

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Tapping the collider opens the inspector-set url in the system handler.
	/// </summary>
	void OnMouseUp()
	{
		Application.OpenURL (url);
	}
}
