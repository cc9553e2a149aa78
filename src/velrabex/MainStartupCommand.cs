/*
 * Startup step: it loads the level configurations with LevelsConfig.LoadLevels first and then asks
 * the screen manager to show the launcher screen, both within one synchronous Execute.
 */
using DG.Tweening;
using PSUI;
using strange.extensions.command.impl;         
using strange.extensions.context.api;
using UnityEngine;

namespace velrabex
{
    public class MainStartupCommand : Command
    {
        [Inject (ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView { get; private set; }

        [Inject]
        public MainModel MainModel { get; private set; }

        [Inject]
        public TouchInput TouchInput { get; private set; }

        public override void Execute()
        {
            LevelsConfig.LoadLevels();

            PSManager.I.ShowScreen(PSScreenType.LauncherScreen);
        }
    }
}
