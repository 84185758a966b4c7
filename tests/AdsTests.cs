/*
 * Checks that each ad network chosen at launch readies its placements and that every shown or
 * reported video reaches its reward. Tests load a saved game. They then either call AdsTest
 * directly or feed a placement to TGSDK.AdShowSuccessCallback, and read coins, hearts, panel state
 * and the WATCHADCOUNT pref. The CHUANSHANJIA tests show the videos of ChuanShanjiaData's six
 * holders instead. Each test ends by asserting that Host.ExceptionCount is zero.
 */
using System.Collections.Generic;
using System.Linq;
using csj;
using Pangle;
using QFramework.Example;
using Together;
using UnityEngine;
using UnityEngine.Android;
using Xunit;

public class AdsTests : GameTest
{
    static AdsTest Ads => GameInst<AdsTest>.Inst;
    /// <summary>
    /// The six reward-video holders of ChuanShanjiaData; the CHUANSHANJIA start test asserts that
    /// each one has a loaded csjAD.
    /// </summary>
    static readonly ChuanShanjiaData.RewardAdHolder[] Holders = { ChuanShanjiaData.startContinueAdChuanshanjia, ChuanShanjiaData.gameContinueAdChuanshanjia,
        ChuanShanjiaData.doubleADChuanshanjia, ChuanShanjiaData.lotteryADChuanshanjia, ChuanShanjiaData.refreshADChuanshanjia, ChuanShanjiaData.allLifeADChuanshanjia };
    readonly List<string> shown = new List<string>();

    // A saved game past the tutorial, its scene built with the network set on UserCofig before the first frame.
    void Load(AdsTest.ADTYPE type, int mission = 1, bool run = true)
    {
        SavedGame(mission);
        Launch(type, run);
    }

    // Records each placement reported to the callback AdsTest gave TGSDK (every ad it shows).
    void Record()
    {
        // The current callback is captured first, so the wrapper can log the placement and still
        // forward it; Record therefore belongs after the scene has run, once the game's callback
        // is in place.
        var game = TGSDK.AdShowSuccessCallback;
        TGSDK.AdShowSuccessCallback = (p, n) => { shown.Add(p); game(p, n); };
    }
    // The YOMOB service reporting a shown placement.
    static void Report(string placement) => TGSDK.AdShowSuccessCallback(placement, "TGSDK");

    // Drives mission 1 to its end: W_GameSuccess grants 100 coins.
    void Win()
    {
        Do("tap W_CarShop/StartButton", "wait 1", "press W_GameIn/AccleButton");
        // Up to 60 steps of 0.5 seconds, which is 30 seconds of game time, ending as soon as the
        // success panel exists.
        for (int i = 0; i < 60 && Panel<W_GameSuccess>() == null; i++) Host.Run(0.5f);
        Assert.Equal("100", Text("W_GameSuccess/MoviePrice/PriceText"));
    }

    static string Coins => DataInst<UserInfo>.Inst.myCoin("");
    static int AdCount => PlayerPrefs.GetInt(UserInfo.WATCHADCOUNT);
    static int Hearts => Program.Find("W_FPS/Hearts").GetComponentsInChildren<UnityEngine.UI.Image>().Length;
    static bool Active(string path) => Program.Find(path).activeSelf;

    [Fact]
    public void YomobInitialisesOnStartAndItsRewardsReachThePlayer()
    {
        // run: false stops before the first frame, so no placement is ready yet; the 0.5 seconds
        // run next lets start-up make all five checks pass.
        Load(AdsTest.ADTYPE.YOMOB, run: false);
        Assert.False(Ads.IsDoubleAD() || Ads.isShowStartContinueAD());
        Host.Run(0.5f);
        Assert.True(Ads.isShowStartContinueAD() && Ads.isShowGameContinueAD() && Ads.isShowRewardAD() && Ads.IsDoubleAD() && Ads.IsTripleAD());
        Record();
        Ads.ShowRewardedAd();
        Assert.Equal(new[] { "YOUR_REWARD_PLACEMENT_ID" }, shown);
        Assert.True(Coins == "0" && AdCount == 0); // the video alone grants nothing
        shown.Clear();
        Win();
        // The double placement doubles the shown 100 to 200 coins and hides its own button, so it
        // can be used only once.
        Do("tap W_GameSuccess/DoubleButton");
        Assert.Equal(new[] { "YOUR_DOUBLE_PLACEMENT_ID" }, shown);
        Assert.Equal("200", Coins);
        Assert.Equal("200", Text("W_GameSuccess/MoviePrice/PriceText"));
        Assert.False(Active("W_GameSuccess/DoubleButton"));

        Do("tap W_GameSuccess/CarButton", "tap W_CarShop/lotteryWindowButton");
        // Reporting the lottery placement starts a draw: the Lottery button hides at once and the
        // card backs show after the 2.5 second flip.
        Report("YOUR_LOTTERY_PLACEMENT_ID");
        Assert.False(Active("W_CarShop/lottery/Lottery"));
        Do("wait 2.5");
        Assert.True(Active("W_CarShop/lottery/LotteryItems/LotteryItem3/Back"));
        Do("tap W_CarShop/lottery/LotteryItems/LotteryItem3", "wait 2.5");
        Assert.NotNull(Panel<W_ImageTip>());
        // One tapped card grants one car, bringing the owned counts of car ids 0 to 2 to 2 in
        // total.
        Assert.Equal(2, Enumerable.Range(0, 3).Sum(id => PlayerPrefs.GetInt(UserInfo.CARCOUNT + id)));
        Report("YOUR_REFRESH_PLACEMENT_ID");
        Assert.True(Active("W_CarShop/lottery/Lottery"));
        // Two lives spent leave one heart; the all-life placement then refills the hearts to
        // three.
        DataInst<UserInfo>.Inst.SenpLife();
        DataInst<UserInfo>.Inst.SenpLife();
        Assert.Equal(1, Hearts);
        Report("YOUR_ALL_LIFE_PLACEMENT_ID");
        Assert.Equal(3, Hearts);
        Assert.Equal(3, AdCount);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void YomobCallsShowTheirPlacementsAndTheContinuePlacementsContinue()
    {
        Load(AdsTest.ADTYPE.YOMOB, 2);
        Record();
        Ads.ShowInterstitial();
        Ads.WatchTripleAD(300);
        Ads.WatchTestDrive(2);
        Assert.Equal(new[] { "YOUR_INTERSTITIAL_PLACEMENT_ID", "YOUR_TRIPLE_PLACEMENT_ID", "YOUR_TEST_DRIVE_PLACEMENT_ID" }, shown);
        // WatchTripleAD and WatchTestDrive keep their arguments on AdsTest besides showing their
        // placements.
        Assert.Equal(300, Ads.rewardCount);
        Assert.Equal(2, Ads.testDriveCarID);
        // With ISAD set to 1, ShowBanner shows nothing and the count stays 3; at 0 the banner
        // placement is shown.
        PlayerPrefs.SetInt(UserInfo.ISAD, 1);
        Ads.ShowBanner();
        Assert.Equal(3, shown.Count);
        PlayerPrefs.SetInt(UserInfo.ISAD, 0);
        Ads.ShowBanner();
        Assert.Equal("YOUR_BANNER_PLACEMENT_ID", shown.Last());

        Do("tap W_CarShop/StartButton", "wait 0.1");
        Assert.Equal("继续游戏", Text("W_Continue/ContinueButton/Text"));
        // Only the game-continue placement closes W_Continue; the reward placement leaves it open,
        // and a second later the race is in the Gaming state.
        Report("YOUR_REWARD_PLACEMENT_ID");
        Assert.NotNull(Panel<W_Continue>());
        Report("YOUR_GAME_CONTINUE_PLACEMENT_ID");
        Assert.Null(Panel<W_Continue>());
        Do("wait 1");
        Assert.Equal(UserInfo.GameState.Gaming, DataInst<UserInfo>.Inst.curGameState);
        Report("YOUR_START_CONTINUE_PLACEMENT_ID");
        Assert.Equal(2, AdCount);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void PangleLoadsTheSixVideosOnStartAndTheDoubleRewardReachesTheCoins()
    {
        // Only INTERNET is requested here; the two permissions asserted after Load are granted
        // during the launch.
        Permission.RequestUserPermission("android.permission.INTERNET");
        Load(AdsTest.ADTYPE.CHUANSHANJIA);
        Assert.True(Permission.HasUserAuthorizedPermission("android.permission.READ_PHONE_STATE") && Permission.HasUserAuthorizedPermission("android.permission.GET_TASKS"));
        Assert.All(Holders, h => Assert.NotNull(h.csjAD));
        Assert.True(Ads.isShowStartContinueAD() && Ads.isShowGameContinueAD() && Ads.IsDoubleAD());
        Win();
        // Dropping the double video turns IsDoubleAD false. The first tap then adds no coins but
        // leaves a new video loaded, and the second tap shows it to double 100 into 200.
        ChuanShanjiaData.doubleADChuanshanjia.csjAD = null;
        Assert.False(Ads.IsDoubleAD());
        Do("tap W_GameSuccess/DoubleButton");
        Assert.Equal("100", Coins);
        var video = ChuanShanjiaData.doubleADChuanshanjia.csjAD;
        Assert.NotNull(video);
        Do("tap W_GameSuccess/DoubleButton");
        Assert.Equal("200", Coins);
        Assert.Equal("200", Text("W_GameSuccess/MoviePrice/PriceText"));
        // The shown video is replaced by a newly loaded one.
        Assert.NotSame(video, ChuanShanjiaData.doubleADChuanshanjia.csjAD);

        Ads.ShowBanner();
        Assert.Equal(ChuanShanjiaData.NativeBannerID, PangleAd.ShownBanner);
        Ads.HideBanner();
        Assert.Null(PangleAd.ShownBanner);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void PangleLotteryRefreshAndLifeVideosEachReachTheirReward()
    {
        Load(AdsTest.ADTYPE.CHUANSHANJIA);
        Do("tap W_CarShop/lotteryWindowButton");
        // Each holder's video is shown directly, with no callback report: lottery hides the
        // Lottery button, refresh restores it, and all-life refills the lives.
        ChuanShanjiaData.lotteryADChuanshanjia.csjAD.ShowRewardVideoAd();
        Assert.False(Active("W_CarShop/lottery/Lottery"));
        ChuanShanjiaData.refreshADChuanshanjia.csjAD.ShowRewardVideoAd();
        Assert.True(Active("W_CarShop/lottery/Lottery"));
        DataInst<UserInfo>.Inst.SenpLife();
        ChuanShanjiaData.allLifeADChuanshanjia.csjAD.ShowRewardVideoAd();
        Assert.Equal(3, Hearts);
        Assert.Equal(3, AdCount);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheDefaultAnySdkYomobShowsNoAdAndOffersNoDouble()
    {
        // An unknown ad name makes Program.Main return nonzero; the Launch after it passes no ad
        // type, so the code's default network is used.
        Assert.NotEqual(0, Program.Main(new[] { "NOSUCH" }));
        SavedGame();
        Launch();
        Assert.True(Ads.isShowStartContinueAD() && Ads.isShowGameContinueAD() && Ads.isShowRewardAD());
        // Even with no video shown, tapping Lottery hides it and counts one watched ad.
        Do("tap W_CarShop/lotteryWindowButton", "tap W_CarShop/lottery/Lottery");
        Assert.False(Active("W_CarShop/lottery/Lottery"));
        Assert.Equal(1, AdCount);
        Win();
        Assert.False(Active("W_GameSuccess/DoubleButton"));
        Assert.Equal(0, Host.ExceptionCount);
    }
}
