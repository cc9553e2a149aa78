// Replaces the publisher SDK's NoodleAdHandler: rewarded videos and interstitials over the ad
// network stand-in (StandIn.AdNetwork). The screens set the shown and watched listeners; a video
// calls the shown listener when it opens (or fails to) and the watched listener when it ends.
using StandIn;

public static class NoodleAdHandler
{
    public delegate void IncentivizedShown(bool success);

    public delegate void IncentivizedWatched(bool completed);

    private static IncentivizedShown _shownListener;
    private static IncentivizedWatched _watchedListener;

    public static void setShownListener(IncentivizedShown listener)
    {
        _shownListener = listener;
    }

    public static void setWatchedListener(IncentivizedWatched listener)
    {
        _watchedListener = listener;
    }

    public static bool isVideoAdAvailable()
    {
        return AdNetwork.IsRewardedVideoReady();
    }

    public static void showVideoAd()
    {
        AdNetwork.ShowRewardedVideo(
            shown =>
            {
                if (_shownListener != null)
                {
                    _shownListener(shown);
                }
            },
            watched =>
            {
                if (_watchedListener != null)
                {
                    _watchedListener(watched);
                }
            });
    }

    public static void showInterstitial()
    {
        AdNetwork.ShowInterstitial();
    }
}
