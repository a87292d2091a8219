// Stands in for the Play Games plugin (namespaces GooglePlayGames, GooglePlayGames.BasicApi and
// GooglePlayGames.BasicApi.SavedGame): sign-in goes through the Social stand-in's local user, and
// the saved-game client keeps each named save as files in persistentDataPath/CloudSaves and, as the
// service does, answers a frame after the call.
using System;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        /// <summary>
        /// Nothing reads this flag here, whereas in the Play Games plugin it switches the plugin's
        /// debug logging.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// The configuration argument is ignored here, whereas the plugin keeps it for the platform
        /// it creates.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        /// <summary>
        /// This only returns the instance, whereas the plugin's Activate also installs the platform
        /// as Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate() { return Instance; }

        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        /// <summary>Signs the local user (UnityEngine.Social.localUser) out.</summary>
        public void SignOut() { UnityEngine.Social.SignOut(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public enum SavedGameRequestStatus
    {
        Success = 1, InternalError = -2, AuthenticationError = -3, BadInputError = -4
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        internal string description;
        internal TimeSpan? playedTime;

        public class Builder
        {
            SavedGameMetadataUpdate update;

            public Builder WithUpdatedDescription(string description)
            {
                update.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                update.playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build() { return update; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    class SavedGameMetadata : ISavedGameMetadata
    {
        public string Filename { get; internal set; }
        public TimeSpan TotalTimePlayed { get; internal set; }
        internal string Description;
        internal bool IsOpen;
    }

    /// <summary>
    /// Saves live in persistentDataPath/CloudSaves: the data in the file named as the save, the
    /// played time (ticks) and description in the same name plus ".meta". Every call needs the
    /// local user signed in; a save must be opened before it is read or committed, and a commit
    /// closes it.
    /// </summary>
    class SavedGameClient : ISavedGameClient
    {
        static readonly Regex ValidName = new Regex("^[a-zA-Z0-9._~-]{1,100}$");

        internal static string Folder
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "CloudSaves"); }
        }

        /// <summary>The callback, delivered on the next frame.</summary>
        static Action<T1, T2> NextFrame<T1, T2>(Action<T1, T2> callback)
        {
            return (a, b) => UnityEngine.Engine.NextFrame(() => callback(a, b));
        }

        static string DataPath(string filename) { return Path.Combine(Folder, filename); }
        static string MetaPath(string filename) { return DataPath(filename) + ".meta"; }

        /// <summary>
        /// The data source and the resolution strategy are ignored here, unlike in the plugin.
        /// There is a single local copy of each save, so no conflict ever arises to resolve.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback = NextFrame(callback);
            if (!UnityEngine.Social.localUser.authenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (filename == null || !ValidName.IsMatch(filename)) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            var meta = new SavedGameMetadata { Filename = filename, IsOpen = true };
            try
            {
                if (File.Exists(MetaPath(filename)))
                {
                    var lines = File.ReadAllLines(MetaPath(filename));
                    meta.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0]));
                    meta.Description = lines.Length > 1 ? lines[1] : null;
                }
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is IndexOutOfRangeException)
            {
                callback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            callback(SavedGameRequestStatus.Success, meta);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback = NextFrame(completedCallback);
            var meta = metadata as SavedGameMetadata;
            if (!UnityEngine.Social.localUser.authenticated) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (meta == null || !meta.IsOpen) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
            byte[] data;
            try
            {
                data = File.Exists(DataPath(meta.Filename)) ? File.ReadAllBytes(DataPath(meta.Filename)) : new byte[0];
            }
            catch (IOException)
            {
                completedCallback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback = NextFrame(callback);
            var meta = metadata as SavedGameMetadata;
            if (!UnityEngine.Social.localUser.authenticated) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
            if (meta == null || !meta.IsOpen || updatedBinaryData == null) { callback(SavedGameRequestStatus.BadInputError, null); return; }
            var saved = new SavedGameMetadata
            {
                Filename = meta.Filename,
                TotalTimePlayed = updateForMetadata.playedTime ?? meta.TotalTimePlayed,
                Description = updateForMetadata.description ?? meta.Description,
            };
            try
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllBytes(DataPath(meta.Filename), updatedBinaryData);
                File.WriteAllLines(MetaPath(meta.Filename),
                    new[] { saved.TotalTimePlayed.Ticks.ToString(), (saved.Description ?? "").Replace('\n', ' ') });
            }
            catch (IOException)
            {
                callback(SavedGameRequestStatus.InternalError, null);
                return;
            }
            meta.IsOpen = false;
            callback(SavedGameRequestStatus.Success, saved);
        }
    }
}
