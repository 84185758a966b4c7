// Stand-in for the Pangle (穿山甲) ad SDK: reward videos that load at once and report their reward when shown;
// the native banner keeps its state, the interstitial shows nothing.
using System;
using UnityEngine;

namespace Pangle
{
    public class RewardVideoAd
    {
        public Action onRewardVerify;
        public Action onAdClose;
        bool shown;

        // A video plays once: the reward is reported, then the video closes.
        public void ShowRewardVideoAd()
        {
            if (shown)
            {
                return;
            }
            shown = true;
            onRewardVerify?.Invoke();
            onAdClose?.Invoke();
        }
    }

    public static class PangleAd
    {
        // Placement of the native banner on screen, null when none is.
        public static string ShownBanner { get; private set; }

        static PangleAd()
        {
            Host.Resetting += () =>
            {
                ShownBanner = null;
            };
        }

        // Loads at once: onLoaded gets the ready video before this returns.
        public static void LoadRewardVideoAd(string placementId, Action<RewardVideoAd> onLoaded)
        {
            onLoaded(new RewardVideoAd());
        }

        public static void ShowNativeBanner(string placementId)
        {
            ShownBanner = placementId;
        }

        public static void CloseNativeBanner()
        {
            ShownBanner = null;
        }

        public static void ShowNativeInterstitial(string placementId)
        {
        }
    }
}
