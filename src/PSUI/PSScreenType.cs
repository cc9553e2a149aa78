namespace PSUI
{
    /// <summary>
    /// Every screen PSManager shows, named as the code and the level files ("tutorial") name them.
    /// None and NONE are one value: no screen.
    /// </summary>
    public enum PSScreenType
    {
        None = 0,
        NONE = None,
        LauncherScreen,
        HomeScreen,
        SelectLevelScreen,
        AutoSelectLevelScreen,
        OptionsScreen,
        HUDScreen,
        PauseScreen,
        GameoverScreen,
        GameoverLoseScreen,
        ShopScreen,
        RechargeScreen,
        BuyDialogScreen,
        FacebookDialogScreen,
        SimpleWaitDialogScreen,
        WaitDialogScreen,
        ErrorScreen,
        TutorialMove,
        TutorialCristal,
        TutorialEnemy,
        Tutorial2Screen
    }
}
