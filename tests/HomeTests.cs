/*
 * Taps the home screen's buttons and checks which screen is on top once each transition's wait has
 * passed. ToHome is the shared way in, and other test classes use it too.
 */
using Xunit;

public class HomeTests
{
    /// <summary>
    /// A returning player's start: the first start makes the progress, the second shows home.
    /// </summary>
    internal static void ToHome()
    {
        Play.Home();
        Assert.Equal("HomeScreen", Play.Top);
    }

    [Fact]
    public void PlayAndOptionsOpenTheirScreens()
    {
        ToHome();
        Assert.True(Host.Tap("_buttonOption"));
        Host.Wait(0.5f);
        Assert.Equal("OptionsScreen", Play.Top);

        Assert.True(Host.Tap("_buttonBack"));
        Host.Wait(0.5f);
        // _buttonBack has returned to home, so _buttonSkip is tapped there.
        Assert.True(Host.Tap("_buttonSkip"));
        Host.Wait(0.5f);
        Assert.Equal("SelectLevelScreen", Play.Top);
    }

    [Fact]
    public void FacebookLoginWaitsThenOpensTheLevelScreen()
    {
        ToHome();
        Assert.True(Host.Tap("_buttonFacebook"));
        Assert.Equal("SimpleWaitDialogScreen", Play.Top);

        Host.Wait(2);
        Assert.True(StandIn.Facebook.IsLoggedIn);
        // Once the login finishes, the wait dialog is gone and the level screen is the only screen
        // shown.
        Assert.Equal(new[] { "SelectLevelScreen" }, Play.Screens);
        Host.Tap("_buttonBack");
        Host.Wait(0.5f);
        Assert.Equal("HomeScreen", Play.Top);
        // A logged-in player's home screen no longer offers the login button.
        Assert.Null(Host.Find("_buttonFacebook"));
    }
}
