using UnityEngine;

public class ReplayButton : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}

    void OnMouseUp()
    {
        // Intent is not changed, so the same level is reloaded.
        Application.LoadLevel("game");
    }
}
