/*
 * Animates a bar's horizontal scale toward the value given to SetValue, moving by speed each fixed
 * step and starting full at 1.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
    private float targetValue;
    private Transform bar;
    public float speed;
    // Use this for initialization
    void Start () {
        bar = transform.FindChild("Bar");
    }

    private float current = 1;

	void FixedUpdate () {
	    // Snaps once within one step: from 1 to 0.6 with speed 0.05 takes eight steps.
	    if(Mathf.Abs(current - targetValue) <= speed)
        {
            current = targetValue;
        } else if(current < targetValue)
        {
            current += speed;
        }else if(current > targetValue)
        {
            current -= speed;
        }

        bar.localScale = new Vector2(current, 1);
	}

    public void SetValue(float _value)
    {
        targetValue = _value;
    }
}
