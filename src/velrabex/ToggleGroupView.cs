/*
 * Makes the ButtonToggleView children act as one exclusive group. Awake collects them and
 * registers the group with each. SetToggle turns on the chosen toggle, turns off the rest and
 * dispatches toggleSignal with the choice.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    public class ToggleGroupView : strange.extensions.mediation.impl.View
    {
        public Signal<ButtonToggleView> toggleSignal = new Signal<ButtonToggleView>();

        ButtonToggleView[] _toggles;
        ButtonToggleView _button;   

        protected override void Awake()
        {
            base.Awake();

            // The list is built once, so toggles added later are not part of the group.
            _toggles = GetComponentsInChildren<ButtonToggleView>(  );            
            foreach (ButtonToggleView toggle in _toggles)
            {
                toggle.SetGrouped(this);
            }
        }

        public void SetToggle( ButtonToggleView button)
        {
            // Choosing the current button again does nothing and sends no signal.
            if (button == _button)
                return;

            // If the button is not in the group, every toggle is turned off, _button keeps its old
            // value and no signal is sent.
            foreach (ButtonToggleView toggle in _toggles)
            {
                if ( toggle == button )
                {
                    _button = button;
                    toggle.Toggle = true;
                    toggleSignal.Dispatch(_button);
                }
                else
                {
                    toggle.Toggle = false;
                }
            }            
        }
    }
}
