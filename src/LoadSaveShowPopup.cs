/*
 * On click, instantiates the LoadSavePopup prefab from Resources at the world origin.
 */
using UnityEngine;

public class LoadSaveShowPopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnMouseUp()
    {
        Instantiate(Resources.Load("LoadSavePopup"), Vector2.zero, Quaternion.identity);
    }
}
