/*
 * Drives the running game through the options debug menu and a restart. It checks that unlocked
 * progress is saved, and that clearing data makes the next start behave like a first launch, going
 * straight into level 1.
 */
using velrabex;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void UnlockedLevelsFromTheDebugMenuAreKeptAcrossARestart()
    {
        OptionsTests.ToOptions();
        Assert.True(Host.Tap("Unlock levels"));
        Assert.Equal(100, MainModel.I.UnlockedLevels);

        Play.Restart();
        Host.Wait(2.5f);
        Assert.Equal("HomeScreen", Play.Top);
        Assert.Equal(100, Play.Get<MainModel>().UnlockedLevels);
    }

    [Fact]
    public void ClearDataMakesTheNextStartANewPlayers()
    {
        OptionsTests.ToOptions();
        Host.Tap("Unlock levels");
        Assert.True(Host.Tap("Clear data"));
        // Clear data removes the "is_new" key, so the restart below should treat the player as
        // new.
        Assert.False(Play.Get<StorageService>().Exists("is_new"));

        Play.Restart();
        Host.Wait(4);
        Assert.True(Host.Level.InGame);
        Assert.Equal(1, Host.Level.LevelDesc.LevelNumber);
        Assert.Equal(1, Play.Get<MainModel>().UnlockedLevels);
    }
}
