// Stand-in for the Appodeal ad SDK, a plain one: a shown rewarded video plays through at once and tells the
// registered listener (shown, finished, closed); an interstitial is only recorded in Shown.
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        static int initialized;
        static IRewardedVideoAdListener listener;

        // Host: each ad shown, by type.
        public static readonly List<int> Shown = new List<int>();

        static Appodeal() { UnityEngine.Engine.Resetting += () => { initialized = 0; listener = null; Shown.Clear(); }; }

        public static void initialize(string appKey, int adTypes, bool hasConsent) { initialized |= adTypes; }

        public static bool isLoaded(int adTypes) { return (initialized & adTypes) == adTypes; }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener rewardedVideoCallbacks) { listener = rewardedVideoCallbacks; }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            Shown.Add(adTypes);
            UnityEngine.Debug.Log("Ad shown: " + (adTypes == REWARDED_VIDEO ? "rewarded video" : "interstitial"));
            if (adTypes == REWARDED_VIDEO && listener != null)
            {
                listener.onRewardedVideoShown();
                listener.onRewardedVideoFinished(1, "reward");
                listener.onRewardedVideoClosed(true);
            }
            return true;
        }
    }
}
