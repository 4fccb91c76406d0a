using UnityEngine;

public class ContinueOnClick : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void
	Update ()
	{
		if (Input.GetMouseButtonUp (0)) {
			// The flag decides whether leaving the rules screen starts a game or returns to the
			// start screen.
			if(Intent.rules_before_game)
			{
				Application.LoadLevel("game");
			}
			else
			{
				Application.LoadLevel("start");
			}
		}
	}
}
