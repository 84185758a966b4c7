/*
 * Keeps Pangle reward-video state in statics. Each RewardAdHolder pairs an ADS slot with its
 * loaded video; LoadRewardAd fills the holder through PangleAd and refills it after each close.
 * Reward sends a verified reward to the matching AdsTest method. The instance methods only pass
 * banner and interstitial calls on to PangleAd.
 */
using System.Collections.Generic;
using Pangle;
using UnityEngine;

namespace csj
{
    /// <summary>
    /// Pangle (穿山甲) ads: one reward-video holder per ADS slot, plus the native banner and
    /// interstitial. A reward goes to the same AdsTest method the YOMOB callback uses.
    /// </summary>
    public class ChuanShanjiaData : DataInst<ChuanShanjiaData>
    {
        /// <summary>
        /// csjAD is null until its video has loaded, and again once it has been shown.
        /// </summary>
        public class RewardAdHolder
        {
            public ADS ads;
            public RewardVideoAd csjAD;

            public RewardAdHolder(ADS ads)
            {
                this.ads = ads;
            }
        }

        /// <summary>
        /// The holders are static, so they outlive a scene reload; Program.ClearGameState empties
        /// their csjAD on a relaunch.
        /// </summary>
        public static RewardAdHolder startContinueAdChuanshanjia = new RewardAdHolder(ADS.STARTCONTINUE);
        public static RewardAdHolder gameContinueAdChuanshanjia = new RewardAdHolder(ADS.GAMECONTINUE);
        public static RewardAdHolder doubleADChuanshanjia = new RewardAdHolder(ADS.DOUBLE);
        public static RewardAdHolder lotteryADChuanshanjia = new RewardAdHolder(ADS.LOTTERY);
        public static RewardAdHolder refreshADChuanshanjia = new RewardAdHolder(ADS.REFRESH);
        public static RewardAdHolder allLifeADChuanshanjia = new RewardAdHolder(ADS.ALLLIFE);

        /// <summary>
        /// Keys are the enum names from ToString, for example "DOUBLE", so a lookup has to use
        /// ADS.DOUBLE.ToString() and not the number.
        /// </summary>
        public static Dictionary<string, string> chuanshanjiaPlacements = new Dictionary<string, string>()
        {
            { ADS.STARTCONTINUE.ToString(), "YOUR_CSJ_START_CONTINUE_PLACEMENT_ID" },
            { ADS.GAMECONTINUE.ToString(), "YOUR_CSJ_GAME_CONTINUE_PLACEMENT_ID" },
            { ADS.DOUBLE.ToString(), "YOUR_CSJ_DOUBLE_PLACEMENT_ID" },
            { ADS.LOTTERY.ToString(), "YOUR_CSJ_LOTTERY_PLACEMENT_ID" },
            { ADS.REFRESH.ToString(), "YOUR_CSJ_REFRESH_PLACEMENT_ID" },
            { ADS.ALLLIFE.ToString(), "YOUR_CSJ_ALL_LIFE_PLACEMENT_ID" },
        };

        public const string NativeBannerID = "YOUR_CSJ_BANNER_PLACEMENT_ID";
        public const string NativeInterstitialID = "YOUR_CSJ_INTERSTITIAL_PLACEMENT_ID";

        /// <summary>
        /// When the shown video closes, the holder empties and the next video starts loading.
        /// </summary>
        public static void LoadRewardAd(RewardAdHolder holder, string placementId)
        {
            PangleAd.LoadRewardVideoAd(placementId, ad =>
            {
                // Both handlers are set before the video is stored in the holder, so a video that
                // can be reached through csjAD is already wired.
                ad.onRewardVerify = () => Reward(holder.ads);
                ad.onAdClose = () =>
                {
                    holder.csjAD = null;
                    // The call is made only from inside the close handler, so each close starts
                    // one new load for the same holder and placement ID.
                    LoadRewardAd(holder, placementId);
                };
                holder.csjAD = ad;
            });
        }

        static void Reward(ADS ads)
        {
            Debug.Log("穿山甲 reward: " + ads);
            switch (ads)
            {
                case ADS.STARTCONTINUE:
                // Both continue slots give the same reward.
                case ADS.GAMECONTINUE:
                    GameInst<AdsTest>.Inst.StartContinueSuccess();
                    break;
                case ADS.DOUBLE:
                    GameInst<AdsTest>.Inst.doubleReward();
                    break;
                case ADS.LOTTERY:
                    GameInst<AdsTest>.Inst.LotterySuccess();
                    break;
                case ADS.REFRESH:
                    GameInst<AdsTest>.Inst.RefreshSuccess();
                    break;
                case ADS.ALLLIFE:
                    GameInst<AdsTest>.Inst.AllLIfeSuccess();
                    break;
            }
        }

        public void ShowNativeIntersititialAd()
        {
            PangleAd.ShowNativeInterstitial(NativeInterstitialID);
        }

        public void ShowNativeBannerAd()
        {
            PangleAd.ShowNativeBanner(NativeBannerID);
        }

        public void CloseNativeBannerAd()
        {
            PangleAd.CloseNativeBanner();
        }
    }
}
