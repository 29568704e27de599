// Stand-in for the engine's (Unity) Social API, the front of the sign-in service: signing in is
// refused, so nothing is loaded or reported.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public string id { get { return "0"; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
        public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(new IScore[0]); }
        public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        /// <summary>
        /// Only logs a line, where Unity opens the platform's leaderboard view; the achievements
        /// call below does the same.
        /// </summary>
        public static void ShowLeaderboardUI() { Debug.Log("Social > leaderboards are not available"); }
        public static void ShowAchievementsUI() { Debug.Log("Social > achievements are not available"); }
    }
}
