using UnityEngine;

/// <summary>
/// Runs in edit mode so translated text shows in the editor. Call Refresh again after the language
/// changes.
/// </summary>
[ExecuteInEditMode]
public class LocalizedText : MonoBehaviour
{

    public string key;

    // Use this for initialization
    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (GetComponent<TextMesh>() != null)
            GetComponent<TextMesh>().text = Lang.get(key);

        if (GetComponent<UnityEngine.UI.Text>() != null)
            GetComponent<UnityEngine.UI.Text>().text = Lang.get(key);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
