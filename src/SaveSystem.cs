/*
 * Writes every world's best passed level to one saved game of the signed-in player and reads it
 * back into PlayerPrefs. Save and Load both go through Open, which checks sign-in and opens the
 * saved game, and both finish in Done, which turns the request status into onSuccess or onError.
 * The data is UTF-8 text of "key=level" lines, built from a fresh World for each enum value. Both
 * callbacks must be set before either call, since neither is checked for null.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Saves every world's best level passed to the signed-in player's saved game, one "key=level"
/// a line, and loads it back. Each call ends in onSuccess, or in onError when the player is not
/// signed in or a request fails.
/// </summary>
public class SaveSystem
{
    /// <summary>
    /// The saved game's name; Save and Load open the same one.
    /// </summary>
    private const string FILENAME = "progress";

    public Action onSuccess;
    public Action onError;

    public void Save()
    {
        Open(game =>
        {
            // One line per world, joined with \n and with no newline at the end; a world never
            // passed writes 0, the default of bestPassed.
            string data = string.Join("\n", Worlds().Select(w => w.Key() + "=" + w.bestPassed()));
            PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), Encoding.UTF8.GetBytes(data), (status, saved) => Done(status));
        });
    }

    public void Load()
    {
        Open(game => PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, (status, data) =>
        {
            if (status == SavedGameRequestStatus.Success)
            {
                World[] worlds = Worlds();
                foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
                {
                    string[] pair = line.Split('=');
                    World world = worlds.FirstOrDefault(w => w.Key() == pair[0]);
                    if (world != null)
                    {
                        // A stored value replaces the local one, even a lower one; a line whose
                        // key matches no world is skipped.
                        world.SetBestPassed(int.Parse(pair[1]));
                    }
                }
            }
            // A failed read skips the parsing but still ends in onError through Done.
            Done(status);
        }));
    }

    private void Open(Action<ISavedGameMetadata> then)
    {
        // A player who is not signed in gets onError at once, before any request is made.
        if (!Social.localUser.authenticated)
        {
            onError();
            return;
        }
        // Data comes from the cache or the network, and on a conflict the copy with the longest
        // playtime is kept.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(FILENAME, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
        {
            if (status == SavedGameRequestStatus.Success)
            {
                then(game);
            }
            else
            {
                onError();
            }
        });
    }

    private void Done(SavedGameRequestStatus status)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            onSuccess();
        }
        else
        {
            onError();
        }
    }

    /// <summary>
    /// Each call builds new World objects, but each one reads PlayerPrefs under its own key, so all
    /// of them see the same stored values.
    /// </summary>
    private static World[] Worlds()
    {
        return ((World.Enum[])Enum.GetValues(typeof(World.Enum))).Select(World.getFromEnum).ToArray();
    }
}
