using UnityEngine;

/// <summary>
/// Only holds a reference to the rate popup; it has no behaviour.
/// </summary>
public class RateLoader : MonoBehaviour {

    public GameObject ratePopup;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
