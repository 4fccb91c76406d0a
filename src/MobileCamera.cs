/*
 * Fits the camera viewport to the width:height aspect set in the inspector, adding bars as needed.
 * For example, a 9:16 target (0.5625) on a 3:4 screen (0.75) gives scaleheight 1.333, so the width
 * becomes 0.75 and x becomes 0.125, which adds side bars.
 */
using UnityEngine;

public class MobileCamera : MonoBehaviour {

    public float width, height;

	// Use this for initialization
	void Start ()
    {
        float targetaspect = width / height;
        float windowaspect = (float)Screen.width / Screen.height;
        float scaleheight = windowaspect / targetaspect;
        Camera camera = GetComponent<Camera>();

        // When the screen is narrower than the target, the viewport keeps full width and is
        // shortened and centered vertically.
        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;
            camera.rect = rect;
        }
        else
        {
            float scalewidth = 1.0f / scaleheight;
            Rect rect = camera.rect;
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
            camera.rect = rect;
        }
    }
}
