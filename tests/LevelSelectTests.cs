/*
 * Opens the level screen with three levels unlocked. It checks that a tap or a drag moves the
 * selection and that only an unlocked level can start.
 */
using UnityEngine;
using velrabex;
using Xunit;

public class LevelSelectTests
{
    /// <summary>
    /// Returns the level number of the item the scroll view currently has selected.
    /// </summary>
    static int Selected()
    {
        return Object.FindObjectOfType<SelectedScrollView2>().SelectedItem.GetComponent<LevelItemState>().LevelNumber;
    }

    [Fact]
    public void TapOrDragSelectsALevelPlayStartsAnUnlockedOneAndALockedOneCannotStart()
    {
        PlayTests.Home(3);
        Assert.True(Host.Tap("_buttonSkip"));
        Host.Wait(0.5f);
        Assert.Equal("SelectLevelScreen", Play.Top);
        Assert.Equal(1, Selected());

        Assert.True(Host.Tap("LevelScrollItem(Clone)#2"));
        Assert.Equal(2, Selected());
        // A drag of -600 moves the selection two items on, from 2 to 4; the later drag of 300
        // moves it back one.
        Assert.True(Host.Drag("_scrollView", -600));
        Assert.Equal(4, Selected());
        // Level 4 is beyond the three unlocked levels, so Play is refused and no level starts.
        Assert.False(Host.Tap("_buttonPlay"));
        Host.Wait(2);
        Assert.Equal("SelectLevelScreen", Play.Top);
        Assert.False(Host.Level.InGame);

        Assert.True(Host.Drag("_scrollView", 300));
        Assert.Equal(3, Selected());
        Assert.True(Host.Tap("_buttonPlay"));
        Host.Wait(1.5f);
        Assert.True(Host.Level.InGame);
        Assert.Equal(3, Host.Level.LevelDesc.LevelNumber);
        Assert.Equal("HUDScreen", Play.Top);
    }
}
