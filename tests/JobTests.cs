/*
 * Runs the game end to end. Each test starts it with Play.Start or Play.Home, then feeds Play.Run
 * text steps such as "tap", "drag", "play", "scene", "key" and "wait". It then checks the loaded
 * scene name, objects found by path, static state in Intent, World and PlayerPrefs, and the lines
 * printed while the steps ran. Play.Start, Play.Run and Play.Capture return that printed output as
 * one string, which is how analytics, ads, opened URLs and saved games are observed. Engine.Press
 * and Engine.Release act on one object when a test must look between press and release.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, through the player's scenes.</summary>
public class JobTests
{
    /// <summary>
    /// Takes the Jelly component of each live object, skips objects without one, and returns the
    /// first whose dx and dy match. First throws if none match, so a missing jelly fails the test
    /// at once.
    /// </summary>
    static Jelly JellyAt(int x, int y)
    {
        return Engine.Live().Select(go => go.GetComponent<Jelly>()).First(j => j != null && j.dx == x && j.dy == y);
    }

    [Fact]
    public void StartAsksForALanguageThenOpensTutorialLevel1()
    {
        string output = Play.Start();
        Assert.Equal("lang_selector", Application.loadedLevelName);
        Assert.Contains("achievement reported: ACHIEVEMENT_TECHNICIAN_ID 100", output);
        // TimeSpan prints one day as 1.00:00:00, so this checks a notification with id 1 scheduled
        // a day ahead.
        Assert.Contains("notification scheduled: 1 in 1.00:00:00: The jellies are waiting!", output);
        Assert.Contains("analytics screen: start", output);

        // The wait of 0.02 is one frame by the Time stub, after which the scene name and Intent
        // are read.
        Play.Run("tap English", "wait 0.02");
        Assert.Equal("game", Application.loadedLevelName);
        Assert.True(Intent.world is WorldTutorial && Intent.level_id == 1);
        Assert.NotNull(GameObject.Find("Canvas/FirstHelper(Clone)"));
        Assert.Null(GameObject.Find("UndoButton"));
    }

    [Fact]
    public void ChosenLanguageTranslatesTheTexts()
    {
        Play.Start();
        Play.Run("tap French");
        Assert.Equal("Les gelées vous attendent !", GameObject.Find("Title").GetComponent<TextMesh>().text);
        Play.Run("play medium 2");
        Assert.Equal("Niveau 2", GameObject.Find("LevelText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Moyen", GameObject.Find("DifficultyText").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void PlayingALevelClearsLinesAndPutsBackOtherDrops()
    {
        Play.Start();
        Play.Run("play beginner 1");
        string board = Play.Run("board");

        // Holding the press without releasing shows the shadow preview: cell [5,4] of shadowGrid
        // is visible and [5,3] is not. The release that follows ends the press before the drags.
        Engine.Press(JellyAt(3, 6).gameObject);
        Party party = Object.FindObjectOfType<Party>();
        Assert.True(party.shadowGrid[5, 4].GetComponent<Animator>().GetBool("Visible"));
        Assert.False(party.shadowGrid[5, 3].GetComponent<Animator>().GetBool("Visible"));
        Engine.Release(JellyAt(3, 6).gameObject);

        // Dragging this jelly leaves the board string exactly as it was before, so the move does
        // not change the board.
        Play.Run("drag 3 6 3 5");
        Assert.Equal(board, Play.Run("board"));
        Play.Run("drag 2 6 2 5");
        // The board after the second drag, one row per line and eight rows in all.
        Assert.Equal("........\n...B....\n........\n....B.B.\n........\n........\n........\n........\n", Play.Run("board"));
    }

    [Fact]
    public void ProgressBarFollowsTheJelliesLeft()
    {
        Play.Start();
        Play.Run("play beginner 1", "wait 0.5");
        Transform bar = GameObject.Find("ProgressBar/Bar").transform;
        Assert.Equal(1f, bar.localScale.x);

        // Checked 0.1 s after the drag, the bar is between its old and new lengths. After another
        // second it settles at 0.5, compared to three decimal places, and Undo brings it back to
        // 1.
        Play.Run("drag 2 6 2 5", "wait 0.1");
        Assert.InRange(bar.localScale.x, 0.6f, 0.95f);
        Play.Run("wait 1");
        Assert.Equal(0.5f, bar.localScale.x, 3);

        Play.Run("tap UndoButton", "wait 1");
        Assert.Equal(1f, bar.localScale.x, 3);
    }

    [Fact]
    public void WinningReportsKeepsProgressAndAsksForARatingAtLevel5()
    {
        Play.Start();
        // Three drags solve tutorial level 4, and the two-second wait lets the game-over panel and
        // the reports appear. No rating dialog is shown at this level.
        string output = Play.Run("play tutorial 4", "drag 5 5 4 6", "drag 6 5 2 5", "drag 2 2 1 2", "wait 2");
        Assert.Contains("achievement reported: YOUR_ACHIEVEMENT_ID_1 100", output);
        Assert.Contains("score reported: YOUR_LEADERBOARD_ID 4", output);
        Assert.Contains("analytics event: levels level_tutorial_4 succeed 0", output);
        Assert.Contains("sound played: coin", output);
        Assert.Equal(4, World.getFromEnum(World.Enum.TUTORIAL).bestPassed());
        Assert.NotNull(GameObject.Find("GameOverPanel(Clone)/Image/ReplayButton"));
        Assert.Null(GameObject.Find("YesNoDialog(Clone)"));

        // Stored progress of 9 is higher than the level won next. The check below shows that
        // winning beginner level 5 leaves it at 9 rather than lowering it.
        PlayerPrefs.SetInt("beginner", 9);
        Play.Run("play beginner 5", "drag 5 5 5 6", "drag 4 4 3 3", "wait 2");
        Assert.Equal(9, World.getFromEnum(World.Enum.BEGINNER).bestPassed());
        Assert.Equal("Do you like this game?", GameObject.Find("YesNoDialog(Clone)/Image/Text").GetComponent<UnityEngine.UI.Text>().text);
        // The first yes turns the question into the rating prompt. The second yes opens the store
        // page and closes the dialog.
        Play.Run("tap yes");
        Assert.Equal("Would you like to rate it?", GameObject.Find("YesNoDialog(Clone)/Image/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Contains("url opened: https://play.google.com/", Play.Run("tap yes"));
        Assert.Null(GameObject.Find("YesNoDialog(Clone)"));
    }

    [Fact]
    public void NextLevelGoesOnThroughTheWorlds()
    {
        Play.Start();
        Play.Run("play tutorial 4");
        // The static handler is called directly. From the last tutorial level it moves to beginner
        // level 1 after one frame.
        Party.OnNextButtonPressed();
        Play.Run("wait 0.02");
        Assert.True(Intent.world is WorldBeginner && Intent.level_id == 1 && Application.loadedLevelName == "game");

        Play.Run("play beginner 6");
        // Play.Capture returns what the call printed, so the ad shown when leaving beginner level
        // 6 is seen here.
        Assert.Contains("ad shown", Play.Capture(Party.OnNextButtonPressed));
        Assert.Equal(7, Intent.level_id);
        Play.Run("play medium 3");
        Party.OnNextButtonPressed();
        Play.Run("wait 0.02");
        // From medium level 3 the handler leads to world_end instead of a next level.
        Assert.Equal("world_end", Application.loadedLevelName);

        // The same moves made by tapping Next: beginner 1 goes to level 2 with an ad, while medium
        // 3 shows the AskForMore popup.
        Assert.Contains("ad shown", Play.Run("play beginner 1", "tap Next"));
        Assert.Equal(2, Intent.level_id);
        Play.Run("play medium 3", "tap Next");
        Assert.NotNull(GameObject.Find("AskForMore(Clone)"));
        Play.Run("tap Replay", "wait 0.02");
        // Replay keeps level 3 with its level object set, and the two Arcade handlers called
        // afterwards leave both unchanged.
        Assert.True(Intent.level_id == 3 && Intent.level != null);
        Arcade.OnNextButtonPressed();
        Arcade.OnReplayButtonPressed();
        Assert.True(Intent.level_id == 3 && Intent.level != null);
    }

    [Fact]
    public void SkippingThroughARewardedVideoWinsTheLevel()
    {
        Play.Start();
        // Tapping SkipButton shows a rewarded video and counts the level as won, so best progress
        // in the beginner world becomes 1.
        string output = Play.Run("play beginner 1", "tap SkipButton", "wait 2");
        Assert.Contains("rewarded video shown", output);
        Assert.Contains("level_beginner_1 succeed", output);
        Assert.NotNull(GameObject.Find("GameOverPanel(Clone)"));
        Assert.Equal(1, World.getFromEnum(World.Enum.BEGINNER).bestPassed());
    }

    [Fact]
    public void ShareStartsAnAndroidSendIntent()
    {
        Play.Start();
        Play.Run("play beginner 1");
        string output = Play.Run("tap SkipButton", "wait 2", "tap Share");
        // The share is recorded as the Android intent calls in order: action, type, then subject
        // and text extras.
        Assert.Contains("share started: setAction android.intent.action.SEND; setType text/plain; putExtra android.intent.extra.SUBJECT=", output);
        Assert.Contains("; putExtra android.intent.extra.TEXT=Check out this jelly puzzle game : https://play.google.com/", output);
        Assert.Contains("analytics event: action share share 0", output);
    }

    [Fact]
    public void ButtonsAndTheBackKeyMoveBetweenScreens()
    {
        Play.Home();
        // Each entry is a step followed by the scene expected after it. For example, "tap
        // PlayButton level_selection" runs "tap PlayButton" and then expects level_selection.
        foreach (string step in new[] { "tap PlayButton level_selection", "key escape start", "tap RulesButton rules", "tap Rules start",
            "tap LanguageButton lang_selector", "key escape start", "scene world_end world_end", "tap NextWorld world_selection",
            "tap HomeButton start", "play beginner 1 game", "tap HomeButton level_selection", "play beginner 1 game", "tap Replay game" })
        {
            // The last space splits the step from the expected scene name, so steps may themselves
            // contain spaces.
            Play.Run(step.Substring(0, step.LastIndexOf(' ')));
            Assert.Equal(step.Substring(step.LastIndexOf(' ') + 1), Application.loadedLevelName);
        }
        Play.Run("tap SkipButton", "wait 2", "tap GameOverPanel(Clone)/Image/BackButton");
        Assert.Equal("level_selection", Application.loadedLevelName);
        // From the replayed game, three presses of the back key in a row end with Engine.quit set.
        Play.Run("play beginner 1", "tap SkipButton", "wait 2", "tap ReplayButton", "key escape", "key escape", "key escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RatingChoicesAreRemembered()
    {
        Play.Start();
        // Five stars opens the store page, thanks the player and stores HasBeenAskedToRate as 1.
        // Later and Home both log their choice and lead to world_selection.
        Assert.Contains("url opened: https://play.google.com/", Play.Run("scene rate", "tap FiveStars"));
        Assert.Equal("rated_thanks", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("HasBeenAskedToRate", 0));
        Assert.Contains("analytics event: rate maybelater", Play.Run("scene rate", "tap Later"));
        Assert.Equal("world_selection", Application.loadedLevelName);
        Assert.Contains("analytics event: rate returnhome", Play.Run("scene rate", "tap Home"));
        Assert.Equal("world_selection", Application.loadedLevelName);
    }

    [Fact]
    public void CloudSaveThenLoadRestoresProgress()
    {
        Play.Home();
        // Progress of 7 is saved to the cloud, zeroed locally, then loaded back. The same TextMesh
        // is read after each tap to see its status text change.
        PlayerPrefs.SetInt("master", 7);
        Assert.Contains("saved game written: progress", Play.Run("tap CloudButton", "tap Save"));
        TextMesh text = GameObject.Find("LoadSavePopup(Clone)/Text").GetComponent<TextMesh>();
        Assert.Equal("Progress saved", text.text);
        PlayerPrefs.SetInt("master", 0);
        Play.Run("tap Load");
        Assert.Equal("Progress loaded", text.text);
        Assert.Equal(7, World.getFromEnum(World.Enum.MASTER).bestPassed());
    }

    [Fact]
    public void EditorTapsPaintBlocksAndExportTheLevel()
    {
        Play.Start();
        // Fixing lastColor makes the painted value predictable, so the start of the exported level
        // text can be compared exactly.
        LevelEditor.lastColor = 0;
        Play.Run("scene editor", "tap EditableBlock(Clone) 7", "tap EditableBlock(Clone) 63");
        Assert.StartsWith("list.Add(new Level(new int[,]{{1,0,0,0,0,0,0,1,},\n{0,0,0,0,0,0,0,0,},", UnityEngine.Object.FindObjectOfType<LevelEditor>().export);
    }

    [Fact]
    public void ScreenHelpersFitTheCameraAnimateAndLink()
    {
        Play.Home();
        // With the height left at 1280, a 960-pixel width gives a viewport width of 0.75, which is
        // 720/960. It is centred at x = (1 − 0.75) / 2 = 0.125.
        Screen.width = 960;
        Play.Run("scene start");
        Rect rect = Camera.main.rect;
        Assert.Equal(0.75f, rect.width, 3);
        Assert.Equal(0.125f, rect.x, 3);
        Assert.Equal(5, GameObject.Find("Title").GetComponent<MeshRenderer>().sortingOrder);
        Assert.Equal("Default", GameObject.Find("Title").GetComponent<MeshRenderer>().sortingLayerName);

        Assert.Contains("url opened: https://example.com/", Play.Run("tap LinkButton"));
        Play.Run("tap CloudButton", "tap Close");
        // Closing the popup sets its Out animator flag. Pressing a button sets Push without
        // Release, and releasing it then sets Release.
        Assert.True(GameObject.Find("LoadSavePopup(Clone)").GetComponent<Animator>().GetBool("Out"));
        Animator play = GameObject.Find("PlayButton").GetComponent<Animator>();
        Engine.Press(play.gameObject);
        Assert.True(play.GetBool("Push") && !play.GetBool("Release"));
        Engine.Release(play.gameObject);
        Assert.True(play.GetBool("Release"));
        Play.Run("scene rules");
        Assert.True(GameObject.Find("Hand").GetComponent<Animator>().GetBool("Show"));
    }
}
