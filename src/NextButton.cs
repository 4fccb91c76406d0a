using UnityEngine;

/// <summary>
/// Advances the shared Intent to the next level when a click is released on this object.
/// </summary>
public class NextButton : MonoBehaviour {
    public GameObject askForMore;
    // Use this for initialization
    void Start () {
    }

    void OnMouseUp()
    {
        Intent.level_id++;
        Intent.level = Intent.world.Get(Intent.level_id);
        // A null level means this world has no further level, so the Intent goes back to the level
        // just played and the ask-for-more prefab is shown.
        if (Intent.level == null)
        {
            Intent.level_id--;
            Intent.level = Intent.world.Get(Intent.level_id);
            Instantiate(askForMore, Vector2.zero, Quaternion.identity);
        }
        else
        {
            if (!(Intent.world is WorldTutorial))
            {
                AdbuddizLoader.ProposeAdDisplay();
            }
            Application.LoadLevel("game");
        }
    }
}
