/*
 * Releasing a click on this object fires the parent Animator's Out trigger.
 */
using UnityEngine;

public class OutOnTouch : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}

    void OnMouseUp()
    {
        transform.parent.GetComponent<Animator>().SetTrigger("Out");
    }
}
