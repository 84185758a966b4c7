/*
 * Routes each ad request in the game to the SDK chosen by UserCofig.GetInst().curADType, reached
 * through the GameInst<AdsTest> instance. With YOMOB, Start initializes TGSDK, preloads once
 * initialization reports back, and registers OnAdShowSuccess, which matches the shown placement ID
 * to a reward handler such as StartContinueSuccess or doubleReward. With CHUANSHANJIA, Start asks
 * for Android permissions and loads six reward ads into ChuanShanjiaData holders, and the
 * availability checks report whether a holder's csjAD has been filled. ShowStartContinueAd,
 * ShowGameContinueAd, ShowLottoryAd, ShowRefreshAd and ShowAllLifeAd apply their reward directly.
 * WatchTestDrive, WatchDoubleAD and WatchTripleAD only start playback and, under YOMOB, leave the
 * reward to that callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Together;
using QFramework.Example;
using csj;
using System.Linq;
using Tianti;
using UnityEngine.Android;
using QFramework;

public class AdsTest : GameInst<AdsTest> {

    /// <summary>
    /// Compared against the configured type in each branching method. Only the YOMOB and
    /// CHUANSHANJIA branches do any work, and NONE, IOS and SigMob have no branch here, so those
    /// methods fall through to their default result for them.
    /// </summary>
    public enum ADTYPE
    {
        NONE,
        IOS,
        VNGLE,
        YOMOB,//即刻
        ANYSDK_YOMOB,
        CHUANSHANJIA,//穿山甲
        SigMob
    }

    public ADS curADS = ADS.STARTCONTINUE;
    public Text information;

    //用于判断广告是否初始化。
    private bool adInited;
    //用于显示已经缓存好广告（默认）
    private bool isDefaultLoad;
    //用于显示已经缓存好广告（激励视屏）
    private bool isRewardLoad;

    private List<string> placementIdList;


    private string appID = "YOUR_APP_ID";
    /// <summary>
    /// Holds the car passed to WatchTestDrive while its ad plays.
    /// </summary>
    public int testDriveCarID;

    public Text anyYomobText;

    public string TGSDKStartContinueID = "YOUR_START_CONTINUE_PLACEMENT_ID";
    public string TGSDKGameContinueID = "YOUR_GAME_CONTINUE_PLACEMENT_ID";
    public string TGSDKDoubleID= "YOUR_DOUBLE_PLACEMENT_ID";
    /// <summary>
    /// Reward amount stored by WatchTripleAD before its ad is shown.
    /// </summary>
    public int rewardCount;

    /// <summary>
    /// Android permission names that ReqQuanXian walks through.
    /// </summary>
    string[]   strs = new string[]
    {
   "android.permission.INTERNET",
    "android.permission.READ_PHONE_STATE",
    "android.permission.REQUEST_INSTALL_PACKAGES",
    "android.permission.ACCESS_FINE_LOCATION",
    "android.permission.ACCESS_WIFI_STATE",
    "android.permission.ACCESS_COARSE_LOCATION",
    "android.permission.ACCESS_NETWORK_STATE",
    "android.permission.WRITE_EXTERNAL_STORAGE",
    "android.permission.WAKE_LOCK",
    "android.permission.GET_TASKS",
    };
    /// <summary>
    /// Asks for each listed permission not yet granted and only logs the ones already held. Start
    /// calls it only in CHUANSHANJIA mode, before the reward ads are loaded.
    /// </summary>
    public void ReqQuanXian()
    {
        strs.ToList<string>().ForEach(s =>
        {
            if (!Permission.HasUserAuthorizedPermission(s))
            {
                Permission.RequestUserPermission(s);
                Debug.Log("add RequestUserPermission: " + s);
            }
            else
                Debug.Log("it has RequestUserPermission: " + s);

        });


    }
    void Start() {
        if (UserCofig.GetInst().curADType == ADTYPE.YOMOB) {

            // Assigned before Initialize so the handler is in place whenever initialization
            // reports back.
            TGSDK.SDKInitFinishedCallback = msg =>
            {
                // SDK初始化成功。此时，广告填充开始，开发者可以继续预加载广告并获取准确结果。
                Debug.Log("YOMOB_INIT");
                Preload();
            };
            TGSDK.Initialize("YOUR_TGSDK_APP_KEY");

            // Every successful ad show under YOMOB, rewarded or not, is routed through
            // OnAdShowSuccess.
            TGSDK.AdShowSuccessCallback = OnAdShowSuccess;

        } else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)  {

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            ReqQuanXian();
            // Each of the six reward placements gets its own holder, with its placement looked up
            // by the ADS value's name. The availability checks and WatchDoubleAD later test these
            // holders' csjAD.
            ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.startContinueAdChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.STARTCONTINUE.ToString()]);
            ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.gameContinueAdChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.GAMECONTINUE.ToString()]);
            ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.doubleADChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.DOUBLE.ToString()]);
            ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.lotteryADChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.LOTTERY.ToString()]);
            ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.refreshADChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.REFRESH.ToString()]);
            ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.allLifeADChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.ALLLIFE.ToString()]);
        }
    }
    void Preload()
    {
        if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            Debug.Log("PreloadAd");
            TGSDK.PreloadAd();
            TGSDK.PreloadAdSuccessCallback = msg =>
            {
                Debug.Log("PreloadAdSuccess");
            };
        }

    }

    void Update() {
        if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
         
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }

    }
    void RequestBanner() {
        Debug.Log("+++++++++++++++++++======================>>>>>>>>>>>>>>>>>CreateAD");
        if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            // The banner's y is the display height less twice 12.3% of the screen height. On a
            // 1920-pixel-tall screen where both heights match, scale is 236.16 and y is 1920 -
            // 472.32 = 1447.68.
            float scale = Screen.height * 0.123f;
            TGSDK.SetBannerConfig("YOUR_BANNER_PLACEMENT_ID", "TGBannerNormal", 0, Display.main.systemHeight - 2 * scale, 320, 50, 30);

        }
    }

    void RequestInterstitial() {
    }

    void RequestRewardedVideo() {
    }

    /// <summary>
    /// YOMOB shows the interstitial only when TGSDK reports it ready, otherwise nothing happens.
    /// CHUANSHANJIA hands off to the native interstitial of the ChuanShanjiaData instance.
    /// </summary>
    public void ShowInterstitial() {
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
          

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            if (TGSDK.CouldShowAd("YOUR_INTERSTITIAL_PLACEMENT_ID"))
            {
                TGSDK.ShowAd("YOUR_INTERSTITIAL_PLACEMENT_ID");
            }

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            DataInst<ChuanShanjiaData>.Inst.ShowNativeIntersititialAd();
        }
    }

    /// <summary>
    /// Starts at true, so every type except YOMOB reports the reward ad as available; only YOMOB
    /// asks TGSDK.
    /// </summary>
    public bool isShowRewardAD()
    {
        bool isShow = true;
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            isShow = TGSDK.CouldShowAd("YOUR_REWARD_PLACEMENT_ID");
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            //此广告也不需要判断是否准备好就可以直接显示
        }
        return isShow;
    }

    /// <summary>
    /// Shows the reward placement's video; nothing is granted here.
    /// </summary>
    public void ShowRewardedAd() {
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
           

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            if (TGSDK.CouldShowAd("YOUR_REWARD_PLACEMENT_ID"))
            {
                TGSDK.ShowAd("YOUR_REWARD_PLACEMENT_ID");
            }
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            //此广告不加限制
        }
    }

    public void rewardSucces() {

    }

    /// <summary>
    /// True by default. YOMOB asks TGSDK, and CHUANSHANJIA is ready once its start-continue holder
    /// has a loaded csjAD.
    /// </summary>
    public bool isShowStartContinueAD()
    {
        bool isShow = true;
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            isShow = TGSDK.CouldShowAd("YOUR_START_CONTINUE_PLACEMENT_ID");
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            isShow = ChuanShanjiaData.startContinueAdChuanshanjia.csjAD == null?false:true;
        }
        return isShow;
    }



    /// <summary>
    /// Same pattern as isShowStartContinueAD, checked against the game-continue placement and
    /// holder.
    /// </summary>
    public bool isShowGameContinueAD()
    {
        bool isShow = true;
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            isShow = TGSDK.CouldShowAd("YOUR_GAME_CONTINUE_PLACEMENT_ID");
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            isShow = ChuanShanjiaData.gameContinueAdChuanshanjia.csjAD == null ? false : true;
        }
        return isShow;
    }

    /// <summary>
    /// Grants the continue directly, without showing anything, using the same two steps as
    /// StartContinueSuccess.
    /// </summary>
    public void ShowStartContinueAd()
    {
        GameInst<MainUIManager>.Inst.StartContinue();
        AppLogger.onEvent("ShowStartContinueAD");
    }
    public void ShowGameContinueAd()
    {
        GameInst<MainUIManager>.Inst.StartContinue();
        AppLogger.onEvent("ShowStartContinueAD");

    }


    /// <summary>
    /// Counts the ad view, tells the car shop about the lottery win if that panel carries
    /// W_CarShop, and logs, following the same steps as LotterySuccess.
    /// </summary>
    public void ShowLottoryAd()
    {
        DataInst<UserInfo>.Inst.AddADCount();
        // Only a panel that carries W_CarShop is notified; the ad count and the event are recorded
        // either way.
        if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>() != null)
        {
            UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().LotterySuccess();
        }
        AppLogger.onEvent("ShowLotteryAD");
    }



    /// <summary>
    /// Same as RefreshSuccess: notifies the car shop if it is present, then logs.
    /// </summary>
    public void ShowRefreshAd()
    {
        if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>() != null)
        {
            UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().RefreshSuccess();
        }
        AppLogger.onEvent("ShowRefreshAD");
    }

    public void ShowAllLifeAd()
    {

        DataInst<UserInfo>.Inst.AllLIfeSuccess();
        AppLogger.onEvent("ShowAllLIfeAD");
    }

    public void ShowBanner() {

        // PlayerPrefs.GetInt returns 0 for a missing key, so banners show unless the ISAD flag has
        // been stored as 1.
        if (PlayerPrefs.GetInt(UserInfo.ISAD) == 1)
        {
            return;
        }
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            if (TGSDK.CouldShowAd("YOUR_BANNER_PLACEMENT_ID"))
            {
                TGSDK.ShowAd("YOUR_BANNER_PLACEMENT_ID");
                Debug.Log("SHOWSHOW BANNER");
            }
            else
                Debug.Log("NONONONO BANNER");
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            DataInst<ChuanShanjiaData>.Inst.ShowNativeBannerAd();
        }

    }

    /// <summary>
    /// Unlike ShowBanner, this ignores the ISAD flag, so it runs for every player.
    /// </summary>
    public void HideBanner()
    {
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            TGSDK.CloseBanner("YOUR_BANNER_PLACEMENT_ID");//关闭广告
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            DataInst<ChuanShanjiaData>.Inst.CloseNativeBannerAd();
        }
    }

    /// <summary>
    /// 展示成功的回调
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="name"></param>
    public void OnAdShowSuccess(string scene, string name) {
        if (scene == "YOUR_REWARD_PLACEMENT_ID")//奖励视频
        {
            
        }

         if (scene == "YOUR_START_CONTINUE_PLACEMENT_ID")
        {
            StartContinueSuccess();
        }
        else if (scene == "YOUR_GAME_CONTINUE_PLACEMENT_ID")
        {
            StartContinueSuccess();
        }
        //激励视频
        else if (scene == "YOUR_DOUBLE_PLACEMENT_ID")
        {
            doubleReward();
        }
        else if (scene == "YOUR_TRIPLE_PLACEMENT_ID")//主要是因为有三倍
        {
            tripleReward();
        }
        else if (scene == "YOUR_TEST_DRIVE_PLACEMENT_ID")
        {
            WatchTestDriveSuccese();
        }
        else if (scene == "YOUR_LOTTERY_PLACEMENT_ID")
        {
            LotterySuccess();
        }
        else if (scene == "YOUR_REFRESH_PLACEMENT_ID")
        {
            RefreshSuccess();
           
        }
        else if (scene == "YOUR_ALL_LIFE_PLACEMENT_ID")
        {
            AllLIfeSuccess();
        }
    }

    /// <summary>
    /// Shared by both continue placements.
    /// </summary>
    public void StartContinueSuccess()
    {
        GameInst<MainUIManager>.Inst.StartContinue();
        AppLogger.onEvent("ShowStartContinueAD");
    }
    public void LotterySuccess()
    {
        DataInst<UserInfo>.Inst.AddADCount();
        if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>() != null)
        {
            UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().LotterySuccess();
        }
        AppLogger.onEvent("ShowLotteryAD");
    }

    public void RefreshSuccess()
    {
        if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>() != null)
        {
            UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().RefreshSuccess();
        }
        AppLogger.onEvent("ShowRefreshAD");
    }

    public void AllLIfeSuccess()
    {
        
        DataInst<UserInfo>.Inst.AllLIfeSuccess();
        AppLogger.onEvent("ShowAllLIfeAD");
    }

    /// <summary>
    /// The car ID is stored before anything else, so it is kept even when no ad is shown. Only
    /// YOMOB plays the ad, and only when it is ready.
    /// </summary>
    public void WatchTestDrive(int carID)
    {

        testDriveCarID = carID;
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            if (TGSDK.CouldShowAd("YOUR_TEST_DRIVE_PLACEMENT_ID"))
            {
                TGSDK.ShowAd("YOUR_TEST_DRIVE_PLACEMENT_ID");
            }
          
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
        }
     
    }
    public void WatchTestDriveSuccese()
    {
        
    }


    /// <summary>
    /// Starts at false, unlike isShowRewardAD, so VNGLE, ANYSDK_YOMOB and the unbranched types
    /// report no double ad.
    /// </summary>
    public bool IsDoubleAD()
    {
        bool isShow = false;
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            isShow = TGSDK.CouldShowAd("YOUR_DOUBLE_PLACEMENT_ID");
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            isShow = ChuanShanjiaData.doubleADChuanshanjia.csjAD == null ? false : true;
        }
        return isShow;
    }

    /// <summary>
    /// Under CHUANSHANJIA, an unloaded holder logs an error, starts a load and returns. The player
    /// has to ask again once the load has filled csjAD.
    /// </summary>
    public void WatchDoubleAD()
    {
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {

        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            
            if (TGSDK.CouldShowAd("YOUR_DOUBLE_PLACEMENT_ID"))
            {
                TGSDK.ShowAd("YOUR_DOUBLE_PLACEMENT_ID");
            }
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
            if (ChuanShanjiaData.doubleADChuanshanjia.csjAD == null)
            {
                Debug.LogError("请先加载广告");
                ChuanShanjiaData.LoadRewardAd(ChuanShanjiaData.doubleADChuanshanjia, ChuanShanjiaData.chuanshanjiaPlacements[ADS.DOUBLE.ToString()]);
                return;
            }
            ChuanShanjiaData.doubleADChuanshanjia.csjAD.ShowRewardVideoAd();
        }
    }

    /// <summary>
    /// Tells the W_GameSuccess panel, if it carries that component, that the video was watched,
    /// then logs.
    /// </summary>
    public void doubleReward()
    {

        if (UIMgr.GetPanel("Resources/UI/W_GameSuccess").GetComponent<W_GameSuccess>() != null)
        {
            UIMgr.GetPanel("Resources/UI/W_GameSuccess").GetComponent<W_GameSuccess>().WatchMovieSuccess();
        }
        AppLogger.onEvent("ShowDoubleAD");
    }

    /// <summary>
    /// Only YOMOB can report a triple ad; every other type gets false.
    /// </summary>
    public bool IsTripleAD()
    {
        bool isShow = false;
        if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            isShow = TGSDK.CouldShowAd("YOUR_TRIPLE_PLACEMENT_ID");
        }
        return isShow;
    }
    /// <summary>
    /// Stores the reward before playback; under YOMOB, the show success then reaches tripleReward.
    /// </summary>
    public void WatchTripleAD(int reward)
    {
        rewardCount = reward;
        if (UserCofig.GetInst().curADType == ADTYPE.VNGLE)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.YOMOB)
        {
            if (TGSDK.CouldShowAd("YOUR_TRIPLE_PLACEMENT_ID"))
            {
                TGSDK.ShowAd("YOUR_TRIPLE_PLACEMENT_ID");
            }
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.ANYSDK_YOMOB)
        {
        }
        else if (UserCofig.GetInst().curADType == ADTYPE.CHUANSHANJIA)
        {
        }

    }
    /// <summary>
    /// Only logs the event; the amount saved in rewardCount is not read here.
    /// </summary>
    public void tripleReward()
    {
        AppLogger.onEvent("ShowTripleAD");
    }
}
