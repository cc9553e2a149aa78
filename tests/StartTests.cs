/*
 * Two xUnit tests drive startup through Play and Host, waiting in timed steps and checking which
 * screen ends up on top.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerGoesFromLauncherToLevelOneAndReturningPlayerToHome()
    {
        Play.Start();
        Assert.Equal("LauncherScreen", Play.Top);
        Host.Wait(4);
        Assert.True(Host.Level.InGame);
        Assert.Equal(1, Host.Level.LevelDesc.LevelNumber);

        Play.Restart();
        Host.Wait(4);
        Assert.Equal("HomeScreen", Play.Top);
    }

    [Fact]
    public void ALauncherThatSkippedTheDeclinedSignInDoesNotActOnALaterSignIn()
    {
        Play.Home();
        // The declined sign-in is set before the restart, so the later leaderboard tap must leave
        // the options screen on top.
        Play.Get<velrabex.MainModel>().IsSocialAuthCanceled = true;
        Play.Restart();
        Host.Wait(2.5f);
        Assert.True(Host.Tap("_buttonOption"));
        Host.Wait(0.5f);
        Assert.True(Host.Tap("buttonLeaderboard"));
        Host.Wait(0.5f);
        Assert.Equal("OptionsScreen", Play.Top);
    }
}
