using UnityEngine;

public class BackButton : MonoBehaviour {

	public string level;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp (KeyCode.Escape))
		{
			// With no scene set, the back key quits the application instead of loading a scene.
			if(level == string.Empty)
			{
				Application.Quit ();
			}
			else
			{
				Application.LoadLevel (level);
			}
		}
	}
}
