// Stands in for the PlayFab client API (login with a Facebook token, player statistics, the
// friends' leaderboard). It keeps the statistic values published to it, per player, for as long as
// the process runs (a server outlives the game, so Engine.Reset() ends only the session), and
// answers the leaderboard from them: every player who logged in here counts as a friend. Players
// are the Facebook stand-in's users. Every request is written to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StandIn
{
    public static class PlayFab
    {
        public class LeaderboardEntry
        {
            public string PlayFabId;
            public string DisplayName;
            public int StatValue;
        }

        // statistic name -> player id -> entry
        private static readonly Dictionary<string, Dictionary<string, LeaderboardEntry>> _statistics =
            new Dictionary<string, Dictionary<string, LeaderboardEntry>>();

        // The logged-in player of this session, null before login.
        private static string _playFabId;
        private static string _displayName;

        static PlayFab()
        {
            Engine.Resetting += () =>
            {
                _playFabId = null;
                _displayName = null;
            };
        }

        /// <summary>
        /// Answers at once with the player's PlayFab id, or with an error text.
        /// </summary>
        public static void LoginWithFacebook(string titleId, string accessToken, Action<string> onLoggedIn, Action<string> onError)
        {
            Debug.Log("[PlayFab] asked to log in with a Facebook token (title " + titleId + ")");
            string name = Facebook.UserNameOf(accessToken);
            if (name == null)
            {
                onError(string.IsNullOrEmpty(accessToken) ? "no Facebook token" : "the Facebook token is not valid");
                return;
            }

            _playFabId = "PF-" + name;
            _displayName = name;
            Debug.Log("[PlayFab] logged in " + name + " as " + _playFabId);
            onLoggedIn(_playFabId);
        }

        /// <summary>
        /// Sets the logged-in player's value of a statistic and answers at once.
        /// </summary>
        public static void UpdateStatistic(string statisticName, int value, Action onUpdated, Action<string> onError)
        {
            Debug.Log("[PlayFab] asked to set " + statisticName + " = " + value);
            if (_playFabId == null)
            {
                onError("not logged in");
                return;
            }

            Entries(statisticName)[_playFabId] = new LeaderboardEntry { PlayFabId = _playFabId, DisplayName = _displayName, StatValue = value };
            onUpdated();
        }

        /// <summary>
        /// Answers at once with the friends' entries of a statistic (the player included), highest
        /// value first, at most maxResults.
        /// </summary>
        public static void GetFriendLeaderboard(string statisticName, int maxResults, Action<List<LeaderboardEntry>> onLoaded, Action<string> onError)
        {
            Debug.Log("[PlayFab] asked for the friends' leaderboard " + statisticName + " (max " + maxResults + ")");
            if (_playFabId == null)
            {
                onError("not logged in");
                return;
            }

            onLoaded(Entries(statisticName).Values
                .OrderByDescending(e => e.StatValue)
                .Take(maxResults)
                .ToList());
        }

        // Player id -> entry of a statistic, made empty when first asked for.
        private static Dictionary<string, LeaderboardEntry> Entries(string statisticName)
        {
            Dictionary<string, LeaderboardEntry> entries;
            if (!_statistics.TryGetValue(statisticName, out entries))
            {
                entries = new Dictionary<string, LeaderboardEntry>();
                _statistics[statisticName] = entries;
            }
            return entries;
        }
    }
}
