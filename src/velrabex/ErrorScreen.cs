/*
 * Shows a localized failure message with one back button that closes the screen. Awake sets the
 * upper-cased text. Start pushes OnButtonBack onto the back stack and hooks it to the button, so
 * the device back key and the button share one handler.
 */
namespace velrabex
{
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using dorridor;
    using DG.Tweening;
    using PSUI;
    using System;

    using UnityEngine.UI;

    public class ErrorScreen : View
    {
        [SerializeField]
        private Text _message;

        [SerializeField]
        private ButtonView _buttonBack;

        [SerializeField]
        private CanvasGroup _alphaGroup;

        protected override void Awake()
        {
            base.Awake();
            // The text is set here in Awake, before Start assigns the font.
            _message.text = Localizator.Instance.Get("%wait_restore_fail").ToUpper();
        }

        protected override void Start()
        {
            base.Start();

            NoodleBackHandler.backHandlerInstance.PushToBackStack(OnButtonBack);


            _message.font = NoodleUnityFonts.getUnityFont();
            _buttonBack.enambleEffect = true;
            _buttonBack.releaseSignal.AddListener(OnButtonBack);
        }

        protected override void OnDestroy()
        {
            _buttonBack.releaseSignal.RemoveListener(OnButtonBack);
            base.OnDestroy();
        }

        private void OnButtonBack()
        {
            // Unlike the other dialogs, this one hides before popping the stack and leaves
            // backEnabled unchanged.
            PSManager.I.HideScreen();
            NoodleBackHandler.backHandlerInstance.PopStack();
            NoodleBackHandler.backHandlerInstance.enableAfterHide(gameObject);
        }
    }
}
