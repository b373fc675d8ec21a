// Stand-in for Unity's Social API with the local platform Unity uses off a phone (UnityEngine is
// not here): sign-in succeeds, reports keep the best value for each id, and the UIs print them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.Local();

        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    public class Local : ISocialPlatform
    {
        private readonly LocalUser m_user = new LocalUser();

        /// <summary>The best score reported on each leaderboard.</summary>
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        /// <summary>The most progress reported on each achievement.</summary>
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        public ILocalUser localUser { get { return m_user; } }

        public void Authenticate(ILocalUser user, Action<bool> callback) { user.Authenticate(callback); }

        /// <summary>
        /// Unlike Unity's Local platform, which needs a signed-in user and a known leaderboard,
        /// this accepts any board at any time and always calls back with true.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = Scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievements[achievementID] = Achievements.TryGetValue(achievementID, out double best) ? Math.Max(best, progress) : progress;
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboards] " + string.Join(", ", Scores.Select(kv => kv.Key + ": " + kv.Value)));
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements] " + string.Join(", ", Achievements.Select(kv => kv.Key + ": " + kv.Value + "%")));
        }
    }
}
