// Stands in for Unity's social API (UnityEngine.Social and namespace UnityEngine.SocialPlatforms)
// as backed by the game service: sign-in of the local user, achievement progress and leaderboard
// scores kept in memory (GameServiceStandIn, which tests may read), dialogs only logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        long value { get; set; }
    }

    public interface ILeaderboard
    {
        void LoadScores(Action<bool> callback);
        string id { get; set; }
        IScore localUserScore { get; }
    }

    /// <summary>
    /// The service's memory, which tests may read: Achievements holds the ids of the game's
    /// achievements, set up on the service as in its console (the start program hands them on),
    /// Progress maps achievement id to the last reported percentage, Scores maps leaderboard id to
    /// the local user's best score.
    /// </summary>
    public static class GameServiceStandIn
    {
        public static readonly HashSet<string> Achievements = new HashSet<string>();
        public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public static readonly Dictionary<string, DateTime> ReportedAt = new Dictionary<string, DateTime>();
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            if (callback != null) callback(true, null);
        }
    }

    class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; internal set; }

        public void ReportProgress(Action<bool> callback)
        {
            Social.ReportProgress(id, percentCompleted, callback);
        }
    }

    class Score : IScore
    {
        internal string leaderboardID;
        public long value { get; set; }

        public void ReportScore(Action<bool> callback)
        {
            Social.ReportScore(value, leaderboardID, callback);
        }
    }

    class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public IScore localUserScore { get; private set; }

        public void LoadScores(Action<bool> callback)
        {
            bool ok = Social.localUser.authenticated && !string.IsNullOrEmpty(id);
            if (ok)
            {
                long best;
                GameServiceStandIn.Scores.TryGetValue(id, out best);
                localUserScore = new Score { leaderboardID = id, value = best };
            }
            if (callback != null) callback(ok);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        internal static void SignOut() { user.authenticated = false; }

        /// <summary>Keeps the reported percentage; refused (false) while the user is signed out.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                GameServiceStandIn.Progress[achievementID] = progress;
                GameServiceStandIn.ReportedAt[achievementID] = DateTime.Now;
            }
            if (callback != null) callback(ok);
        }

        /// <summary>Keeps the local user's best score on the board; refused while signed out.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long best;
                if (!GameServiceStandIn.Scores.TryGetValue(board, out best) || score > best)
                    GameServiceStandIn.Scores[board] = score;
            }
            if (callback != null) callback(ok);
        }

        /// <summary>
        /// Gives back every achievement the game has, with its progress, 0 until reported (none
        /// while signed out).
        /// </summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            if (user.authenticated)
            {
                foreach (var id in GameServiceStandIn.Achievements)
                {
                    double progress;
                    DateTime at;
                    GameServiceStandIn.Progress.TryGetValue(id, out progress);
                    GameServiceStandIn.ReportedAt.TryGetValue(id, out at);
                    list.Add(new Achievement { id = id, percentCompleted = progress, lastReportedDate = at });
                }
            }
            if (callback != null) callback(list.ToArray());
        }

        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }

        public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
    }
}
