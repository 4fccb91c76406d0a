/*
 * Lays out an 8x8 grid of EditableBlock objects 0.86 units apart and initializes each with its
 * cell and this editor. Export turns their types into C# source text that builds a Level.
 */
using UnityEngine;

public class LevelEditor : MonoBehaviour
{

    GameObject[,] gogrid = new GameObject[8, 8];
    int[,] grid = new int[8, 8];
    public static int lastColor = 0;

    [Multiline]
    public string export;

    // Use this for initialization
    void Start()
    {
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
            {
                gogrid[x, y] = Instantiate(Resources.Load("EditableBlock"), new Vector2(-3 + x * 0.86f, -3.5f + y * 0.86f), Quaternion.identity) as GameObject;
                gogrid[x, y].GetComponent<EditableBlock>().Init(x, y, this);
            }
    }

    public void Export()
    {
        string txt = "list.Add(new Level(new int[,]{";// our string to hold the result
        for (int y = 0; y < 8; y++)
        {
            txt += "{";
            for (int x = 0; x < 8; x++)
            {
                // Rows are written top first: text row y reads block (x, 7 - y), so element [r, c]
                // of the exported array is block (c, 7 - r). The trailing commas are legal in C#
                // array initializers.
                txt += gogrid[x, 7 - y].GetComponent<EditableBlock>().type + ",";
            }
            txt += "},\n";
        }
        txt += "}));";

        export = txt;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
