using System;
using StandIn;
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// The platform's game service: sign-in (answered by SignalAuthentication), the score
    /// leaderboard and the achievements. It keeps MainModel.IsSocialAuthCanceled, which stops the
    /// launcher's automatic sign-in once the player has declined it or signed out in the
    /// platform's own screens.
    /// </summary>
    public class SocialService
    {
        /// <summary>
        /// The achievements the game reports; the name is the achievement's id.
        /// </summary>
        public enum IdKey
        {
            ACHIEVEMENT_COLLECT_5_GOLD_MEDALS,
            ACHIEVEMENT_COLLECT_10_GOLD_MEDALS,
            ACHIEVEMENT_COLLECT_20_GOLD_MEDALS,
            ACHIEVEMENT_COLLECT_40_GOLD_MEDALS,
            ACHIEVEMENT_COLLECT_60_GOLD_MEDALS,
            ACHIEVEMENT_COLLECT_100_GOLD_MEDALS,
            ACHIEVEMENT_USE_COPYBOX_FIRST_TIME,
            ACHIEVEMENT_USE_PORTALBOX_FIRST_TIME,
            ACHIEVEMENT_KILL_1_BOSS,
            ACHIEVEMENT_KILL_2_BOSS,
            ACHIEVEMENT_KILL_3_BOSS,
            ACHIEVEMENT_KILL_4_BOSS,
            ACHIEVEMENT_KILL_5_BOSS,
            ACHIEVEMENT_KILL_6_BOSS,
            ACHIEVEMENT_KILL_7_BOSS,
            ACHIEVEMENT_KILL_8_BOSS,
            ACHIEVEMENT_KILL_9_BOSS,
            ACHIEVEMENT_KILL_10_BOSS,
        }

        private const string LEADERBOARD_SCORE = "score";

        public readonly Signal<bool> SignalAuthentication = new Signal<bool>();

        [Inject]
        public MainModel MainModel { get; private set; }

        /// <summary>
        /// Whether the player was signed in at the last look, to notice a sign-out.
        /// </summary>
        private bool _isAuthenticated;

        public void Init()
        {
            _isAuthenticated = GameCenter.IsAuthenticated;
        }

        /// <summary>
        /// Signs the player in. A failed automatic sign-in (isAuto, the launcher's) marks the
        /// sign-in as cancelled, so later launches do not ask again; any success clears the mark.
        /// </summary>
        public void SingIn(bool isAuto)
        {
            SingIn(isAuto, null);
        }

        /// <summary>
        /// Polled while a screen that opens the platform's screens is shown: a player who signed
        /// out there counts as having cancelled the sign-in.
        /// </summary>
        public void UpdateAuthCancelled()
        {
            bool isAuthenticated = GameCenter.IsAuthenticated;
            if (_isAuthenticated && !isAuthenticated)
            {
                MainModel.IsSocialAuthCanceled = true;
            }
            _isAuthenticated = isAuthenticated;
        }

        /// <summary>
        /// Shows the score leaderboard, or the list of all leaderboards; signs in first if needed.
        /// </summary>
        public void ShowLeaderboard(bool isAll = true)
        {
            SingIn(false, () => GameCenter.ShowLeaderboardUI(isAll ? null : LEADERBOARD_SCORE));
        }

        /// <summary>
        /// Signs in first if needed.
        /// </summary>
        public void ShowAchievements()
        {
            SingIn(false, GameCenter.ShowAchievementsUI);
        }

        public void ReportScore(int score)
        {
            if (!GameCenter.IsAuthenticated)
            {
                Debug.Log("Social: not signed in, score " + score + " is not reported");
                return;
            }
            GameCenter.ReportScore(LEADERBOARD_SCORE, score);
        }

        public void ReportProgress(IdKey key)
        {
            if (!GameCenter.IsAuthenticated)
            {
                Debug.Log("Social: not signed in, " + key + " is not reported");
                return;
            }
            GameCenter.ReportProgress(key.ToString(), 100.0);
        }

        /// <summary>
        /// Runs onSignedIn at once when already signed in, otherwise after a successful sign-in.
        /// </summary>
        private void SingIn(bool isAuto, Action onSignedIn)
        {
            if (onSignedIn != null && GameCenter.IsAuthenticated)
            {
                onSignedIn();
                return;
            }

            GameCenter.Authenticate(success =>
            {
                Debug.Log("Social sign-in: " + success);
                _isAuthenticated = success;

                if (success)
                {
                    MainModel.IsSocialAuthCanceled = false;
                }
                else if (isAuto)
                {
                    MainModel.IsSocialAuthCanceled = true;
                }

                SignalAuthentication.Dispatch(success);

                if (success && onSignedIn != null)
                {
                    onSignedIn();
                }
            });
        }
    }
}
