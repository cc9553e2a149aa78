using System;
using StandIn;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// Asks for a store review, but only once the player has unlocked
    /// MainConfig.SHOW_RATEUS_AFTER_LEVEL levels and at most once every
    /// MainConfig.HOURS_BETWEEN_PROMPTS hours.
    /// </summary>
    public class RateUsService
    {
        private const string LAST_PROMPT_KEY = "rateus_t";

        [Inject]
        public MainConfig MainConfig { get; private set; }

        [Inject]
        public MainModel MainModel { get; private set; }

        [Inject]
        public StorageService StorageService { get; private set; }

        /// <summary>
        /// Nothing to set up: the store's review prompt needs no start.
        /// </summary>
        public void Init()
        {
        }

        public void AskForReview()
        {
            if (MainModel.UnlockedLevels < MainConfig.SHOW_RATEUS_AFTER_LEVEL)
            {
                Debug.Log("Rate us: only after level " + MainConfig.SHOW_RATEUS_AFTER_LEVEL);
                return;
            }

            // Never asked: GetDateTime gives DateTime.MinValue, long enough ago.
            if ((DateTime.Now - StorageService.GetDateTime(LAST_PROMPT_KEY)).TotalHours < MainConfig.HOURS_BETWEEN_PROMPTS)
            {
                Debug.Log("Rate us: asked less than " + MainConfig.HOURS_BETWEEN_PROMPTS + " hours ago");
                return;
            }

            StorageService.SetDateTime(LAST_PROMPT_KEY, DateTime.Now, true);
            StoreReview.RequestReview(MainConfig.GetBundleIn());
        }
    }
}
