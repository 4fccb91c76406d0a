/*
 * A board piece dragged between the cells of an 8x8 grid of 0.8125-unit cells, with static helpers
 * that convert cell indices to board-local coordinates and back. While the piece is held,
 * FixedUpdate moves it with the pointer, snaps it to the nearest cell that Party's shadow grid
 * shows as visible, and draws a tether to its home cell. On release it asks Party.MoveTo to move
 * it to the drop cell. A drag can start only while Party.state is PENDING_UI. The first
 * SetDiscretePosition call records the cell that Reverse returns to. Remove either thaws a frozen
 * piece or launches it on an arc and hides it later.
 */
using UnityEngine;
using System.Collections;

public class Jelly : MonoBehaviour {
	/// <summary>
	/// True from an accepted press until the matching release, and it selects the drag branch of
	/// FixedUpdate.
	/// </summary>
	bool selected = false;
	/// <summary>
	/// Side of one cell in board-local units; 8 cells span 6.5 units, from -3.25 to 3.25.
	/// </summary>
	public const float SIZE = 0.8125f;
	public const float GAP = 0;
    
	Party party;
    /// <summary>
    /// Current cell, 0..7 on each axis; it stays -1 until the first SetDiscretePosition call.
    /// </summary>
    public int dx = -1, dy = -1;
    /// <summary>
    /// Cell held before the most recent SetDiscretePosition call.
    /// </summary>
    public int lastDX =-1, lastDY =-1;
    /// <summary>
    /// Starting cell, captured only on the first placement and used by Reverse.
    /// </summary>
    public int initDX = -1, initDY = -1;
    public Type type;
    public enum Type
    {
        RED, BLUE, GREEN, YELLOW, PINK, NOT_SET
    }


    /// <summary>
    /// Numbers 6..10 fold onto the same colors as 1..5, so 7 becomes 2, which gives GREEN; 0,
    /// negatives and values above 10 give NOT_SET. For the five colors this is the inverse of
    /// TypeToNumber.
    /// </summary>
    internal static Type TypeFromNumber(int v)
    {
        if (v > 5) v -= 5;
        switch (v)
        {
            case 1: return Type.RED;
            case 2: return Type.GREEN;
            case 3: return Type.BLUE;
            case 4: return Type.YELLOW;
            case 5: return Type.PINK;
            default: return Type.NOT_SET;
        }
    }

    public Sprite red, green, blue, yellow, pink,
        redHalloween, greenHalloween, blueHalloween, yellowHalloween, pinkHalloween,
        redAnimal, greenAnimal, blueAnimal, yellowAnimal, pinkAnimal;
    /// <summary>
    /// Indexed by TypeToNumber - 1, so it needs entries in the order RED, GREEN, BLUE, YELLOW,
    /// PINK.
    /// </summary>
    public Color[] bubblesColor;
    public void SetType(Type ntype)
    {
        type = ntype;
        // Tints both ends of the tether with the color's bubble color; the sprite also depends on
        // the current theme.
        GetComponent<LineRenderer>().SetColors(bubblesColor[TypeToNumber(type) - 1], bubblesColor[TypeToNumber(type) - 1]);
        GetComponent<SpriteRenderer>().sprite = GetSprite(ntype);
    }


    /// <summary>
    /// The theme is read from PlayerPrefs on every call. "animals" or "halloween" picks the themed
    /// sprite, and any other value, including the default "classic", picks the plain one. NOT_SET
    /// falls through to red.
    /// </summary>
    Sprite GetSprite(Type type)
    {
        switch (type)
        {
            case Type.RED:
                switch (PlayerPrefs.GetString("theme", "classic"))
                {
                    case "animals":
                        return redAnimal;
                    case "halloween":
                        return redHalloween;
                    default: return red;
                }
            case Type.GREEN:
                switch (PlayerPrefs.GetString("theme", "classic"))
                {
                    case "animals":
                        return greenAnimal;
                    case "halloween":
                        return greenHalloween;
                    default: return green;
                }
            case Type.BLUE:
                switch (PlayerPrefs.GetString("theme", "classic"))
                {
                    case "animals":
                        return blueAnimal;
                    case "halloween":
                        return blueHalloween;
                    default: return blue;
                }
            case Type.YELLOW:
                switch (PlayerPrefs.GetString("theme", "classic"))
                {
                    case "animals":
                        return yellowAnimal;
                    case "halloween":
                        return yellowHalloween;
                    default: return yellow;
                }
            case Type.PINK:
                switch (PlayerPrefs.GetString("theme", "classic"))
                {
                    case "animals":
                        return pinkAnimal;
                    case "halloween":
                        return pinkHalloween;
                    default: return pink;
                }
        }
        return red;
    }



    bool frozen = false;
    /// <summary>
    /// Frost state that Reverse restores.
    /// </summary>
    public bool initiallyFrozen;
    public void SetFrozen(bool _frozen)
    {
        frozen = _frozen;
        // Requires child objects named "Frozen" and "FrozenBlur"; Find returns null without them.
        transform.Find("Frozen").gameObject.SetActive(frozen);
        transform.Find("FrozenBlur").gameObject.SetActive(frozen);
    }

    public bool GetFrozen()
    {
        return frozen;
    }


    bool falling = false;
    /// <summary>
    /// Vertical velocity in local units per fixed step; it is positive upward.
    /// </summary>
    float fallingSpeed;

    GameObject board;
    GameObject selection;

    void Start()
    {
        // Caches the Party and the Selection child used by the mouse handlers, then collapses the
        // tether so nothing is drawn before a drag.
        party = FindObjectOfType<Party>();
        board = GameObject.Find("Board");
        selection = transform.FindChild("Selection").gameObject;
        selection.SetActive(false);

        GetComponent<LineRenderer>().SetPosition(0, Vector2.zero);
        GetComponent<LineRenderer>().SetPosition(1, Vector2.zero);
    }

    void FixedUpdate()
    {
        if (falling)
        {
            transform.localPosition = (transform.localPosition + Vector3.up * fallingSpeed);
            // Starting at 0.1 from Remove, the speed drops by 0.00987 each step, so the piece
            // rises for about 10 steps and then falls faster and faster.
            fallingSpeed -= 0.00987f;
        }
        else if (selected)
        {

            // The piece follows the pointer, held 0.2 units above it.
            Vector3 tmp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            tmp.y += 0.2f;
            tmp.z = transform.position.z;

            transform.position = tmp;
            
            // The cell currently under the piece, clamped to the board.
            int cDX = closestDiscreteX(transform.localPosition.x);
            int cDY = closestDiscreteY(transform.localPosition.y);
            // The search starts from the home cell, so the estimate stays there unless a visible
            // shadow cell is strictly nearer. Among equally near cells, the first found in
            // x-then-y order wins.
            int DXest = dx, DYest = dy;
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 8; y++)
                    if (party.shadowGrid[x, y].GetComponent<Animator>().GetBool("Visible")
                        && Mathf.Sqrt(Mathf.Pow(x - cDX, 2) + Mathf.Pow(y - cDY, 2)) < Mathf.Sqrt(Mathf.Pow(DXest - cDX, 2) + Mathf.Pow(DYest - cDY, 2)))
                    {
                        DXest = x;
                        DYest = y;
                    }

            // The piece snaps only when that cell's center lies within 1 unit of the hovered
            // cell's center, which covers the same cell or a side neighbour. For example, with the
            // hovered cell at (3,3), (3,4) is 0.8125 away and snaps, while (4,4) is about 1.149
            // away and does not.
            if (Mathf.Sqrt(Mathf.Pow(continuousXLocal(DXest) - continuousXLocal(cDX), 2) + Mathf.Pow(continuousYLocal(DYest) - continuousYLocal(cDY), 2)) < 1f)
            {
                tmp.x = continuousXLocal(DXest);
                tmp.y = continuousYLocal(DYest);
            }
            else
                tmp.y += 0.2f;

            tmp.z = transform.localPosition.z;
            transform.localPosition = tmp;



            Vector3 start = transform.position;
            // The tether runs from the piece to a point 0.65 below its home cell's center.
            Vector3 end = new Vector3(continuousXLocal(dx), continuousYLocal(dy) - 0.65000004f, transform.position.z);
            GetComponent<LineRenderer>().SetPosition(0, start);
            GetComponent<LineRenderer>().SetPosition(1, end);
            // The width shrinks with tether length and is clamped to [0.04, 0.1]: a length of 5
            // gives (1 - 0.625) / 5 = 0.075, a length of 0 gives 0.2 and is clamped to 0.1, and a
            // length of 8 gives 0, raised to 0.04.
            float lw = (1 - Vector3.Distance(start, end) / 8f) / 5f;
            if (lw < 0.04f)
                lw = 0.04f;
            if (lw > 0.1f)
                lw = 0.1f;

            GetComponent<LineRenderer>().SetWidth(lw, lw);

        }
    }

    /// <summary>
    /// Any type other than the five colors gives -1.
    /// </summary>
    internal static int TypeToNumber(Type t)
    {
        switch(t)
        {
            case Type.RED: return 1;
            case Type.GREEN: return 2;
            case Type.BLUE: return 3;
            case Type.YELLOW: return 4;
            case Type.PINK: return 5;
            default: return -1;
        }
    }

    void OnMouseDown()
    {
        // A press is ignored unless Party is waiting for input and the piece is not falling.
        if (party.state == Party.State.PENDING_UI && !falling)
        {
            GetComponent<Animator>().SetTrigger("Selected");
            FindObjectOfType<MusicManager>().PlayOuWheep();
            // The shadow cells shown here are the snap targets that FixedUpdate searches.
            party.DrawShadowPath(dx, dy);
            selected = true;
            // Draws the held piece one step above its neighbours; OnMouseUp lowers it again.
            GetComponent<SpriteRenderer>().sortingOrder++;
            transform.localScale = Vector2.one * 1.2f;
            selection.SetActive(true);
        }
    }

    void OnMouseUp()
    {
        // The animator trigger and line reset run in every state. Selection and sorting are undone
        // only while PENDING_UI.
        GetComponent<Animator>().SetTrigger("Released");
        GetComponent<LineRenderer>().SetPosition(0, Vector2.zero);
        GetComponent<LineRenderer>().SetPosition(1, Vector2.zero);

        if (party.state == Party.State.PENDING_UI)
        {
            party.HideShadowPath();
            selected = false;
            GetComponent<SpriteRenderer>().sortingOrder--;
            transform.localScale = Vector2.one;
            selection.SetActive(false);


            // The drop cell comes from the position the last FixedUpdate left, which is the
            // snapped cell when a snap applied.
            int nx = closestDiscreteX(transform.localPosition.x);
            int ny = closestDiscreteY(transform.localPosition.y);

            // A falling piece is never passed to MoveTo; a rejected move plays the sound again.
            if (!falling && !party.MoveTo(this, nx, ny, true))
            {
                FindObjectOfType<MusicManager>().PlayOuWheep();
            }
        }
    }

    public void SetDiscretePosition(int nx, int ny)
    {
        // Copying into a Vector2 drops z, so assigning it back sets the local z to 0.
        Vector2 n = transform.localPosition;
        n.x = continuousXLocal(nx);
        n.y = continuousYLocal(ny);
        transform.localPosition = n;
        lastDX = dx;
        lastDY = dy;
        dx = nx;
        dy = ny;

        // On the first placement, previous and initial cells both become the new cell. For
        // example, placing at (2,3) sets last and init to (2,3), and a later move to (4,3) changes
        // only last, to (2,3).
        if(lastDX == -1 || lastDY == -1)
        {
            lastDX = dx;
            lastDY = dy;
            initDX = dx;
            initDY = dy;
        }
    }

    public void Reverse() 
    {
        // Clearing falling also makes a pending LateDesactive skip deactivation if Reverse runs
        // within 1.2 s of Remove.
        falling = false;
        SetDiscretePosition(initDX, initDY);
        SetFrozen(initiallyFrozen);
        // A resting piece sits at -900, one step below the -899 that Remove gives falling pieces,
        // so falling pieces draw in front.
        GetComponent<SpriteRenderer>().sortingOrder = -900;
        selection.SetActive(false);
		
		GetComponent<LineRenderer>().SetPosition(0, Vector2.zero);
        GetComponent<LineRenderer>().SetPosition(1, Vector2.zero);
    }
    


    public static float LocalToGlobalX(float cx)
    {
        // Board is found by name on each call, and only its position is added, not its rotation or
        // scale.
        return GameObject.Find("Board").transform.position.x + cx;
    }
    public static float LocalToGlobalY(float cy)
    {
        return GameObject.Find("Board").transform.position.y + cy;
    }


    public static float continuousXLocal(int dx)
    {
        // Cell center: -3.25 + 0.40625 + dx * 0.8125, so cell 0 gives -2.84375 and cell 7 gives
        // 2.84375.
        return Jelly.GetMinBoardX() + Jelly.SIZE / 2 + (dx * Jelly.SIZE);
    }

    public static float GetMinBoardX()
    {
        return -3.25f;
    }
    public static float GetMinBoardY()
    {
        return -3.25f;
    }



    public static float continuousYLocal(int dy)
    {
        return Jelly.GetMinBoardY() + Jelly.SIZE / 2 + (dy * Jelly.SIZE);
    }


    public static int closestDiscreteX(float cx)
    {
        // Example: cx = -2.84375 gives ceil(0.5) - 1 = 0. A point exactly on a boundary, such as
        // cx = 0, gives ceil(4) - 1 = 3, the lower cell. Values off the board clamp to 0 or 7.
        int targetIndex = Mathf.CeilToInt((cx - Jelly.GetMinBoardX()) / Jelly.SIZE) - 1;
        return (targetIndex < 0) ? 0 : ((targetIndex > 7) ? 7 : targetIndex);
    }

    public static int closestDiscreteY(float cy)
    {
        int targetIndex = Mathf.CeilToInt((cy - Jelly.GetMinBoardY()) / Jelly.SIZE) - 1;
        return (targetIndex < 0) ? 0 : ((targetIndex > 7) ? 7 : targetIndex);
    }

    public void Remove()
    {
        FindObjectOfType<MusicManager>().PlayTouched();
        // A frozen piece needs two removals: the first only thaws it.
        if (frozen)
        {
            SetFrozen(false);
        }
        else
        {
            selection.SetActive(true);
            falling = true;
            // The upward start speed turns the fall into an arc, as traced in FixedUpdate.
            fallingSpeed = 0.1f;
            GetComponent<SpriteRenderer>().sortingOrder = -899;
            Vector3 p = transform.position;
            // Collapses the tether to a point at the piece.
            GetComponent<LineRenderer>().SetPosition(0, p);
            GetComponent<LineRenderer>().SetPosition(1, p);
            StartCoroutine(LateDesactive());
        }
    }

    IEnumerator LateDesactive()
    {
        yield return new WaitForSeconds(1.2f);
        // Deactivates the piece only if Reverse has not cleared falling during the wait.
        if(falling)
            gameObject.SetActive(false);
    }

    public Type RandomType()
    {
        // The integer overload excludes 5, so each of the five colors has a 1 in 5 chance and
        // NOT_SET is never returned.
        int rand = Random.Range(0, 5);
        switch (rand)
        {
            case 0: return Type.BLUE;
            case 1: return Type.RED;
            case 2: return Type.GREEN;
            case 3: return Type.PINK;
            default: return Type.YELLOW;
        }
    }
}
