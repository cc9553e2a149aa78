using System;
using PSUI;
using UnityEngine;
using velrabex;

/// <summary>
/// The host's part for the screens: one prefab per PSScreenType at "screens/" + its name, where
/// PSManager loads it. Each is a RectTransform root with its screen class; the fill call gives
/// every serialized reference (buttons, texts, images, groups, lights, particles) a blank child
/// named after its field, so `tap NAME` takes the field name, and lists get the sizes the
/// screen indexes.
/// </summary>
public static class ScreenPrefabs
{
    public static void Register()
    {
        Screen(PSScreenType.LauncherScreen, typeof(LauncherScreen));
        Screen(PSScreenType.HomeScreen, typeof(HomeScreen));
        Screen(PSScreenType.AutoSelectLevelScreen, typeof(AutoSelectLevelScreen));
        Screen(PSScreenType.ShopScreen, typeof(ShopScreen));
        Screen(PSScreenType.RechargeScreen, typeof(RecharchScreen));
        Screen(PSScreenType.BuyDialogScreen, typeof(BuyDialogScreen));
        Screen(PSScreenType.FacebookDialogScreen, typeof(FacebookDialogScreen));
        Screen(PSScreenType.SimpleWaitDialogScreen, typeof(SimpleWaitDialogScreen));
        Screen(PSScreenType.WaitDialogScreen, typeof(WaitDialogScreen));
        Screen(PSScreenType.ErrorScreen, typeof(ErrorScreen));
        Screen(PSScreenType.GameoverLoseScreen, typeof(GameOverLoseScreen));
        Screen(PSScreenType.Tutorial2Screen, typeof(Tutorial2Screen));
        Screen(PSScreenType.TutorialMove, typeof(Tutorial1Screen));
        Screen(PSScreenType.TutorialCristal, typeof(TutorialCristalScreen));
        Screen(PSScreenType.TutorialEnemy, typeof(TutorialEnemyScreen));
        // Three medals, each with its time label and its particles.
        // The record animation waits for a new record.
        var gameover = Screen(PSScreenType.GameoverScreen, typeof(GameOverScreen), field => field.StartsWith("_medals") ? 3 : 0);
        Build.Set(gameover.transform.Find("_recordAnimation").gameObject, "m_calculateTime", StartBehaviour.CalculatePositionTime.OnManually);
        // Play and Menu lie in the paused panel, which the countdown hides.
        var pause = Screen(PSScreenType.PauseScreen, typeof(PauseScreen));
        pause.transform.Find("_buttonPlay").SetParent(pause.transform.Find("_paused"), false);
        pause.transform.Find("_buttonMenu").SetParent(pause.transform.Find("_paused"), false);
        // One object hidden per platform; the screen destroys the Android one.
        var options = Screen(PSScreenType.OptionsScreen, typeof(OptionsScreen), field => field.StartsWith("remove") ? 1 : 0);
        options.transform.Find("buttonRestoreGreat").SetParent(options.transform.Find("restoreMessage"), false);
        // The booster's order setting sorts the renderer on its own object.
        var hud = Screen(PSScreenType.HUDScreen, typeof(HUDScreen));
        hud.transform.Find("_boosterOrderSetting").gameObject.AddComponent<SpriteRenderer>();

        // The select screen's _screen is its own PSScreen, whose hide PSManager raises.
        Build.Prefab("screens/" + PSScreenType.SelectLevelScreen, null, go => Build.Set(go, "_screen", go.AddComponent<PSScreen>()), null,
            typeof(RectTransform), typeof(SelectLevelScreen));
    }

    static GameObject Screen(PSScreenType type, Type screen, Func<string, int> lists = null)
    {
        return Build.Prefab("screens/" + type, null, null, lists, typeof(RectTransform), screen);
    }
}
