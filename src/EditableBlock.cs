/*
 * A level-editor cell: a click adopts the editor's last-used type, or advances it if already
 * equal, then re-exports; types above 5 show a frozen overlay.
 */
using UnityEngine;

public class EditableBlock : MonoBehaviour {

	private LevelEditor le;
	public Sprite[] sprites;
	public int type = 0;
	// Use this for initialization
	void Start () {
		transform.Find ("Frozen").gameObject.SetActive (type > 5);
	}

	public void Init(int x, int y, LevelEditor le)
	{
		this.le = le;
	}
	void OnMouseUp()
	{
		if(type != LevelEditor.lastColor)
		{
			type = LevelEditor.lastColor;
		}
		else
		{
			// Cycles through twice the sprite count; with 6 sprites, types run 0 to 11, 11 wraps
			// to 0, and type 8 shows sprite 2.
			type = (type + 1) % (sprites.Length * 2);
		}
		LevelEditor.lastColor = type;

		GetComponent <SpriteRenderer>().sprite = sprites[type % sprites.Length];
		le.Export ();

		transform.Find ("Frozen").gameObject.SetActive (type > 5);
	}
}
