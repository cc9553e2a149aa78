// Stands in for the ad network behind the publisher's ad helper (rewarded videos and
// interstitials). A rewarded video is always available and, when shown, counts as shown and
// watched to the end at once; an interstitial is only written to the log. Nothing is drawn.
using System;
using UnityEngine;

namespace StandIn
{
    public static class AdNetwork
    {
        public static bool IsRewardedVideoReady()
        {
            return true;
        }

        /// <summary>
        /// Calls onShown(true) when the video opens and onFinished(true) when it was watched.
        /// </summary>
        public static void ShowRewardedVideo(Action<bool> onShown, Action<bool> onFinished)
        {
            Debug.Log("[AdNetwork] asked to show a rewarded video: shown and watched");
            onShown(true);
            onFinished(true);
        }

        public static void ShowInterstitial()
        {
            Debug.Log("[AdNetwork] asked to show an interstitial");
        }
    }
}
