// Stand-in for the ad network SDK (rewarded and interstitial ads): no network; an ad "shows" at once and reports back.
using System;

namespace Services
{
    public static class Ads
    {
        // Set to play an empty ad network, or a player who closes the rewarded ad early.
        public static bool RewardedReady = true;
        public static bool InterstitialReady = true;
        public static bool RewardedWatched = true;

        public static int RewardedShown;
        public static int InterstitialShown;

        public static bool IsRewardedAvailable()
        {
            return RewardedReady;
        }

        public static void ShowRewarded(Action<bool> onFinished)
        {
            RewardedShown++;
            Console.WriteLine("[Ads] rewarded ad shown, " + (RewardedWatched ? "watched" : "closed early"));
            if (onFinished != null)
                onFinished(RewardedWatched);
        }

        public static bool IsInterstitialAvailable()
        {
            return InterstitialReady;
        }

        public static void ShowInterstitial()
        {
            InterstitialShown++;
            Console.WriteLine("[Ads] interstitial ad shown");
        }
    }
}
