// Stand-in for Unity's Social API / Game Center (UnityEngine.Social, UnityEngine.SocialPlatforms): one local user, each board's best score kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also has Authenticate, authenticated, friends and underage, but this one
    /// adds nothing to IUserProfile.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
    }

    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
        string userID { get; }
        DateTime date { get; }
        string formattedValue { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        IScore localUserScore { get; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser : ILocalUser
        {
            public string userName { get; set; } = "Player";
            public string id { get; set; } = "G:local";
        }

        public class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
            public DateTime date { get; set; }
            // Game Center style, with thousands separators: "12,345".
            public string formattedValue { get { return value.ToString("N0", CultureInfo.InvariantCulture); } }
            public int rank { get; set; }
        }

        public class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
            public IScore localUserScore { get; private set; }
            public IScore[] scores { get; private set; } = new IScore[0];

            // Fails when the local user has no score on this board.
            public void LoadScores(Action<bool> callback)
            {
                Score best;
                bool found = BestScores.TryGetValue(id, out best);
                localUserScore = best;
                scores = found ? new IScore[] { best } : new IScore[0];
                Console.WriteLine("[Leaderboard] " + scores.Length + " score(s) loaded from " + id);
                callback(found);
            }
        }

        public static LocalUser User = new LocalUser();

        // The local user's best score per board.
        public static Dictionary<string, Score> BestScores = new Dictionary<string, Score>();

        public static ILocalUser localUser { get { return User; } }

        public static ILeaderboard CreateLeaderboard()
        {
            return new Leaderboard();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Score best;
            if (!BestScores.TryGetValue(board, out best) || best.value < score)
            {
                BestScores[board] = new Score { leaderboardID = board, value = score, userID = User.id, date = DateTime.Now, rank = 1 };
            }
            Console.WriteLine("[Leaderboard] score " + score + " reported to " + board);
            // The callback runs before ReportScore returns and always gets true, while Unity's
            // passes on the platform's answer, which can be false.
            callback(true);
        }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> users = new List<IUserProfile>();
            foreach (string userID in userIDs)
            {
                if (userID == User.id)
                    users.Add(User);
            }
            callback(users.ToArray());
        }
    }
}
