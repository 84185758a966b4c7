/*
 * Covers what follows a race: retry, the next mission, the garage round trip and the continue
 * screen. Start loads a saved mission, optionally with an ad network, and taps StartButton. Drive
 * then holds the accelerator until the state leaves Gaming, within FramesUntil's cap of 900
 * frames. Assertions read hearts, panel visibility, the loaded mission's clone name and the car's
 * position and parts. Each test ends with no exception logged.
 */
using NORNETIA;
using QFramework.Example;
using UnityEngine;
using Xunit;

public class AfterRaceTests : GameTest
{
    static UserInfo User => DataInst<UserInfo>.Inst;
    static CurvyMyCarTranslate Car => GameInst<CurvyMyCarTranslate>.Inst;
    static string Coins => PlayerPrefs.GetString(UserInfo.MYCOIN);
    static int Hearts => Program.Find("W_FPS/Hearts").GetComponentsInChildren<UnityEngine.UI.Image>().Length;
    /// <summary>
    /// A panel counts as shown only if it exists and is active in the hierarchy, so one still
    /// loaded behind another reads false.
    /// </summary>
    static bool Shown<T>() where T : QFramework.UIPanel => Panel<T>() != null && Panel<T>().gameObject.activeInHierarchy;

    /// <summary>A saved game past the tutorial at that mission; the ad network is set before AdsTest.Start reads it.</summary>
    void Start(int mission = 1, AdsTest.ADTYPE? ads = null)
    {
        SavedGame(mission);
        Launch(ads);
        // From mission 2 on, this tap opens W_Continue rather than the race, as the mission 3 and
        // 5 tests show.
        Do("tap W_CarShop/StartButton");
    }

    /// <summary>Waits for the mission to load, then holds the accelerator until the race ends.</summary>
    void Drive(string delay = "0")
    {
        // The extra delay shifts when the car starts and so where it meets traffic; the press
        // stays held afterwards.
        Do("wait 2", "wait " + delay, "press W_GameIn/AccleButton");
        // The loop ends on GameEnd or GameSuccess alike; a race still running after 900 frames
        // just falls through to the assertions.
        FramesUntil(() => User.curGameState != UserInfo.GameState.Gaming);
    }

    [Fact]
    public void AfterACrashRetrySpendsALifeAndRestartsTheSameMission()
    {
        Start();
        Drive("0.5"); // meets the car crossing at z 110
        // The crash itself costs no heart; only the retry below does.
        Assert.Equal(3, Hearts);

        Do("tap W_GameOver/retryButton");
        Assert.Equal(2, Hearts);
        Assert.Null(Panel<W_GameOver>());
        Assert.True(Shown<W_GameIn>());
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Assert.Equal("第1关", Text("W_GameIn/MissionCountText"));
        // Retry reloads mission 1 and resets the car to z 0, enabled, with its broken glass off.
        Assert.Equal("1(Clone)", MainUIManager.missionObj.name);
        Assert.Equal(0, Car.transform.position.z, 1);
        Assert.True(Car.enabled);
        Assert.False(Car.brokenGlass.enabled);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void WithNoLifeLeftRetryOpensTheHeartTipWhoseAdRestoresTheLives()
    {
        Start();
        // Each pass forces the end without driving, and each retry spends one heart: 3, 2, 1, then
        // 0.
        for (int life = 3; life > 0; life--)
        {
            Do("wait 1");
            User.SetGameState(UserInfo.GameState.GameEnd);
            Do("tap W_GameOver/retryButton");
            Assert.Equal(life - 1, Hearts);
        }
        Do("wait 1");
        User.SetGameState(UserInfo.GameState.GameEnd);
        Do("tap W_GameOver/retryButton");
        // With no heart left, retry opens W_HeartTip over W_GameOver and leaves the state at
        // GameEnd; closing the tip and retrying opens it again.
        Assert.True(Shown<W_HeartTip>() && Shown<W_GameOver>());
        Assert.Equal(UserInfo.GameState.GameEnd, User.curGameState);
        Do("tap W_HeartTip/CloseButton", "tap W_GameOver/retryButton");
        Assert.Equal(0, Hearts);
        Assert.True(Shown<W_HeartTip>());

        // Watching the ad closes the tip, restores 3 hearts and counts one ad; the next retry
        // spends one again, leaving 2.
        Do("tap W_HeartTip/WatchButton");
        Assert.Null(Panel<W_HeartTip>());
        Assert.Equal(3, Hearts);
        Assert.Equal(1, PlayerPrefs.GetInt(UserInfo.WATCHADCOUNT));
        Do("tap W_GameOver/retryButton");
        Assert.Equal(2, Hearts);
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void NextStartsTheNextMissionOnItsOwnRoad()
    {
        Start();
        Drive();
        Do("tap W_GameSuccess/NextButton", "wait 1");
        Assert.Null(Panel<W_GameSuccess>());
        Assert.True(Shown<W_GameIn>());
        Assert.Equal("第2关", Text("W_GameIn/MissionCountText"));
        Assert.Equal("2(Clone)", MainUIManager.missionObj.name);
        // The car follows the new mission's Car_line spline, and the 100 coins from mission 1
        // remain.
        Assert.Same(MainUIManager.missionObj.transform.Find("Car_line").GetComponent<FluffyUnderware.Curvy.CurvySpline>(), Car.spline);
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Assert.Equal("100", Coins);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void PastTheFifthMissionNextPlaysASceneFromThreeToFive()
    {
        Start(5);
        Do("tap W_Continue/ContinueButton", "wait 1");
        Assert.Equal("5(Clone)", MainUIManager.missionObj.name);
        Car.dis = 130; // past both crossings of mission 5
        Drive();
        Assert.Equal(UserInfo.GameState.GameSuccess, User.curGameState);
        // The scene is drawn from 3 to 5 on success and saved under RANDOMMISSION; mission 6 then
        // loads that scene's clone while the counter reads 6.
        int scene = PlayerPrefs.GetInt("RANDOMMISSION");
        Assert.InRange(scene, 3, 5);
        Do("tap W_GameSuccess/NextButton", "wait 1");
        Assert.Equal("第6关", Text("W_GameIn/MissionCountText"));
        Assert.Equal(6, PlayerPrefs.GetInt(UserInfo.MISSION));
        Assert.Equal(scene + "(Clone)", MainUIManager.missionObj.name);
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void AFallIntoTheGapEndsTheRaceAndRetryPutsTheCarBackOnTheRoad()
    {
        Start(3);
        Do("tap W_Continue/ContinueButton", "wait 2", "press W_GameIn/AccleButton");
        // Drives until z 80 so the braking below starts at a known point.
        FramesUntil(() => Car.transform.position.z >= 80);
        // Too slow to jump from the ramp at z 100 over the gap to z 116.
        Do("release W_GameIn/AccleButton", "press W_GameIn/brakeButton", "wait 0.3", "release W_GameIn/brakeButton", "wait 3");
        Assert.Equal(UserInfo.GameState.GameEnd, User.curGameState);
        // The car comes to rest between y -4 and -3, down in the gap.
        Assert.InRange(Car.transform.position.y, -4, -3);
        Assert.True(Shown<W_GameOver>() && Car.brokenGlass.enabled);
        Assert.False(Shown<W_GameIn>());

        Do("tap W_GameOver/retryButton");
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        // Retry puts the car at the origin and makes it kinematic, and a second later it still
        // sits at y 0.
        Assert.Equal(Vector3.zero, Car.transform.position);
        Assert.True(Car.GetComponent<Rigidbody>().isKinematic);
        Do("wait 1");
        Assert.Equal(0, Car.transform.position.y, 2);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheGarageReturnsToTheScreenTheRaceEndedOnWithTheCarChosenThere()
    {
        Start();
        Drive();
        // The garage opened from the success screen returns to it on Start, with the coins
        // unchanged.
        Do("tap W_GameSuccess/CarButton");
        Assert.True(Shown<W_CarShop>());
        Assert.False(Shown<W_GameSuccess>());
        Do("tap W_CarShop/StartButton");
        Assert.Null(Panel<W_CarShop>());
        Assert.True(Shown<W_GameSuccess>());
        Assert.Equal("100", Coins);

        Do("tap W_GameSuccess/NextButton", "wait 1");
        User.SetGameState(UserInfo.GameState.GameEnd);
        // Car 1 is granted so it can be picked in the garage opened from the game-over screen.
        PlayerPrefs.SetInt(UserInfo.CARCOUNT + 1, 1);
        Do("tap W_GameOver/CarButton");
        Assert.False(Shown<W_GameOver>());
        Assert.True(Host.Tap(Panel<W_CarShop>().carItemParent.GetChild(1).GetComponent<UnityEngine.UI.Button>()));
        Do("tap W_CarShop/StartButton");
        Assert.Null(Panel<W_CarShop>());
        Assert.True(Shown<W_GameOver>());
        // The chosen car stays through the retry, which replays mission 2.
        Assert.Equal(1, Car.carID);
        Do("tap W_GameOver/retryButton", "wait 1");
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Assert.Equal("2(Clone)", MainUIManager.missionObj.name);
        Assert.Equal(1, Car.carID);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ContinueCanBeTappedOnlyWhileItsAdIsReadyAndContinuesTheSavedMission()
    {
        Start(3, AdsTest.ADTYPE.CHUANSHANJIA);
        Assert.True(Shown<W_Continue>());
        Assert.Equal("继续游戏", Text("W_Continue/ContinueButton/Text"));
        csj.ChuanShanjiaData.startContinueAdChuanshanjia.csjAD = null; // its video was shown: none loaded
        Do("wait 0.1");
        // Without a loaded video the button shows its loading text and refuses taps; loading a
        // reward ad into the holder restores it within 0.1 seconds.
        Assert.Equal("加载中,\n请稍等", Text("W_Continue/ContinueButton/Text"));
        Assert.Equal("W_Continue/ContinueButton: cannot be tapped\n", Program.Command("tap W_Continue/ContinueButton"));
        csj.ChuanShanjiaData.LoadRewardAd(csj.ChuanShanjiaData.startContinueAdChuanshanjia, "id");
        Do("wait 0.1");
        Assert.Equal("继续游戏", Text("W_Continue/ContinueButton/Text"));

        Do("tap W_Continue/ContinueButton", "wait 1");
        Assert.Null(Panel<W_Continue>());
        Assert.Equal("3(Clone)", MainUIManager.missionObj.name);
        Assert.Equal("第3关", Text("W_GameIn/MissionCountText"));
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        // Continuing counts one watched ad and resumes mission 3.
        Assert.Equal(1, PlayerPrefs.GetInt(UserInfo.WATCHADCOUNT));
        Assert.Equal(0, Host.ExceptionCount);
    }
}
