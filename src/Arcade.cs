/*
 * Runs one puzzle level on an 8x8 board: Start builds pieces from Intent.level into grid, places a
 * shadow marker on every cell and waits in PENDING_UI. A drop goes through MoveTo, which checks
 * AllowedMovement (an empty target reached by a clear straight or diagonal path) and, when asked
 * to check, stores lastDropped and enters COMPUTING. SetState then runs the whole turn at once: a
 * drop that forms no line of three same-type pieces is reversed, otherwise the line is removed and
 * pushed for Undo, and an empty board leads to GAMEOVER. GameOver reports the result and shows a
 * panel whose buttons call the static scene handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class Arcade : MonoBehaviour {
	/// <summary>
	/// States of a turn; one SetState(COMPUTING) call recurses through CHECK_END to either
	/// PENDING_UI or GAMEOVER.
	/// </summary>
	public enum State
	{
		PENDING_UI,
		COMPUTING,
		CHECK_END,
		GAMEOVER,
	}


	/// <summary>
	/// Board cells indexed [x, y]; null is an empty cell, and a piece on the board sits at the cell
	/// matching its own dx, dy.
	/// </summary>
	private Jelly[,] grid = new Jelly[8, 8];
	private GameObject[,] shadowGrid = new GameObject[8, 8];

	public GameObject askForMore;
	
	private Jelly lastDropped;

	public State state;

	private GameObject board;

	/// <summary>
	/// Groups removed per successful drop, newest on top, so Undo restores them in reverse order.
	/// </summary>
	private Stack<HashSet<Jelly>> droppedJellies = new Stack<HashSet<Jelly>>();

	private int totalJelly;
	/// <summary>
	/// Incremented per removed piece and decremented per piece restored by Undo.
	/// </summary>
	private int removedJelly;

	void Start()
	{
		FindObjectOfType<GoogleAnalyticsV4> ().LogEvent ("levels", "level_"+Intent.world.Key() + "_" + Intent.level_id , "started", 0);
		// Board must be found before Init, which parents every new piece to it.
		board = GameObject.Find ("Board");

		Init ();

		for(int dx = 0; dx < 8; dx++)
		{
			for(int dy = 0; dy < 8; dy++)
			{
				shadowGrid[dx, dy] = Instantiate (Resources.Load ("Shadow"), Vector2.zero, Quaternion.identity) as GameObject;
				shadowGrid[dx, dy].transform.parent = board.transform;
				shadowGrid[dx, dy].transform.localPosition = new Vector3 (Jelly.continuousXLocal(dx), Jelly.continuousYLocal (dy), 2f);
			}
		}

		SetState (State.PENDING_UI);
	}

	void Init()
	{
		for(int dx = 0; dx < 8; dx++)
		{
			for(int dy = 0; dy < 8; dy++)
			{
				// Level rows run top to bottom, so level row r, column c lands at x = c, y = 7 -
				// r; level cell [0, 3] becomes board cell (3, 7).
				if(Intent.level.grid[7-dy, dx] != 0)
				{
					Jelly piece = (Instantiate (Resources.Load("Jelly"), Vector2.zero, Quaternion.identity) as GameObject).GetComponent<Jelly>();
					piece.SetType(Jelly.TypeFromNumber(Intent.level.grid[7-dy, dx]));
					piece.transform.parent = board.transform;
					
					// Passing false places the piece without starting a turn.
					MoveTo (piece, dx, dy, false);
				}
			}
		}

		GameObject.Find ("LevelText").GetComponent <Text>().text = "Level " + Intent.level_id;
		totalJelly = Intent.level.Count ();

		// tutorial
		if(Intent.world is WorldTutorial)
		{
			if(Intent.level_id == 1)
			{
				Instantiate (Resources.Load ("FirstHelper"), new Vector2 (0f, 3.15f), Quaternion.identity);
			}

			if(Intent.level_id == 2)
			{
				Instantiate (Resources.Load ("SecondHelper"), new Vector2 (0f, 3.27f), Quaternion.identity);
			}

			if(Intent.level_id == 3)
			{
				Instantiate (Resources.Load ("ThirdHelper"), new Vector2 (0f, -4.89f), Quaternion.identity);
			}

			if(Intent.level_id == 4)
			{
				Instantiate (Resources.Load ("FourthHelper"), new Vector2 (0f, -5.05f), Quaternion.identity);
			}

			// Tutorial levels have no undo.
			GameObject.Find ("UndoButton").SetActive (false);
		}
	}


	public bool MoveTo(Jelly j, int dx, int dy, bool check)
	{
		// On rejection the piece is written back into its old cell when that cell is on the board,
		// then shown at that cell again.
		if(! AllowedMovement(j.dx, j.dy, dx, dy))
		{
			if(InBoardPosition (j.dx, j.dy))
			{
				grid[j.dx, j.dy] = j; // reput, because of wrong check (avoid superposition)
			}
			// snap back 
			j.SetDiscretePosition (j.dx, j.dy);
			return false;
		}


		// Clearing the old cell first keeps the piece from occupying two cells.
		if(InBoardPosition (j.dx, j.dy))
		{
			grid[j.dx, j.dy] = null;
		}

		grid[dx, dy] = j;
		j.SetDiscretePosition (dx, dy);

		// Only a checked move starts a turn.
		if(check)
		{
			lastDropped = j;
			SetState (State.COMPUTING);
		}

		
		return true;
	}

	void SetState(State _state)
	{
		state = _state;
		switch(state)
		{
		case State.GAMEOVER:
			StartCoroutine(GameOver ());
			break;
		case State.CHECK_END:
			if(IsScreenCleared())
			{
				SetState (State.GAMEOVER);
			}
			else
			{
				SetState (State.PENDING_UI);
			}
			break;
		case State.COMPUTING:
			HashSet<Jelly> tmp = GetSameAndAligned (lastDropped);
			// No line formed: the piece leaves its current cell and is registered again at
			// whatever cell its dx, dy hold after Reverse.
			if(tmp.Count == 0)
			{
				// not a plan ! canceled.
				grid[lastDropped.dx, lastDropped.dy] = null;
				lastDropped.Reverse ();
				grid[lastDropped.dx, lastDropped.dy] = lastDropped;
				SetState (State.PENDING_UI);
			}
			else
			{
				// Every matched piece leaves the grid and counts as removed; the whole group is
				// one undo step.
				foreach(Jelly j in tmp)
				{
					grid[j.dx, j.dy] = null;
					j.Remove ();
					removedJelly ++;
				}

				droppedJellies.Push(tmp);

				SetState (State.CHECK_END);
			}
			break;
		case State.PENDING_UI:
			lastDropped = null;
			break;
		}
	}

	public void Undo()
	{
		// Does nothing with no recorded groups; each restored piece is reactivated, its animator
		// restarted, reversed and written back at the cell its dx, dy hold after Reverse.
		if(droppedJellies.Count > 0)
		{
			HashSet<Jelly> cancelTmp = droppedJellies.Pop ();
			foreach(Jelly j in cancelTmp)
			{
				j.gameObject.SetActive (true);
				j.GetComponent<Animator>().SetTrigger("Restart");
				j.Reverse ();
				removedJelly --;
				grid[j.dx, j.dy] = j;
			}
		}
	}

	IEnumerator GameOver()
	{
		// Sign-in is tried only while the stored failure count is zero; a failure increments it,
		// so later game overs skip sign-in.
		if(PlayerPrefs.GetInt ("gpg_denied_or_failed", 0) == 0)
		{

			Social.localUser.Authenticate ((bool success) => {
				if(success)
				{
					string achievementId = string.Empty;
					// The achievement depends on level number and world type; any other
					// combination, such as level 20 outside the beginner world, leaves the id
					// empty and nothing is reported.
					switch (Intent.level_id)
					{
						case 4:
							if(Intent.world is WorldTutorial)
							{
								achievementId = "ACHIEVEMENT_STUDY_CRYSTAL_BALL_ID";
							}
							break;
						case 10:
							if(Intent.world is WorldBeginner)
							{
								achievementId = "ACHIEVEMENT_SWEET_DREAMS_ID";
							}
							if(Intent.world is WorldMaster)
							{
								achievementId = "ACHIEVEMENT_FIRST_DIVES_ID";
							}
							break;
						case 20:
							if(Intent.world is WorldBeginner)
							{
								achievementId = "ACHIEVEMENT_LETS_HAVE_A_BREAK_ID";
							}
							break;
					}

					if(achievementId != string.Empty)
						Social.ReportProgress (achievementId, 100.0f, (bool s) => {});

					// The score submitted is the level number itself.
					Social.ReportScore (Intent.level_id, "LEADERBOARD_LEVEL_SELECTOR_ID", (bool s) => {});
				}
				else
				{
					PlayerPrefs.SetInt ("gpg_denied_or_failed", PlayerPrefs.GetInt ("gpg_denied_or_failed", 0) + 1);
				}
			});
		}
		FindObjectOfType<GoogleAnalyticsV4> ().LogEvent ("levels", "level_"+Intent.world.Key() + "_" + Intent.level_id , "succeed", 0);
		// The panel appears 1.5 seconds after the success event is logged.
		yield return new WaitForSeconds (1.5f);
		FindObjectOfType<MusicManager> ().PlayCoin ();
		// The stored best only rises: replaying level 3 after passing 7 leaves 7.
		if(Intent.level_id > Intent.world.bestPassed())
		{
			Intent.world.SetBestPassed(Intent.level_id);
		}
		GameObject go = Instantiate (Resources.Load ("GameOverPanel"), Vector2.zero, Quaternion.identity) as GameObject;
		// Passing false keeps the panel's local layout under the canvas instead of its world
		// position.
		go.transform.SetParent(GameObject.Find("Canvas").transform, false);

		go.transform.Find ("Share").GetComponent<Button>().onClick.AddListener(() => OnShareButtonPressed ());
		go.transform.Find ("NextButton").GetComponent<Button>().onClick.AddListener (() => OnNextButtonPressed ());
		go.transform.Find ("BackButton").GetComponent<Button>().onClick.AddListener (() => OnLevelSelectionButtonPressed ());
		go.transform.Find ("ReplayButton").GetComponent<Button>().onClick.AddListener (() => OnReplayButtonPressed ());
	}


	bool IsScreenCleared()
	{
		for(int dx = 0; dx < 8; dx++)
		{
			for(int dy = 0; dy < 8; dy++)
			{
				if(grid[dx, dy] != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Unions the runs along the four axes through the start piece: vertical, horizontal and both
	/// diagonals. An empty set means no axis held three or more in a row.
	/// </summary>
	HashSet<Jelly> GetSameAndAligned(Jelly _startPoint)
	{
		HashSet<Jelly> ret = new HashSet<Jelly>();
		GetSameAndAligned (_startPoint, Vector2.up, ret);
		GetSameAndAligned (_startPoint, Vector2.right, ret);
		GetSameAndAligned (_startPoint, new Vector2(1, 1), ret);
		GetSameAndAligned (_startPoint, new Vector2(1, -1), ret);
		
		return ret;
	}

	/// <summary>
	/// Walks back from the start along the direction, then forward, collecting the unbroken run of
	/// cells holding the start's type; the start is met twice but added once. A run of at least
	/// three, start included, goes into l2. With Vector2.right from (3,3), if (1,3), (2,3) and
	/// (4,3) match but (0,3) and (5,3) don't, the run is four pieces.
	/// </summary>
	void GetSameAndAligned(Jelly _startPoint, Vector2 _direction, HashSet<Jelly> l2)
	{
		List<Jelly> tmp = new List<Jelly>();
		
		int currentDx = _startPoint.dx;
		int currentDy = _startPoint.dy;

		//     *
		//     *
		// ****O***
		//     *
		//     *
		//     *

		while(currentDx >= 0 && currentDy >= 0 && currentDx < 8 && currentDy < 8 && IsOfType (_startPoint.type, currentDx, currentDy))
		{
			if(! tmp.Contains (grid[currentDx, currentDy]))
			{
				tmp.Add (grid[currentDx, currentDy]);
			}
			currentDx -= (int) _direction.x;
			currentDy -= (int) _direction.y;
		}
		
		currentDx = _startPoint.dx;
		currentDy = _startPoint.dy;
		
		while(currentDx >= 0 && currentDy >= 0 && currentDx < 8 && currentDy < 8 && IsOfType (_startPoint.type, currentDx, currentDy))
		{
			if(! tmp.Contains (grid[currentDx, currentDy]))
			{
				tmp.Add (grid[currentDx, currentDy]);
			}
			currentDx += (int) _direction.x;
			currentDy += (int) _direction.y;
		}
		
		if(tmp.Count >= 3)
		{
			foreach(Jelly j in tmp)
			{
				l2.Add (j);
			}
		}
	}


	/// <summary>
	/// False for off-board or empty cells, so the walks stop at edges and gaps.
	/// </summary>
	bool IsOfType(Jelly.Type _type, int _dx, int _dy)
	{
		return InBoardPosition (_dx, _dy) && grid[_dx, _dy] != null && grid[_dx, _dy].type == _type;
	}

	bool InBoardPosition(int dx, int dy)
	{
		return dx >= 0 && dx < 8 && dy >= 0 && dy < 8;
	}

	bool IsCrossablePosition(int dx, int dy)
	{
		return InBoardPosition(dx, dy) && grid [dx, dy] == null;
	}

	/// <summary>
	/// True when the target shares a row, column or diagonal with the origin, the origin included;
	/// from (2,2), (5,5) passes and (4,5) fails. Occupancy is not checked.
	/// </summary>
	public bool IsInAllowedDirection(int fx, int fy, int tx, int ty)
	{
		if(fx != tx && fy != ty && Mathf.Abs (fx - tx) != Mathf.Abs (fy - ty))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// A move needs an empty on-board target. An origin with -1 in either coordinate may go to any
	/// such cell; otherwise the path must be straight or diagonal with every cell strictly between
	/// origin and target empty.
	/// </summary>
	public bool AllowedMovement(int fx, int fy, int tx, int ty)
	{
		if(! InBoardPosition (tx, ty))
		{
			return false;
		}
		
		if(grid[tx, ty] != null)
		{
			// means another aligned jelly
			return false;
		}


		if(fx == -1 || fy == -1)
		{
			return true;
		}
		
		if(fx != tx && fy != ty && Mathf.Abs (fx - tx) != Mathf.Abs (fy - ty))
		{
			return false;
		}
		
		int currentDx = fx;
		int currentDy = fy;

		Debug.Log ("start from " + currentDx + " " + currentDy);

		// Each step is -1, 0 or 1 per axis; from (1,1) to (4,4) it is (1,1) and the loop checks
		// (2,2) and (3,3). The direction check above makes stepping land exactly on the target,
		// and a target equal to the origin gives a zero step that skips the loop.
		int decDx = tx == fx ? 0 : (int) Mathf.Sign (tx - fx);
		int decDy = ty == fy ? 0 : (int) Mathf.Sign (ty - fy);

		Debug.Log ("dec is " + decDx + " " + decDy);
		
		currentDx += decDx;
		currentDy += decDy;
		
		while(currentDx != tx || currentDy != ty)
		{
			if(! IsCrossablePosition (currentDx, currentDy))
			{
				return false;
			}
			
			currentDx += decDx;
			currentDy += decDy;
		}
		
		return true;
	}

	/// <summary>
	/// Shows the shadow on every cell in the origin's row, column and diagonals, occupied or not.
	/// </summary>
	public void DrawShadowPath(int fx, int fy)
	{
		for(int dx = 0; dx < 8; dx++)
		{
			for(int dy = 0; dy < 8; dy++)
			{
				if(IsInAllowedDirection (fx, fy, dx, dy))
				{
					shadowGrid[dx,dy].GetComponent <Animator>().SetTrigger("Show");
				}
			}
		}
	}

	/// <summary>
	/// Hides all 64 shadows, whichever were shown.
	/// </summary>
	public void HideShadowPath()
	{
		for(int dx = 0; dx < 8; dx ++)
		{
			for(int dy = 0; dy < 8; dy ++)
			{
				shadowGrid[dx,dy].GetComponent <Animator>().SetTrigger("Hide");
			}
		}
	}

	public static void OnLevelSelectionButtonPressed()
	{
		Application.LoadLevel ("level_selection");
	}

	/// <summary>
	/// Changes only Intent before reloading the game scene, whose Init reads the new level.
	/// </summary>
	public static void OnNextButtonPressed()
	{
		Intent.level_id ++;
		Intent.level = Intent.world.Get(Intent.level_id);
		// A null from Get means the world has no next level, so the Intent goes back to the level
		// just played and the AskForMore screen is shown in place of loading one.
		if(Intent.level == null)
		{
			Intent.level_id --;
			Intent.level = Intent.world.Get(Intent.level_id);
			Instantiate (Resources.Load ("AskForMore"), Vector2.zero, Quaternion.identity);
		}
		else
		{
			// The ad loader is asked before the next level loads.
			AdbuddizLoader.ProposeAdDisplay ();
			Application.LoadLevel ("game");
		}
	}

	public static void OnReplayButtonPressed()
	{
		Application.LoadLevel ("game");
	}

	public static void OnShareButtonPressed()
	{
		// Builds an Android ACTION_SEND intent with a plain-text subject and message through JNI,
		// starts it from Unity's current activity, then logs a share event; the Java classes exist
		// only on Android.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
	
		// Create the intent
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		// Set the action
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), "Cut The Buttons");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), "Hey ! Check out this cool puzzle game : https://play.google.com/store/apps/details?id=com.example.lineamania");
		
		
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
		FindObjectOfType<GoogleAnalyticsV4> ().LogEvent ("action", "share", "share", 0);
	}
}
