/*
 * Checks lives with the count a new start gives, 9999999, shown as "Unlimited lives". Spending a
 * life or recharging changes nothing. Adding lives writes the count to storage and moves the
 * recharge clock.
 */
using System;
using PSUI;
using UnityEngine.UI;
using velrabex;
using Xunit;

public class LivesTests
{
    [Fact]
    public void UnlimitedLivesAreNeitherSpentNorRechargedAndAddedLivesMoveTheClock()
    {
        Play.Start();
        var model = Play.Get<MainModel>();
        var lives = Play.Get<GameController>();
        var storage = Play.Get<StorageService>();
        // A stamp 150 s in the past can be compared exactly with the value read back.
        var stamp = DateTime.Now.AddSeconds(-150);
        model.LastRemoveLiveTime = stamp;

        lives.RemoveLive();
        lives.UpdateLives();
        // Nothing is recharging, so the recharge time is 0 and the stamp stays as it was.
        Assert.Equal(0, lives.GetRechargeTime());
        Assert.Equal(stamp, model.LastRemoveLiveTime);
        Assert.False(storage.Exists("cubes_lives"));

        lives.AddLives(2);
        // Two added lives move the stamp forward by 120 s.
        Assert.Equal(stamp.AddSeconds(120), model.LastRemoveLiveTime);
        // Only AddLives writes the count, which is the start count plus two.
        Assert.Equal(9999999 + 2, storage.GetInt("cubes_lives"));
    }

    [Fact]
    public void TheRechargeScreenClosesItselfWhileLivesAreFull()
    {
        HomeTests.ToHome();
        Host.Tap("_buttonSkip");
        Host.Wait(1.5f);
        Assert.Equal("Unlimited lives", Host.Find("_cubesValue").GetComponent<Text>().text);

        PSManager.I.ShowScreen(PSScreenType.RechargeScreen);
        var remaining = Host.Find("_remainingCubes").GetComponent<Text>();
        // A tenth of a second is enough for the recharge screen to find the lives full and close,
        // which leaves the level screen on top.
        Host.Wait(0.1f);
        Assert.Equal("Lives left: 9999999", remaining.text);
        Assert.Equal("SelectLevelScreen", Play.Top);
    }
}
