using System.Collections.Generic;
using StandIn;
using strange.extensions.signal.impl;
using UnityEngine;
using velrabex;

/// <summary>
/// PlayFab login with the Facebook token and the friends' leaderboard MainConfig.PLAYFAB_LEADERBOARD,
/// which holds each player's highest unlocked level (PublishScore). A login, at start or after a
/// Facebook login, loads the leaderboard and ends with FinishLoadingSignal(success); IsLoading is
/// true until then.
/// </summary>
public class PlayFabService
{
    /// <summary>
    /// A player on the leaderboard. Avatar is null when there is no picture.
    /// </summary>
    public class LeaderboardUser
    {
        public LeaderboardUser(string name, Texture avatar, bool isMe)
        {
            Name = name;
            Avatar = avatar;
            IsMe = isMe;
        }

        public string Name { get; private set; }

        public Texture Avatar { get; private set; }

        public bool IsMe { get; private set; }
    }

    public readonly Signal<bool> FinishLoadingSignal = new Signal<bool>();

    [Inject]
    public FBService FBService { get; private set; }

    public bool IsLoading { get; private set; }

    // Null until logged in.
    private string _playFabId;

    private List<PlayFab.LeaderboardEntry> _leaderboard = new List<PlayFab.LeaderboardEntry>();

    public void Init()
    {
        // A later Facebook login (home, select level, Facebook dialog) logs in to PlayFab too.
        FBService.LoggedInSignal.AddListener(OnFacebookLoggedIn);
    }

    public void LoginWithFacebook(string token)
    {
        IsLoading = true;
        PlayFab.LoginWithFacebook(MainConfig.PLAYFAB_ID, token, OnLoggedIn, OnError);
    }

    /// <summary>
    /// The players whose highest unlocked level is this level, in leaderboard order; a new list
    /// on every call.
    /// </summary>
    public List<LeaderboardUser> GetLeaderboardUsers(int level)
    {
        var users = new List<LeaderboardUser>();
        foreach (var entry in _leaderboard)
        {
            if (entry.StatValue == level)
            {
                users.Add(new LeaderboardUser(entry.DisplayName, null, entry.PlayFabId == _playFabId));
            }
        }
        return users;
    }

    /// <summary>
    /// Publishes the player's highest unlocked level, then reloads the leaderboard.
    /// </summary>
    public void PublishScore(int score)
    {
        if (_playFabId == null)
        {
            Debug.Log("PlayFab is not logged in, score " + score + " is not published");
            return;
        }

        PlayFab.UpdateStatistic(MainConfig.PLAYFAB_LEADERBOARD, score, LoadLeaderboard, OnError);
    }

    private void OnFacebookLoggedIn(bool success)
    {
        if (success)
        {
            LoginWithFacebook(FBService.Token);
        }
        else
        {
            FinishLoadingSignal.Dispatch(false);
        }
    }

    private void OnLoggedIn(string playFabId)
    {
        _playFabId = playFabId;
        LoadLeaderboard();
    }

    private void LoadLeaderboard()
    {
        PlayFab.GetFriendLeaderboard(MainConfig.PLAYFAB_LEADERBOARD, MainConfig.PLAYFAB_LEADERBOARD_MAX_USERS, OnLeaderboardLoaded, OnError);
    }

    private void OnLeaderboardLoaded(List<PlayFab.LeaderboardEntry> entries)
    {
        _leaderboard = entries;

        if (IsLoading)
        {
            IsLoading = false;
            FinishLoadingSignal.Dispatch(true);
        }
    }

    private void OnError(string error)
    {
        Debug.Log("PlayFab: " + error);

        if (IsLoading)
        {
            IsLoading = false;
            FinishLoadingSignal.Dispatch(false);
        }
    }
}
