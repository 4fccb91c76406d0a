using System;
using System.IO;

/// <summary>Runs the player's commands in a test and gives back what they printed.</summary>
static class Play
{
    static Play()
    {
        Console.SetError(TextWriter.Null);
    }

    public static string Start()
    {
        return Capture(Player.Start);
    }

    /// <summary>A start past the language and the first launch, back on the start screen.</summary>
    public static string Home()
    {
        Start();
        UnityEngine.PlayerPrefs.SetString("Language", "English");
        UnityEngine.PlayerPrefs.SetInt("FirstLaunch", 0);
        return Run("scene start");
    }

    public static string Run(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Player.Do));
    }

    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
