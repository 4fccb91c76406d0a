using UnityEngine;

public class AutoTrigger : MonoBehaviour {

	public string trigger;

	// Use this for initialization
	void Start () {
		// The trigger named in the inspector fires once, when the object starts.
		GetComponent<Animator>().SetTrigger(trigger);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
