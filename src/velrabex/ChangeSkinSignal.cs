/*
 * Handles ChangeSkinSignal by picking a skin from the current level, one skin per block of ten
 * levels, and writing its two gradient colours to the background material.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    public class ChangeSkinSignal : Signal
    {

    }

    public class ChangeSkinCommand : strange.extensions.command.impl.Command
    {
        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        public override void Execute()
        {
            int level = MainModel.I.CurrentLevel;

            // Integer division gives levels 1 to 10 index 0 and levels 11 to 20 index 1. The
            // result must stay within GameView.Skins.skins.
            int skinIndex = (level - 1) / 10;

            var skin = GameView.Skins.skins[skinIndex];

            // backGradient2 goes to the top colour and backGradient1 to the bottom colour.
            GameView.BackImage.material.SetColor("_TopColor", skin.backGradient2);
            GameView.BackImage.material.SetColor("_BottomColor", skin.backGradient1);
        }
    }
}
