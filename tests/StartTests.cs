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
}
