// Stand-in for YOMOB's TGSDK (namespace Together): the ad service answers at once; every placement is loaded after PreloadAd.
using System;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        public static Action<string> SDKInitFinishedCallback;
        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string, string> AdShowSuccessCallback;

        public static bool Preloaded { get; private set; }

        static TGSDK()
        {
            Host.Resetting += () =>
            {
                SDKInitFinishedCallback = PreloadAdSuccessCallback = null;
                AdShowSuccessCallback = null;
                Preloaded = false;
            };
        }

        public static void Initialize(string appKey)
        {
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
            AdShowSuccessCallback?.Invoke(placementId, "TGSDK");
        }

        // The banner is the service's own view: placing and closing it changes nothing here.
        public static void SetBannerConfig(string placementId, string type, float x, float y, float width, float height, int interval)
        {
        }

        public static void CloseBanner(string placementId)
        {
        }
    }
}
