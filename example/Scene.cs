using System.Collections.Generic;
using PSUI;
using UnityEngine;
using UnityEngine.EventSystems;
using velrabex;

/// <summary>
/// The host's scene: what Unity would load from the game's scene file, built in code, and the
/// prefab table that Resources.Load reads. Serialized references the code leaves unset get blanks.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Builds the scene under an inactive context view, registers the prefabs, then activates it:
    /// MainBootstrap starts the game on the first frame.
    /// </summary>
    public static GameObject Load()
    {
        WorldPrefabs.Register();
        ScreenPrefabs.Register();

        var main = new GameObject("Main");
        main.SetActive(false);
        main.AddComponent<MainBootstrap>();

        var gameView = Build.Child(main, "GameView", typeof(GameView)).GetComponent<GameView>();
        gameView.Skins.skins = new List<Skin>();
        for (int i = 0; i < 10; i++)
        {
            gameView.Skins.skins.Add(new Skin());
        }
        Build.Child(main, "LevelView", typeof(LevelView));

        var camera = Build.Child(main, "Main Camera", typeof(Camera), typeof(GameCameraView), typeof(AudioListener));
        camera.tag = "MainCamera";
        camera.GetComponent<Camera>().orthographic = true;
        camera.GetComponent<Camera>().orthographicSize = 10;
        var uiCamera = Build.Child(main, "UICamera", typeof(Camera), typeof(UICameraView));
        uiCamera.tag = "uicamera";
        uiCamera.GetComponent<Camera>().orthographic = true;
        var recordCamera = Build.Child(main, "RecordCamera", typeof(Camera), typeof(RecordCameraView));
        recordCamera.tag = "record_camera";
        Build.Child(main, "Directional Light", typeof(Light));

        Build.Child(main, "EventSystem", typeof(EventSystem));
        Build.Child(main, "SoundManager", typeof(SoundManager));
        var ui = Build.Child(main, "UI", typeof(RectTransform), typeof(Canvas), typeof(PSManager));
        ui.layer = LayerMask.NameToLayer("UI");
        Build.Child(main, "LevelMessageView", typeof(LevelMessageView));

        main.SetActive(true);
        return main;
    }
}
