// Stands in for the app store's in-app review prompt. The prompt is only written to the log.
using UnityEngine;

namespace StandIn
{
    public static class StoreReview
    {
        public static void RequestReview(string appId)
        {
            Debug.Log("[StoreReview] asked to prompt for a review of app " + appId);
        }
    }
}
