/*
 * Plays levels to their end screens and checks what the win and lose screens show and where their
 * buttons lead. Win collects through PlayTests and then requires the win screen on top, and Text
 * reads a named label. The first test also listens to the application log, because share and
 * leaderboard requests appear only as log lines.
 */
using System.Collections.Generic;
using System.Linq;
using dorridor;
using UnityEngine;
using UnityEngine.UI;
using velrabex;
using Xunit;

public class ResultTests
{
    static string Text(string name)
    {
        return Host.Find(name).GetComponent<Text>().text;
    }

    static string Local(string key)
    {
        return Localizator.Instance.Get(key);
    }

    /// <summary>
    /// The flag is passed to PlayTests.Collect, and half a second later the win screen must be the
    /// top screen.
    /// </summary>
    static void Win(bool shield)
    {
        PlayTests.Collect(0, shield);
        Host.Wait(0.5f);
        Assert.Equal("GameoverScreen", Play.Top);
    }

    [Fact]
    public void FirstWinShowsTimeMedalsAndScoreAndUnlocksNextAgainReplaysWithoutNewRewardsNextStartsTheNextLevel()
    {
        PlayTests.Home(3);
        var log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        var model = Play.Get<MainModel>();
        PlayTests.StartLevel(3);
        var level = Host.Level;
        Win(true);

        // The captured level object is checked again after Again and Next, so the first run's time
        // has to be saved here before it is overwritten.
        float time = level.Time;
        Assert.InRange(time, 10, 20);
        Assert.Equal(time.ToTimeString(Local("%d"), Local("%h"), Local("%m"), Local("%s"), 30), Text("_timeValue"));
        Assert.Equal(Local("%txt_new_record"), Text("_timeText"));
        Assert.Equal(time, model.GetLevelBestTime(3));
        Assert.NotNull(Host.Find("_medalsList2"));
        // The first win of level 3 brings the score to 35 and unlocks level 4, and the replay
        // below must leave both values unchanged.
        Assert.Equal(35, model.Score);
        Assert.Equal(4, model.UnlockedLevels);
        Host.Wait(4);
        Assert.Equal("35", Text("_scoreValue"));

        Assert.True(Host.Tap("_buttonShare"));
        Assert.Contains(log, l => l.StartsWith("[ShareSheet] asked to share \"Level 3\""));
        Assert.True(Host.Tap("_buttonRecords"));
        Assert.Contains(log, l => l.StartsWith("[GameCenter] asked to show leaderboard"));
        Assert.True(Host.Tap("_buttonShop"));
        Assert.Equal("ShopScreen", Play.Top);
        Assert.True(Host.Tap("_buttonBack"));
        Host.Wait(0.5f);
        Assert.Equal("GameoverScreen", Play.Top);

        Assert.True(Host.Tap("_buttonAgain"));
        Assert.True(PlayTests.WaitFor(() => level.InGame, 3));
        Assert.Equal(3, level.LevelDesc.LevelNumber);
        Win(true);
        // The best time keeps the smaller of the two runs, and the label reads new record only
        // when the replay was strictly faster.
        Assert.Equal(System.Math.Min(time, level.Time), model.GetLevelBestTime(3));
        Assert.Equal(Local(level.Time < time ? "%txt_new_record" : "%txt_your_time"), Text("_timeText"));
        Assert.Equal(35, model.Score);
        Assert.Equal(4, model.UnlockedLevels);

        // Next goes through the auto-select carousel, which must settle on level 4 before that
        // level starts.
        Assert.True(Host.Tap("_buttonNext"));
        Assert.Equal("AutoSelectLevelScreen", Play.Top);
        var carousel = Object.FindObjectOfType<SelectedScrollView2>();
        Assert.True(PlayTests.WaitFor(() => carousel.SelectedItem.GetComponent<LevelItemState>().LevelNumber == 4, 3));
        Assert.True(PlayTests.WaitFor(() => level.InGame, 5));
        Assert.Equal(4, level.LevelDesc.LevelNumber);
    }

    [Fact]
    public void MenuOnTheWinScreenOpensTheLevelScreen()
    {
        PlayTests.Home(1);
        PlayTests.StartLevel(0);
        Win(false);
        Assert.True(Host.Tap("_buttonMenu"));
        Host.Wait(0.5f);
        Assert.Equal("SelectLevelScreen", Play.Top);
    }

    [Fact]
    public void LoseScreenOffersAgainShopAndMenuAndTheFifthLossInARowOffersTheShop()
    {
        PlayTests.Home(4);
        PlayTests.StartLevel(4);
        var level = Host.Level;
        // Each pass loses by steering into the first enemy. The lose screen stays for the 2 s wait
        // on the first four losses, but the fifth loss in a row brings up the buy dialog instead.
        for (int loss = 1; loss <= 5; loss++)
        {
            PlayTests.Steer(() => level.Elements.FirstOrDefault(e => e.Type.IsEnemy()), () => false);
            Host.Wait(0.6f);
            Assert.Equal("GameoverLoseScreen", Play.Top);
            if (loss == 1)
            {
                Assert.Equal("4", Text("_textLevelNumber"));
                // Lives are shown as infinite, so the get-cubes button is absent.
                Assert.Equal(Local("%txt_remaning_lives") + " " + Local("%txt_infinity"), Text("_remainingCubes"));
                Assert.Null(Host.Find("_buttonGetCubes"));
                Assert.True(Host.Tap("_buttonShop"));
                Assert.Equal("ShopScreen", Play.Top);
                Assert.True(Host.Tap("_buttonBack"));
            }
            Host.Wait(2);
            Assert.Equal(loss == 5 ? "BuyDialogScreen" : "GameoverLoseScreen", Play.Top);
            if (loss < 5)
            {
                Assert.True(Host.Tap("_buttonAgain"));
                Host.Wait(1.5f);
                Assert.True(level.InGame);
            }
        }
        Assert.Equal(5, Play.Get<MainModel>().GetLevelLoses(4));

        // Back on the buy dialog returns to the lose screen, and its menu button leads to level
        // select.
        Assert.True(Host.Tap("_buttonBack"));
        Host.Wait(0.5f);
        Assert.Equal("GameoverLoseScreen", Play.Top);
        Assert.True(Host.Tap("_buttonMenu"));
        Host.Wait(0.5f);
        Assert.Equal("SelectLevelScreen", Play.Top);
    }
}
