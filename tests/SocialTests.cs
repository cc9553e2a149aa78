/*
 * Logs in through the social button on the home screen and checks, through application log lines,
 * what the game asks of outside services. It also checks how the level list and the social dialog
 * respond.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests
{
    [Fact]
    public void AWinThatOpensLevelTwentyAsksForAReviewAndShowsThePlayerThereToFacebookFriends()
    {
        PlayTests.Home(19);
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        Assert.True(Host.Tap("_buttonFacebook"));
        // A successful login opens the level select screen.
        Assert.True(PlayTests.WaitFor(() => Play.Top == "SelectLevelScreen", 5));

        PlayTests.StartLevel(19);
        PlayTests.Collect(0, true);
        // Winning level 19 unlocks level 20, which triggers a review prompt and records 20 as the
        // last level.
        Assert.True(PlayTests.WaitFor(() => log.Any(l => l.StartsWith("[StoreReview] asked to prompt")), 8));
        Assert.Contains("[PlayFab] asked to set LastLevel = 20", log);

        Assert.True(Host.Tap("_buttonMenu"));
        Assert.True(PlayTests.WaitFor(() => Play.Top == "SelectLevelScreen", 3));
        var item = Object.FindObjectsOfType<LevelItemState>().First(i => i.LevelNumber == 20).transform;
        // The item for level 20 shows the name "Player" in an active label.
        Assert.Equal("Player", item.Find("_playerName").GetComponent<Text>().text);
        Assert.True(item.Find("_playerName").gameObject.activeSelf);
    }

    [Fact]
    public void TheFacebookDialogOfALoggedInPlayerInvitesAndCloses()
    {
        HomeTests.ToHome();
        Assert.True(Host.Tap("_buttonFacebook"));
        Assert.True(PlayTests.WaitFor(() => Play.Top == "SelectLevelScreen", 5));
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        PSManager.I.ShowScreen(PSUI.PSScreenType.FacebookDialogScreen);
        Host.Wait(0.5f);
        Assert.True(Host.Tap("_buttonFacebook"));
        Host.Wait(0.5f);
        Assert.Contains(log, l => l.StartsWith("[Facebook] asked to show the app invite dialog for"));
        // The invite closes the dialog and leaves only level select, and Escape from there goes
        // home.
        Assert.Equal(new[] { "SelectLevelScreen" }, Play.Screens);
        Host.Key(KeyCode.Escape);
        Host.Wait(0.5f);
        Assert.Equal("HomeScreen", Play.Top);
    }
}
