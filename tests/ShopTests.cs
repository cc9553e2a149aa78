/*
 * Opens the shop from the home screen and checks its prices, rewarded and paid purchases, and the
 * restore flow started from the options screen. Booster counts are read from storage under
 * "b_c_BR1".
 */
using System.IO;
using UnityEngine.UI;
using velrabex;
using Xunit;

public class ShopTests
{
    static StorageService ToShop()
    {
        HomeTests.ToHome();
        Host.Tap("_buttonSkip");
        Host.Wait(0.5f);
        Host.Tap("_buttonShop");
        Host.Wait(0.5f);
        Assert.Equal("ShopScreen", Play.Top);
        return Play.Get<StorageService>();
    }

    [Fact]
    public void PricesShowAndAnUnpaidPurchaseGrantsNothing()
    {
        var storage = ToShop();
        Assert.Equal("X Infinity", Host.Find("_cubesValue").GetComponent<Text>().text);
        // Tapping _button4 does nothing, and each of the five price labels shows the store's PRICE
        // text.
        Assert.False(Host.Tap("_button4"));
        foreach (var price in new[] { "_price3", "_price4", "_price5", "_price6", "_price7" })
        {
            Assert.Equal(StandIn.Store.PRICE, Host.Find(price).GetComponent<Text>().text);
        }
        Assert.True(Host.Tap("_button5"));
        // A purchase the store leaves unpaid writes no booster key, and the shop stays open.
        Assert.False(storage.Exists("b_c_BR1"));
        Assert.Equal("ShopScreen", Play.Top);
    }

    [Fact]
    public void ARewardedVideoGivesOneBooster()
    {
        var storage = ToShop();
        Assert.True(Host.Tap("_button2"));
        // One rewarded video adds exactly one to the 9999999 count, and the button stays enabled
        // for another use.
        Assert.Equal(9999999 + 1, storage.GetInt("b_c_BR1"));
        Assert.True(Host.Find("_button2").GetComponent<ButtonView>().enabled);
    }

    [Fact]
    public void APaidPurchaseGrantsItsBoostersAndIsSaved()
    {
        var storage = ToShop();
        StandIn.Store.AnswersPaid = true;
        Assert.True(Host.Tap("_button7"));
        Assert.Equal(9999999 + 100, storage.GetInt("b_c_BR1"));
        // The paid grant is also written to storage.prefs in the data folder.
        Assert.Contains("b_c_BR1", File.ReadAllText(Path.Combine(Play.DataDir, "storage.prefs")));
    }

    [Fact]
    public void RestoreWaitsForTheStoreThenReportsNothingRestored()
    {
        OptionsTests.ToOptions();
        Assert.True(Host.Tap("buttonRestore"));
        Assert.Equal("WaitDialogScreen", Play.Top);
        Assert.Equal("RESTORING PURCHASES...", Host.Find("_message").GetComponent<Text>().text);
        // Back does nothing while the wait dialog is restoring.
        Host.Tap("_buttonBack");
        Assert.Equal("WaitDialogScreen", Play.Top);

        Host.Wait(1.5f);
        // After 1.5 s the dialog reports that the restore failed, and Back then returns to the
        // options screen.
        Assert.Equal("RESTORE FAILED", Host.Find("_message").GetComponent<Text>().text);
        Host.Tap("_buttonBack");
        Host.Wait(0.5f);
        Assert.Equal("OptionsScreen", Play.Top);
    }
}
