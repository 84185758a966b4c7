// Stand-in for YOMOB's TGSDK (namespace Together): the ad service answers at once; every placement is loaded after PreloadAd.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        public static Action<string> SDKInitFinishedCallback;
        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string, string> AdShowSuccessCallback;

        public static bool Initialized { get; private set; }
        public static bool Preloaded { get; private set; }

        // The banner last configured by SetBannerConfig; ClosedBanners holds the placements closed since.
        public static string BannerId { get; private set; }
        public static readonly HashSet<string> ClosedBanners = new HashSet<string>();

        static TGSDK()
        {
            Host.Resetting += () =>
            {
                SDKInitFinishedCallback = PreloadAdSuccessCallback = null;
                AdShowSuccessCallback = null;
                Initialized = Preloaded = false;
                BannerId = null;
                ClosedBanners.Clear();
            };
        }

        public static void Initialize(string appKey)
        {
            Initialized = true;
            SDKInitFinishedCallback?.Invoke("TGSDK initialized: " + appKey);
        }

        public static void PreloadAd()
        {
            Preloaded = true;
            PreloadAdSuccessCallback?.Invoke("preload ad success");
        }

        public static bool CouldShowAd(string placementId)
        {
            return Preloaded;
        }

        // A shown placement stays loaded (the service preloads the next one itself).
        public static void ShowAd(string placementId)
        {
            if (!CouldShowAd(placementId))
            {
                return;
            }
            ClosedBanners.Remove(placementId);
            AdShowSuccessCallback?.Invoke(placementId, "TGSDK");
        }

        public static void SetBannerConfig(string placementId, string type, float x, float y, float width, float height, int interval)
        {
            BannerId = placementId;
            ClosedBanners.Remove(placementId);
        }

        public static void CloseBanner(string placementId)
        {
            ClosedBanners.Add(placementId);
        }
    }
}
