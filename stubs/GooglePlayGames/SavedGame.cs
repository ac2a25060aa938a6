// Stand-in for Google Play Games' saved games: the signed-in player's saves, kept in memory; answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public partial class PlayGamesPlatform
    {
        public readonly ISavedGameClient SavedGame = new SavedGameClient();
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork = 1, ReadNetworkOnly = 2 }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

    public enum ConflictResolutionStrategy { UseOriginal = 1 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public struct Builder
        {
            /// <summary>
            /// Build gives an empty update and CommitUpdate ignores it. Unlike Google Play Games,
            /// no description, played time or cover image is saved with the data.
            /// </summary>
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }

    class SavedGameClient : ISavedGameClient
    {
        class Save : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public DateTime LastModifiedTimestamp { get; set; }
            public byte[] Data = new byte[0];
        }

        readonly Dictionary<string, Save> saves = new Dictionary<string, Save>();

        static void Reply<T>(Action<SavedGameRequestStatus, T> callback, Func<T> work)
        {
            Engine.NextFrame(() =>
            {
                if (PlayGamesPlatform.Instance.IsAuthenticated()) callback(SavedGameRequestStatus.Success, work());
                else callback(SavedGameRequestStatus.AuthenticationError, default(T));
            });
        }

        public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
        {
            Reply(callback, () => saves.Values.ToList<ISavedGameMetadata>());
        }

        /// <summary>
        /// The data source and resolution strategy are ignored here, whereas the real client uses
        /// them to choose where to read from and to settle conflicting saves.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Reply(callback, () =>
            {
                Save save;
                if (!saves.TryGetValue(filename, out save)) saves[filename] = save = new Save { Filename = filename, LastModifiedTimestamp = DateTime.UtcNow };
                return (ISavedGameMetadata)save;
            });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            Reply(completedCallback, () => ((Save)metadata).Data.ToArray());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Reply(callback, () => (ISavedGameMetadata)(saves[metadata.Filename] = new Save { Filename = metadata.Filename, LastModifiedTimestamp = DateTime.UtcNow, Data = updatedBinaryData.ToArray() }));
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated()) saves.Remove(metadata.Filename);
        }
    }
}
