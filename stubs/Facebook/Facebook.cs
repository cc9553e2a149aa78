// Stands in for the Facebook SDK (login, access token, app invites). Login signs in the local
// player named by GAME_PLAYER (default "Player") a moment later in game time, as the login
// dialog would; nothing leaves this machine. The login is not kept across Engine.Reset(). Every
// request is written to the log.
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace StandIn
{
    public static class Facebook
    {
        /// <summary>
        /// Seconds the login dialog takes to answer.
        /// </summary>
        private const float LOGIN_TIME = 1f;

        private static string _userName;

        static Facebook()
        {
            Engine.Resetting += () =>
            {
                AccessToken = null;
                _userName = null;
            };
        }

        /// <summary>
        /// The token of the logged-in user, null while logged out.
        /// </summary>
        public static string AccessToken { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken != null; }
        }

        public static void Init(Action<bool> onInitialized)
        {
            Debug.Log("[Facebook] asked to initialize");
            onInitialized(true);
        }

        public static void LogIn(IList<string> permissions, Action<bool> onResult)
        {
            Debug.Log("[Facebook] asked to log in with " + string.Join(", ", permissions));
            DOTween.Sequence()
                .AppendInterval(LOGIN_TIME)
                .AppendCallback(() =>
                {
                    string name = Environment.GetEnvironmentVariable("GAME_PLAYER");
                    _userName = string.IsNullOrEmpty(name) ? "Player" : name;
                    AccessToken = "fb-token-" + Guid.NewGuid().ToString("N");
                    Debug.Log("[Facebook] logged in as " + _userName);
                    onResult(true);
                });
        }

        public static void LogOut()
        {
            Debug.Log("[Facebook] asked to log out");
            AccessToken = null;
            _userName = null;
        }

        public static void AppInvite()
        {
            Debug.Log(IsLoggedIn
                ? "[Facebook] asked to show the app invite dialog for " + _userName
                : "[Facebook] asked to show the app invite dialog while logged out: refused");
        }

        /// <summary>
        /// The name of the user a token belongs to, or null for a token that is not valid (used
        /// by the PlayFab stand-in, as PlayFab checks a token with Facebook).
        /// </summary>
        public static string UserNameOf(string token)
        {
            return token != null && token == AccessToken ? _userName : null;
        }
    }
}
