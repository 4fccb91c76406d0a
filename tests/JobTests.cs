using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, through the player's scenes.</summary>
public class JobTests
{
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
        Assert.Contains("notification scheduled: 1 in 1.00:00:00: The jellies are waiting!", output);
        Assert.Contains("analytics screen: start", output);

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

        Engine.Press(JellyAt(3, 6).gameObject);
        Party party = Object.FindObjectOfType<Party>();
        Assert.True(party.shadowGrid[5, 4].GetComponent<Animator>().GetBool("Visible"));
        Assert.False(party.shadowGrid[5, 3].GetComponent<Animator>().GetBool("Visible"));
        Engine.Release(JellyAt(3, 6).gameObject);

        Play.Run("drag 3 6 3 5");
        Assert.Equal(board, Play.Run("board"));
        Play.Run("drag 2 6 2 5");
        Assert.Equal("........\n...B....\n........\n....B.B.\n........\n........\n........\n........\n", Play.Run("board"));
    }

    [Fact]
    public void ProgressBarFollowsTheJelliesLeft()
    {
        Play.Start();
        Play.Run("play beginner 1", "wait 0.5");
        Transform bar = GameObject.Find("ProgressBar/Bar").transform;
        Assert.Equal(1f, bar.localScale.x);

        Play.Run("drag 2 6 2 5", "wait 0.1");
        Assert.InRange(bar.localScale.x, 0.6f, 0.95f);
        Play.Run("wait 1");
        Assert.Equal(0.5f, bar.localScale.x, 3);

        Play.Run("tap UndoButton", "wait 1");
        Assert.Equal(1f, bar.localScale.x, 3);
    }
}
