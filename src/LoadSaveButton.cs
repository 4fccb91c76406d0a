/*
 * Starts a save or a load through SaveSystem and reports progress and the outcome in the sibling
 * "Text" TextMesh. The static flag blocks new requests from any instance until a success or error
 * callback clears it. Start also resets the flag when a button loads. Both callbacks are assigned
 * before Save or Load is called.
 */
using UnityEngine;

public class LoadSaveButton : MonoBehaviour {

    public bool save;

    /// <summary>
    /// Shared by every instance, so a second button cannot start a request while one is running.
    /// </summary>
    public static bool loadSaveRunning = false;

    // Use this for initialization
    void Start () {
        loadSaveRunning = false;
    }

    void OnMouseUp()
    {
        if (loadSaveRunning) return;

        loadSaveRunning = true;

        SaveSystem ss = new SaveSystem();
        ss.onError = delegate() {
            transform.parent.FindChild("Text").GetComponent<TextMesh>().text = Lang.get("erroroccured");
            loadSaveRunning = false;
        };
        if (save)
        {
            transform.parent.FindChild("Text").GetComponent<TextMesh>().text = Lang.get("savingdata");
            ss.onSuccess = delegate()
            {
                transform.parent.FindChild("Text").GetComponent<TextMesh>().text = Lang.get("datasaved");
                loadSaveRunning = false;
            };
            ss.Save();
        }
        else
        {
            transform.parent.FindChild("Text").GetComponent<TextMesh>().text = Lang.get("loadingdata");
            ss.onSuccess = delegate () {
                transform.parent.FindChild("Text").GetComponent<TextMesh>().text = Lang.get("dataloaded");
                loadSaveRunning = false;
            };
            ss.Load();
        }
    }
}
