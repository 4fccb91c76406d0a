/*
 * Plays the Push trigger on mouse press and Release on mouse release over this object.
 */
using UnityEngine;

public class ButtonPushable : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnMouseDown()
	{
		GetComponent<Animator> ().SetTrigger ("Push");
	}
	void OnMouseUp()
	{
		GetComponent<Animator> ().SetTrigger ("Release");
	}
}
