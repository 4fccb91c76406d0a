/*
 * Runs one level of an 8x8 board puzzle: it builds jellies from the level grid in Intent, accepts
 * moves that travel along a row, column or diagonal over empty cells, and removes every same-type
 * run of three or more through the moved jelly. A move that forms no run is sent back. SetState
 * resolves each move through COMPUTING, CHECK_END and PENDING_UI within one call, while Update
 * starts the end sequence once the grid holds no jelly. Each removal set is kept on a stack for
 * Undo, and the button handlers move between scenes through the shared Intent state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;

public class Party : MonoBehaviour {
    public GameObject askForMore;
    /// <summary>
    /// PENDING_UI waits for the player, COMPUTING resolves the last move, CHECK_END passes straight
    /// back to PENDING_UI, and GAMEOVER runs the end sequence.
    /// </summary>
    public enum State
    {
        PENDING_UI,
        COMPUTING,
        CHECK_END,
        GAMEOVER
    }
    /// <summary>
    /// Cells are indexed [x, y] and null means empty; level row 0 maps to y = 7. Matched frozen
    /// jellies keep their cell.
    /// </summary>
    private Jelly[,] grid = new Jelly[8, 8];
    [HideInInspector]
    public GameObject[,] shadowGrid = new GameObject[8, 8];
    /// <summary>
    /// Each entry is the set of jellies hit by one successful move, newest on top, so Undo rolls
    /// moves back in reverse order.
    /// </summary>
    private Stack<HashSet<Jelly>> droppedJellies = new Stack<HashSet<Jelly>>();

    /// <summary>
    /// Set by MoveTo when check is true and cleared on each return to PENDING_UI.
    /// </summary>
    private Jelly lastDropped;

    public State state;


    private GameObject board;

    /// <summary>
    /// totalJelly comes from the level data and removedJelly counts unfrozen jellies taken off the
    /// grid; together they give the progress fraction.
    /// </summary>
    private int totalJelly;
    private int removedJelly;

    // Use this for initialization
    void Start()
    {
        FindObjectOfType<GoogleAnalyticsV4>().LogEvent("levels", "level_"+Intent.world.Key()+"_"+Intent.level_id.ToString(), "started", 0);
    board = GameObject.Find("Board");
        Init();

        //spawning the shadow
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // Loads a Shadow prefab for each of the 64 cells and places it under Board at the
                // local coordinates Jelly uses for that cell, with z set to 2.
                shadowGrid[i, j] = Instantiate(Resources.Load("Shadow"), Vector2.zero, Quaternion.identity) as GameObject;
                shadowGrid[i, j].transform.parent = board.transform;
                shadowGrid[i, j].transform.localPosition = new Vector3(Jelly.continuousXLocal(i), Jelly.continuousYLocal(j), 2);
            }
        }

        // Entering PENDING_UI also sets the progress bar to 1, since nothing has been removed yet.
        SetState(State.PENDING_UI);
    }

    void Update()
    {
        // The guard keeps GameOver from being started again on later frames once the grid is
        // empty.
        if (state != State.GAMEOVER)
        {
            // Because matched frozen jellies keep their cell, the screen counts as cleared only
            // when no jelly of any kind remains in the grid.
            if (IsScreenCleared())
            {
                SetState(State.GAMEOVER);
            }
        }
    }

    private void Init()
    {
  
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // Level rows are read upside down: cell (i, j) takes level.grid[7 - j, i], so the
                // level's first row becomes y = 7 and its first column x = 0. A zero leaves the
                // cell empty.
                if (Intent.level.grid[7 - j, i] != 0)
                {
                    GameObject instance = Instantiate(Resources.Load("Jelly"), Vector2.zero, Quaternion.identity) as GameObject;
                    Jelly instanceScript = instance.GetComponent<Jelly>();
                    instanceScript.SetType(Jelly.TypeFromNumber(Intent.level.grid[7 - j, i]));
                    // Values above 5 make a frozen jelly; the type still comes from
                    // Jelly.TypeFromNumber on the same value.
                    if (Intent.level.grid[7 - j, i] > 5)
                    {
                        instanceScript.SetFrozen(true);
                        instanceScript.initiallyFrozen = true;
                    }
                    else
                    {
                        instanceScript.SetFrozen(false);
                        instanceScript.initiallyFrozen = false;
                    }
                    instanceScript.transform.parent = board.transform;
                    // Placed with check false so no match is resolved; MoveTo still applies
                    // AllowedMovement, whose path test is skipped when the jelly's current dx or
                    // dy is -1.
                    MoveTo(instanceScript, i, j, false);
                }
            }
        }


        GameObject.Find("LevelText").GetComponent<Text>().text = Lang.get("level")+" "+Intent.level_id;
        GameObject.Find("DifficultyText").GetComponent<Text>().text = Lang.get(Intent.world.Key());

        totalJelly = Intent.level.Count();

        // Tutorial levels 1 to 4 each add their own helper overlay under Canvas, and the undo
        // button is hidden for every tutorial level.
        if (Intent.world is WorldTutorial)
        {
            if (Intent.level_id == 1)
            {
                Instantiate(Resources.Load("FirstHelper"), GameObject.Find("Canvas").transform, false);
            }
            if (Intent.level_id == 2)
            {
                Instantiate(Resources.Load("SecondHelper"), GameObject.Find("Canvas").transform, false);
            }
            if (Intent.level_id == 3)
            {
                Instantiate(Resources.Load("ThirdHelper"), GameObject.Find("Canvas").transform, false);
            }
            if (Intent.level_id == 4)
            {
                Instantiate(Resources.Load("FourthHelper"), GameObject.Find("Canvas").transform, false);
            }
            GameObject.Find("UndoButton").SetActive(false);
        }
    }

    /**
     * Déplace la jelly si c'est autorisé.
     * Check & met à jour la grille indépendamment.
     * @return false si le mouvement est interdit/impossible
     */

    public bool MoveTo(Jelly j, int dx, int dy, bool check = true)
    {
        // A refused move puts the jelly back in its previous cell when that cell is on the board
        // and snaps it to that cell.
        if (!AllowedMovement(j.dx, j.dy, dx, dy))
        {
            if (InBoardPosition(j.dx, j.dy))
            {
                grid[j.dx, j.dy] = j;
            }
            j.SetDiscretePosition(j.dx, j.dy);
            return false;
        }

        // The old cell is cleared first; a jelly with an off-board coordinate such as -1 has no
        // cell to clear.
        if (InBoardPosition(j.dx, j.dy))
        {
            grid[j.dx, j.dy] = null;
        }
        grid[dx, dy] = j;
        j.SetDiscretePosition(dx, dy);

        // SetState(COMPUTING) resolves the move at once and may revert it before MoveTo returns,
        // so true means the move was accepted, not that it matched.
        if (check)
        {
            lastDropped = j;
            SetState(State.COMPUTING);
        }

        return true;
    }

    /// <summary>
    /// Transitions run inside the call: COMPUTING leads to CHECK_END and then PENDING_UI through
    /// nested SetState calls, so one move is fully resolved before SetState returns.
    /// </summary>
    private void SetState(State _state)
    {
        state = _state;

        switch (state)
        {
            case State.GAMEOVER:
                StartCoroutine(GameOver());
                break;
            case State.CHECK_END:
                SetState(State.PENDING_UI);
                break;
            case State.COMPUTING:
                // The set is empty when no direction has a run of three or more through
                // lastDropped.
                HashSet<Jelly> l = GetSameAndAligned(lastDropped);
                if (l.Count == 0)
                {
                    // With no match the jelly leaves its new cell, Reverse is applied, and the
                    // jelly is written back at whatever dx, dy hold afterwards, which takes the
                    // move back on the grid.
                    grid[lastDropped.dx, lastDropped.dy] = null;
                    lastDropped.Reverse();
                    grid[lastDropped.dx, lastDropped.dy] = lastDropped;
                    SetState(State.PENDING_UI);
                }
                else
                {
                    // Unfrozen jellies free their cell and count as removed; frozen ones keep
                    // their cell and are not counted, yet Remove is called on every jelly in the
                    // set.
                    foreach (Jelly jelly in l)
                    {
                        if (!jelly.GetFrozen())
                        {
                            grid[jelly.dx, jelly.dy] = null;
                            removedJelly++;
                        }
                        jelly.Remove();
                    }
                    // The whole set, frozen members included, is saved so Undo can restore it.
                    droppedJellies.Push(l);
                    SetState(State.CHECK_END);
                }
                break;
            case State.PENDING_UI:
                lastDropped = null;
                // Fraction still on the board: for example 10 jellies with 4 removed gives 0.6.
                FindObjectOfType<ProgressBar>().SetValue((float)(totalJelly - removedJelly) / totalJelly);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rolls back only the newest removal set and does nothing on an empty stack. Each jelly is
    /// reactivated, restarts its animation, has Reverse applied and is written back into the grid
    /// at its resulting coordinates.
    /// </summary>
    public void Undo()
    {
        if (droppedJellies.Count > 0)
        {
            HashSet<Jelly> l = droppedJellies.Pop();
            foreach (Jelly jelly in l)
            {
                jelly.gameObject.SetActive(true);
                jelly.GetComponent<Animator>().SetTrigger("Restart");
                // A jelly that only thawed kept its cell and was not counted as removed.
                if (grid[jelly.dx, jelly.dy] != jelly)
                {
                    removedJelly--;
                }
                jelly.Reverse();
                grid[jelly.dx, jelly.dy] = jelly;
            }
            // Same formula as in PENDING_UI, so the bar climbs back by the restored count.
            FindObjectOfType<ProgressBar>().SetValue((float)(totalJelly - removedJelly) / totalJelly);
        }
    }

    /// <summary>
    /// Optionally signs in and reports achievement and score, logs success, waits 1.5 seconds,
    /// plays the coin sound, records the best passed level and shows the result panel. The sign-in
    /// callback runs on its own schedule and the rest does not wait for it.
    /// </summary>
    private IEnumerator GameOver()
    {
        // Sign-in is tried only while this counter is 0; each failed or refused sign-in increments
        // it, so one failure stops later attempts.
        if (PlayerPrefs.GetInt("gpg_denied_or_failed", 0) == 0)
        {
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    string achievementID = string.Empty;
                    // The achievement depends on level and world: tutorial level 4, beginner
                    // levels 10 and 20, master level 10; any other pair reports none.
                    switch (Intent.level_id)
                    {
                        case 4:
                    if (Intent.world is WorldTutorial) { achievementID = "YOUR_ACHIEVEMENT_ID_1"; }
                            break;
                        case 10:
                    if (Intent.world is WorldBeginner) { achievementID = "YOUR_ACHIEVEMENT_ID_2"; }
                    if (Intent.world is WorldMaster) { achievementID = "YOUR_ACHIEVEMENT_ID_3"; }
                            break;
                        case 20:
                    if (Intent.world is WorldBeginner) { achievementID = "YOUR_ACHIEVEMENT_ID_4"; }
                            break;
                        default:
                            break;
                    }
                    if (achievementID != string.Empty)
                    {
                        Social.ReportProgress(achievementID, 100.0f, (bool s) =>
                        {
                        });
                    }
                    // On every successful sign-in the level number itself is reported as the
                    // leaderboard score.
                    Social.ReportScore(Intent.level_id, "YOUR_LEADERBOARD_ID", (bool s) =>
                    {
                    });
                }
                else
                {
                    PlayerPrefs.SetInt("gpg_denied_or_failed", PlayerPrefs.GetInt("gpg_denied_or_failed", 0) + 1);
                }
            });
        }

        FindObjectOfType<GoogleAnalyticsV4>().LogEvent("levels", "level_" + Intent.world.Key() + "_" + Intent.level_id.ToString(), "succeed", 0);
        yield return new WaitForSeconds(1.5f);
        FindObjectOfType<MusicManager>().PlayCoin();
        // Best passed only ever increases, so replaying an earlier level leaves it unchanged.
        if (Intent.level_id > Intent.world.bestPassed())
        {
            Intent.world.SetBestPassed(Intent.level_id);
        }

        GameObject go = Instantiate(Resources.Load("GameOverPanel"), Vector2.zero, Quaternion.identity) as GameObject;
        // The panel is parented to Canvas without keeping its world position, then its four
        // buttons are wired to this class's handlers.
        go.transform.SetParent(GameObject.Find("Canvas").transform, false);
        go.transform.Find("Image/Share").GetComponent<Button>().onClick.AddListener(OnShareButtonPressed);
        go.transform.Find("Image/NextButton").GetComponent<Button>().onClick.AddListener(OnNextButtonPressed);
        go.transform.Find("Image/BackButton").GetComponent<Button>().onClick.AddListener(OnLevelSelectionButtonPressed);
        go.transform.Find("Image/ReplayButton").GetComponent<Button>().onClick.AddListener(OnReplayButtonPressed);
        // The rating prompt appears once, after level 5; the flag is set before the dialog shows,
        // so dismissing it still prevents a repeat.
        if (Intent.level_id == 5 && PlayerPrefs.GetInt("HasBeenAskedToRate", 0) == 0)
        {
            PlayerPrefs.SetInt("HasBeenAskedToRate", 1);
            GameObject dialog = Instantiate(Resources.Load("YesNoDialog"), Vector2.zero, Quaternion.identity) as GameObject;
            dialog.transform.FindChild("Image/Text").GetComponent<Text>().text = Lang.get("doyoulike");
            // Yes opens a second dialog asking to rate, whose yes opens the store page; each
            // choice destroys its own dialog.
            dialog.transform.FindChild("Image/yes").GetComponent<Button>().onClick.AddListener(delegate {
                GameObject dialog2 = Instantiate(Resources.Load("YesNoDialog"), Vector2.zero, Quaternion.identity) as GameObject;
                dialog2.transform.FindChild("Image/Text").GetComponent<Text>().text = Lang.get("wanttorate");
                dialog2.transform.FindChild("Image/yes").GetComponent<Button>().onClick.AddListener(delegate 
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.draft.lineamania");
                    Destroy(dialog2);
                });
                dialog2.transform.FindChild("Image/no").GetComponent<Button>().onClick.AddListener(delegate
                {
                    Destroy(dialog2);
                });
                Destroy(dialog);
            });
            dialog.transform.FindChild("Image/no").GetComponent<Button>().onClick.AddListener(delegate
            {
                Destroy(dialog);
            });
        }
    }

    /// <summary>
    /// True only when all 64 cells are null.
    /// </summary>
    private bool IsScreenCleared()
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (grid[i, j] != null)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Union of the vertical, horizontal, rising-diagonal and falling-diagonal runs; a jelly in
    /// several runs appears once.
    /// </summary>
    private HashSet<Jelly> GetSameAndAligned(Jelly _startPoint)
    {

        HashSet<Jelly> l = new HashSet<Jelly>();

        GetSameAndAligned(_startPoint, Vector2.up, l);
        GetSameAndAligned(_startPoint, Vector2.right, l);
        GetSameAndAligned(_startPoint, new Vector2(1,1), l);
        GetSameAndAligned(_startPoint, new Vector2(1, -1), l);
        return l;
    }

    /// <summary>
    /// Walks backward along the direction from the start cell, then forward, while cells stay on
    /// the board and hold the start's type; the start is met by both walks but added once. Only a
    /// run of three or more is merged. Example: start (3,3) with the same type at (3,4) and (3,5)
    /// and another type at (3,2) gives (3,3), (3,4), (3,5) for Vector2.up.
    /// </summary>
    private void GetSameAndAligned(Jelly _startPoint, Vector2 _direction, HashSet<Jelly> l2)
    {
        List<Jelly> l = new List<Jelly>();

        int dx = _startPoint.dx;
        int dy = _startPoint.dy;
        while (dx >= 0 && dy >= 0 && dx < 8 && dy < 8 && IsOfType(_startPoint.type, dx, dy))
        {
            if (!l.Contains(grid[dx, dy]))
            {
                l.Add(grid[dx, dy]);
            }
            dx -= (int)_direction.x;
            dy -= (int)_direction.y;
        }
        dx = _startPoint.dx;
        dy = _startPoint.dy;
        while (dx >= 0 && dy >= 0 && dx < 8 && dy < 8 && IsOfType(_startPoint.type, dx, dy))
        {
            if (!l.Contains(grid[dx, dy]))
            {
                l.Add(grid[dx, dy]);
            }
            dx += (int)_direction.x;
            dy += (int)_direction.y;
        }
        if (l.Count >= 3)
        {
            foreach (Jelly jelly in l)
            {
                l2.Add(jelly);
            }
        }
    }

    private bool IsOfType(Jelly.Type _type, int _dx, int _dy)
    {
        // Off-board or empty cells never match, which is what ends each walk.
        return InBoardPosition(_dx, _dy) && grid[_dx, _dy] != null && grid[_dx, _dy].type == _type;
    }

    private bool InBoardPosition(int dx, int dy)
    {
        return (dx >= 0 && dx < 8 && dy >= 0 && dy < 8);
    }

    /// <summary>
    /// A cell a path may pass through: on the board and empty.
    /// </summary>
    private bool IsCrossablePosition(int dx, int dy)
    {
        return (InBoardPosition(dx, dy) && grid[dx, dy] == null);
    }

    /// <summary>
    /// Same row, same column or exact diagonal: (0,0) to (2,2) passes, (0,0) to (2,3) fails.
    /// </summary>
    public bool IsInAllowedDirection(int fx, int fy, int tx, int ty)
    {
        if (fx != tx && fy != ty)
        {
            if (Mathf.Abs(fx - tx) != Mathf.Abs(fy - ty))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The target must be on the board and empty; with a -1 origin coordinate that is enough.
    /// Otherwise the target must share a row, column or exact diagonal with the origin, and every
    /// cell strictly between them must be crossable.
    /// </summary>
    public bool AllowedMovement(int fx, int fy, int tx, int ty)
    {
        if (!InBoardPosition(tx, ty))
        {
            return false;
        }

        if (grid[tx, ty] != null)
        {
            return false;
        }

        if (fx == -1 || fy == -1) //an unmovable jelly
        {
            return true;
        }

        if (fx != tx && fy != ty)
        {
            if (Mathf.Abs(fx - tx) != Mathf.Abs(fy - ty))
            {
                return false;
            }
        }
        int x = fx;
        int y = fy;
        Debug.Log("start from " + x + " " + y);

        // Each step is -1, 0 or 1 per axis: from (1,1) to (4,4) the loop checks (2,2) and (3,3),
        // since the target was checked above.
        int decX = (tx == fx) ? 0 : (int)Mathf.Sign(tx - fx);
        int decY = (ty == fy) ? 0 : (int)Mathf.Sign(ty - fy);
        Debug.Log("dec is " + decX + " " + decY);
        x += decX;
        y += decY;
        while (x != tx || y != ty)
        {
            if (!IsCrossablePosition(x, y))
            {
                return false;
            }
            x += decX;
            y += decY;
        }

        return true;
    }

    /// <summary>
    /// Shows the shadow of every cell a jelly at (fx, fy) could move to; nothing is hidden here, so
    /// earlier shadows stay until HideShadowPath runs.
    /// </summary>
    public void DrawShadowPath(int fx, int fy)
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {

                if (AllowedMovement(fx, fy, i, j))
                {
                    shadowGrid[i, j].GetComponent<Animator>().SetBool("Visible", true);
                }
            }
        }
    }

    public void HideShadowPath()
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                shadowGrid[i, j].GetComponent<Animator>().SetBool("Visible", false);
            }
        }
    }

    public static void OnLevelSelectionButtonPressed()
    {
        Application.LoadLevel("level_selection");
    }

    /// <summary>
    /// When the world has no next level, the tutorial hands over to level 1 of the beginner world
    /// and other worlds load world_end. Outside the tutorial an ad is proposed only past level 5 or
    /// once HasBeenAskedToRate is set.
    /// </summary>
    public static void OnNextButtonPressed()
    {
        Intent.level_id++;
        Intent.level = Intent.world.Get(Intent.level_id);
        if (Intent.level == null)
        {
            if (Intent.world is WorldTutorial)
            {
                Intent.world = new WorldBeginner();
                Intent.level_id = 1;
                Intent.level = Intent.world.Get(Intent.level_id);
                UnityEngine.SceneManagement.SceneManager.LoadScene("game");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("world_end");
            }
        }
        else
        {
            if (!(Intent.world is WorldTutorial))
            {
                if (Intent.level_id > 5 || PlayerPrefs.GetInt("HasBeenAskedToRate", 0) == 1)
                {
                    AdbuddizLoader.ProposeAdDisplay();
                }
            }
            Application.LoadLevel("game");
        }
    }

    /// <summary>
    /// Unless ads were removed, a ready rewarded video must complete before GameOver runs;
    /// otherwise GameOver runs at once. Fetch requests the next video right after Show.
    /// </summary>
    public void OnSkipPressed()
    {
        if (PlayerPrefs.GetInt("BoughtRemoveAds", 0) == 0 && AdBuddizBinding.RewardedVideo.IsReadyToShow())
        {
            // These are static events, so each callback detaches both handlers, keeping this
            // instance from reacting to a later video.
            AdBuddizRewardedVideoManager.didComplete += this.VideoComplete;
            AdBuddizRewardedVideoManager.didNotComplete += this.VideoNotComplete;
            AdBuddizBinding.RewardedVideo.Show();
            AdBuddizBinding.RewardedVideo.Fetch();
        }
        else
        {
            StartCoroutine(GameOver());
        }
    }

    public void VideoComplete()
    {
        AdBuddizRewardedVideoManager.didComplete -= this.VideoComplete;
        AdBuddizRewardedVideoManager.didNotComplete -= this.VideoNotComplete;
        StartCoroutine(GameOver());
    }

    public void VideoNotComplete()
    {
        AdBuddizRewardedVideoManager.didComplete -= this.VideoComplete;
        AdBuddizRewardedVideoManager.didNotComplete -= this.VideoNotComplete;
    }

    public void OnReplayButtonPressed()
    {
        Application.LoadLevel("game");
    }

    public void OnClickHome()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("level_selection");
    }

    /// <summary>
    /// Builds an Android send intent with plain text, a subject and the localized share text plus
    /// the store link, starts it from the current Unity activity and logs a share event.
    /// </summary>
    public static void OnShareButtonPressed()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Cut The Buttons");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), Lang.get("intentsharetext") + " : https://play.google.com/store/apps/details?id=com.draft.lineamania");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
        FindObjectOfType<GoogleAnalyticsV4>().LogEvent("action", "share", "share", 0);
    }
}
