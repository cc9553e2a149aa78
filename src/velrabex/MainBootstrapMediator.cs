/*
 * Mediator for MainBootstrap that reacts when the application loses focus. It dispatches a pause
 * unless the level is already paused, then saves local storage and the cloud save.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using velrabex;

namespace velrabex
{
    public class MainBootstrapMediator : Mediator
    {
        [Inject]
        public MainBootstrap View { get; set; }

        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; set; }

        [Inject]
        public StorageService StorageService { get; set; }

        [Inject]
        public LevelController LevelController { get; set; }

        public override void OnRegister()
        {            
        }

        public override void OnRemove()
        {
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // Regaining focus does nothing.
            if(!focusStatus)
            {
                // Skipping this when already paused keeps a second pause from being dispatched.
                if(!this.LevelController.IsPause)
                {
                    this.ApplicationPauseSignal.Dispatch(PauseState.Pause);
                }

                // global:: makes the name resolve to the top-level type, not to the injected
                // property of the same name.
                global::StorageService.I.Save();
                NoodleCloudSave.Save();
            }
        }        
    }
}
