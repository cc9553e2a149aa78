using System;
using System.Collections.Generic;
using StandIn;
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// Facebook login, its access token (PlayFab logs in with it) and app invites. A login is
    /// answered later by LoggedInSignal(success); IsLogginProcess is true until then.
    /// </summary>
    public class FBService
    {
        private static readonly List<string> PERMISSIONS = new List<string> { "public_profile", "user_friends" };

        public readonly Signal<bool> LoggedInSignal = new Signal<bool>();

        public bool IsLogginProcess { get; private set; }

        /// <summary>
        /// The access token of the logged-in user, null while logged out.
        /// </summary>
        public string Token
        {
            get { return Facebook.AccessToken; }
        }

        public void Init(Action<bool> onDone)
        {
            Facebook.Init(success =>
            {
                Debug.Log("FBService initialized: " + success + ", logged in: " + IsLoggedIn());
                onDone(success);
            });
        }

        public bool IsLoggedIn()
        {
            return Facebook.IsLoggedIn;
        }

        /// <summary>
        /// A login asked for while one is under way is answered by that one.
        /// </summary>
        public void Login()
        {
            if (IsLogginProcess)
            {
                return;
            }

            IsLogginProcess = true;
            Facebook.LogIn(PERMISSIONS, success =>
            {
                IsLogginProcess = false;
                Debug.Log("Facebook login: " + success);
                LoggedInSignal.Dispatch(success);
            });
        }

        public void Logout()
        {
            Facebook.LogOut();
        }

        public void AppInvite()
        {
            Facebook.AppInvite();
        }
    }
}
