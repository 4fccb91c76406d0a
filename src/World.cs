using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A series of levels, numbered from 1. The best level passed is kept in PlayerPrefs under the
/// world's key.
/// </summary>
public abstract class World
{
    public enum Enum
    {
        TUTORIAL,
        BEGINNER,
        MEDIUM,
        MASTER,
        MASTER2,
        MEDIUM2,
        MEDIUM3
    }

    /// <summary>
    /// Filled by each world in the form LevelEditor.Export writes: list.Add(new Level(...));
    /// </summary>
    protected List<Level> list = new List<Level>();

    protected World()
    {
        Fill();
    }

    protected abstract void Fill();

    public abstract string Key();

    public static World getFromEnum(Enum world)
    {
        switch (world)
        {
            case Enum.TUTORIAL: return new WorldTutorial();
            case Enum.BEGINNER: return new WorldBeginner();
            case Enum.MEDIUM: return new WorldMedium();
            case Enum.MASTER: return new WorldMaster();
            case Enum.MASTER2: return new WorldMaster2();
            case Enum.MEDIUM2: return new WorldMedium2();
            default: return new WorldMedium3();
        }
    }

    /// <summary>
    /// Levels 1 to n; null past the last, which tells callers that the world has ended.
    /// </summary>
    public Level Get(int id)
    {
        return (id >= 1 && id <= list.Count) ? list[id - 1] : null;
    }

    public int bestPassed()
    {
        return PlayerPrefs.GetInt(Key(), 0);
    }

    public void SetBestPassed(int id)
    {
        PlayerPrefs.SetInt(Key(), id);
    }
}
