// Stands in for the platform's game service (Game Center / Google Play Games: sign-in,
// leaderboards, achievements). Sign-in answers at once with the local player named by
// GAME_PLAYER (default "Player"). It keeps the best scores and the achievements reported to it for
// as long as the process runs (Engine.Reset() ends only the sign-in), and its leaderboard and
// achievement screens are written to the log instead of drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StandIn
{
    public static class GameCenter
    {
        // leaderboard id -> player -> best score
        private static readonly Dictionary<string, Dictionary<string, long>> _scores = new Dictionary<string, Dictionary<string, long>>();

        // player -> achievement id -> percent done
        private static readonly Dictionary<string, Dictionary<string, double>> _achievements = new Dictionary<string, Dictionary<string, double>>();

        static GameCenter()
        {
            Engine.Resetting += () => PlayerName = null;
        }

        /// <summary>
        /// The signed-in local player, null while signed out.
        /// </summary>
        public static string PlayerName { get; private set; }

        public static bool IsAuthenticated
        {
            get { return PlayerName != null; }
        }

        public static void Authenticate(Action<bool> onResult)
        {
            Debug.Log("[GameCenter] asked to sign in the local player");
            string name = Environment.GetEnvironmentVariable("GAME_PLAYER");
            PlayerName = string.IsNullOrEmpty(name) ? "Player" : name;
            Debug.Log("[GameCenter] signed in " + PlayerName);
            onResult(true);
        }

        /// <summary>
        /// Keeps the score if it beats the player's best; ignored when nobody is signed in.
        /// </summary>
        public static void ReportScore(string leaderboardId, long score)
        {
            Debug.Log("[GameCenter] asked to report score " + score + " to " + leaderboardId);
            if (IsAuthenticated)
            {
                KeepBest(_scores, leaderboardId, PlayerName, score);
            }
        }

        /// <summary>
        /// Keeps the achievement's progress (100 = unlocked); ignored when nobody is signed in.
        /// </summary>
        public static void ReportProgress(string achievementId, double percent)
        {
            Debug.Log("[GameCenter] asked to report " + achievementId + " at " + percent + "%");
            if (IsAuthenticated)
            {
                KeepBest(_achievements, PlayerName, achievementId, percent);
            }
        }

        // Keeps value as table[outer][inner] if there is none yet or it beats the one there.
        private static void KeepBest<T>(Dictionary<string, Dictionary<string, T>> table, string outer, string inner, T value) where T : IComparable<T>
        {
            Dictionary<string, T> row;
            if (!table.TryGetValue(outer, out row))
            {
                row = new Dictionary<string, T>();
                table[outer] = row;
            }
            T best;
            if (!row.TryGetValue(inner, out best) || value.CompareTo(best) > 0)
            {
                row[inner] = value;
            }
        }

        /// <summary>
        /// Shows one leaderboard, or all of them when leaderboardId is null.
        /// </summary>
        public static void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("[GameCenter] asked to show " + (leaderboardId == null ? "all leaderboards" : "leaderboard " + leaderboardId));
            foreach (var board in _scores)
            {
                if (leaderboardId != null && board.Key != leaderboardId)
                {
                    continue;
                }
                Debug.Log("[GameCenter] " + board.Key + ": " +
                          string.Join(", ", board.Value.OrderByDescending(s => s.Value).Select(s => s.Key + " " + s.Value)));
            }
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[GameCenter] asked to show the achievements");
            Dictionary<string, double> achievements;
            if (PlayerName != null && _achievements.TryGetValue(PlayerName, out achievements))
            {
                Debug.Log("[GameCenter] " + PlayerName + ": " +
                          string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")));
            }
        }
    }
}
