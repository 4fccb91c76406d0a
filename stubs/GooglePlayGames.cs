// Stand-in for the Google Play Games plugin: configuration and activation do nothing here, and
// saved games are kept in memory by name for the run. A request by a player who is not signed in
// through Social fails.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        /// <summary>
        /// The configuration is dropped here, while in the plugin it is kept and used to build the
        /// platform's client.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
        /// <summary>
        /// Only returns the shared instance; the plugin's Activate also makes it Social.Active,
        /// which this stub leaves unchanged.
        /// </summary>
        public static PlayGamesPlatform Activate() { return Instance; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, AuthenticationError }
    public enum DataSource { ReadCacheOrNetwork }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    class SavedGame : ISavedGameMetadata
    {
        public string Filename { get; set; }
    }

    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    class SavedGameClient : ISavedGameClient
    {
        internal static Dictionary<string, byte[]> games = new Dictionary<string, byte[]>();

        static SavedGameRequestStatus Status()
        {
            return Social.localUser.authenticated ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError;
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback(Status(), new SavedGame { Filename = filename });
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (Status() == SavedGameRequestStatus.Success)
            {
                games[metadata.Filename] = updatedBinaryData;
                Console.WriteLine("saved game written: " + metadata.Filename);
            }
            callback(Status(), metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(Status(), games.TryGetValue(metadata.Filename, out byte[] data) ? data : new byte[0]);
        }
    }
}
