/*
 * Plays the tutorial panel end to end as a new player would, sending typed UI commands (type, tap,
 * press, release, tilt, wait) and checking the tutorial stage after each group of commands.
 * ToTheCrossing is shared by the first two tests and stops at the moment the player must cross
 * traffic. From there, the first test times its crossing to the traffic so the car gets through,
 * and the second times it so the car is hit. The third test writes saved progress and reloads the
 * scene to check each point where the tutorial resumes. Every test ends by requiring zero host
 * exceptions.
 */
using System;
using System.Linq;
using QFramework.Example;
using UnityEngine;
using Xunit;
using static QFramework.Example.W_Study;

/// <summary>The tutorial (W_Study) as a new player meets it, through typed commands.</summary>
public class TutorialTests : GameTest
{
    /// <summary>
    /// Looked up again on each access, so it becomes null once the tutorial panel has closed, as
    /// the asserts after the final taps expect.
    /// </summary>
    static W_Study Study => Panel<W_Study>();
    static NORNETIA.CurvyMyCarTranslate Car => NORNETIA.CurvyMyCarTranslate.Inst;
    static UserInfo User => DataInst<UserInfo>.Inst;

    /// <summary>
    /// Checks only the stage reached after all the commands have run, so stages passed through on
    /// the way are not asserted.
    /// </summary>
    void Step(StudyType expected, params string[] commands)
    {
        Do(commands);
        Assert.Equal(expected, Study.curStudyType);
    }

    /// <summary>Where the crossing traffic (x, moving +x along z 110) will be in t seconds.</summary>
    static float[] TrafficIn(float t) =>
        UserInfo.spawnAIPool.GetComponentsInChildren<CurvyAI>().Select(a => a.transform.position.x + a.Speed * t).ToArray();

    /// <summary>Waits frame by frame, as a player watching the crossing, until the moment suits.</summary>
    static void WaitUntil(Func<bool> moment)
    {
        // The assert after the wait makes a wait that gives up fail here, not at some later step.
        FramesUntil(moment);
        Assert.True(moment());
    }

    // Car 0 from a stop at z 84 is on the crossing (z 107..113) 2.8 to 3.1 s after the accelerator.
    static bool Gap() => Enumerable.Range(24, 13).All(t => TrafficIn(t / 10f).All(x => Math.Abs(x) > 3));
    /// <summary>
    /// 2.95 s is the middle of the crossing window, so pressing now should bring some traffic car
    /// within 0.5 of x 0 while our car is on the crossing.
    /// </summary>
    static bool CarOnTheCrossingThen() => TrafficIn(2.95f).Any(x => Math.Abs(x) < 0.5f);

    /// <summary>First launch: name, greeting, mission 1's lesson up to the moment to cross (LookRotEnd).</summary>
    void ToTheCrossing()
    {
        Launch();
        Do("type W_SetName/NamenInputField Tom", "wait 0.2", "tap W_SetName/OKButton", "wait 0.5");
        Assert.Equal(StudyType.Welcome, Study.curStudyType);
        Assert.Contains("<color=#00FFFF>Tom</color>同学,您好", Screen);
        Step(StudyType.Guide, "tap W_Study/mask");
        Step(StudyType.StartGame, "tap W_Study/mask");
        // Tapping the mask away from its hole must leave the stage unchanged.
        Step(StudyType.StartGame, "tap W_Study/mask");  // outside the hole over Start: nothing
        Assert.Equal(UserInfo.GameState.GameInit, User.curGameState);
        Step(StudyType.ChangeCamera, "tap W_CarShop/StartButton", "wait 2");  // the mask takes the tap
        Assert.Equal(1, MainUIManager.Inst.curMission);
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Step(StudyType.Accele, "tap W_Study/mask");
        // A tap at the button's position goes through the hole and advances the stage; the mask is
        // then hidden so the button can be held.
        Step(StudyType.AccleRun, "tap W_Study/mask at W_GameIn/AccleButton");
        Assert.False(Program.Find("W_Study/mask").activeInHierarchy);
        Do("press W_GameIn/AccleButton");
        WaitUntil(() => Study.curStudyType == StudyType.Brake);
        // The lesson stops the car at z 75 to 76 before asking for the brake.
        Assert.InRange(Car.transform.position.z, 75f, 76f);
        Assert.Equal(0, Car.curSpeed);
        Assert.Contains("请点击左方刹车按钮，减速", Screen);
        Step(StudyType.Brake, "release W_GameIn/AccleButton", "tap W_Study/mask");  // outside the hole
        Step(StudyType.BrakeEnd, "tap W_Study/mask at W_GameIn/brakeButton");
        Assert.False(Program.Find("W_Study/mask").activeInHierarchy);
        Assert.True(Car.curSpeed > 0);
        // After braking, two seconds of waiting leave the car stopped between z 80 and 100, short
        // of the crossing at z 107.
        Step(StudyType.LookRot, "wait 2");
        Assert.Equal(0, Car.curSpeed);
        Assert.InRange(Car.transform.position.z, 80f, 100f);
        Step(StudyType.LookRot, "tilt 0.4", "wait 0.1");
        // One tilt of 0.4 does not end the look lesson; tilting to -0.6 afterwards does, and the
        // tilt goes back to 0 so it does not carry into later steps.
        Step(StudyType.LookRotEnd, "tilt -0.6", "wait 0.1", "tilt 0");
        Assert.Equal(0, Car.curSpeed);
    }

    [Fact]
    public void TheTutorialRunsFromTheFirstLaunchToItsEnd()
    {
        ToTheCrossing();
        WaitUntil(Gap);
        // Four seconds of acceleration, then six seconds of coasting, carry the car from a stop
        // through the gap and finish mission 1.
        Step(StudyType.Success, "press W_GameIn/AccleButton", "wait 4", "release W_GameIn/AccleButton", "wait 6");
        // The coin count is read as a string.
        Assert.Equal("100", User.myCoin());
        Assert.Equal(1, User.isStudyCompelet);
        Assert.Contains("W_GameSuccess: 恭喜过关", Screen);
        Step(StudyType.Price, "tap W_Study/mask");
        Step(StudyType.Garage, "tap W_Study/mask");
        Step(StudyType.Garage, "tap W_Study/mask");  // outside the hole over CarButton
        Step(StudyType.InLottery, "tap W_Study/mask at W_GameSuccess/CarButton");
        Assert.False(Panel<W_GameSuccess>().gameObject.activeInHierarchy);
        Step(StudyType.Lottery, "tap W_Study/mask");
        Step(StudyType.ClickLottety, "tap W_Study/mask at W_CarShop/lotteryWindowButton");
        Step(StudyType.Lottering, "tap W_Study/mask at W_CarShop/lottery/Lottery");
        Assert.False(Program.Find("W_Study/mask").activeInHierarchy);
        Step(StudyType.Lottering, "wait 3", "tap W_CarShop/lottery/LotteryItems/LotteryItem1", "wait 2.5");
        Step(StudyType.GetCarItem, "tap W_ImageTip/CloseButton");
        // The car count for key 0 rises to 2 once the lottery item has been taken.
        Assert.Equal(2, PlayerPrefs.GetInt(UserInfo.CARCOUNT + 0));
        Assert.Equal(2, User.isStudyCompelet);
        Step(StudyType.MakeCarStart, "tap W_Study/mask");
        Step(StudyType.InGarage, "tap W_Study/mask at W_CarShop/garageWindowButton");
        Step(StudyType.SelectCar, "tap W_Study/mask at W_CarShop/garage/carItemParent/1");
        Step(StudyType.ClickMakingWindow, "tap W_Study/mask");
        Step(StudyType.ClickMaking, "tap W_Study/mask at W_CarShop/makeCarWindowButton");
        Step(StudyType.Making, "tap W_Study/mask at W_CarShop/makeCar/MakeButton");
        Assert.Equal(3, User.isStudyCompelet);
        Step(StudyType.GetMakeCar, "wait 3", "tap W_Making/CloseButton");
        // Making a car raises the count for key 1 to 1, lowers the count for key 0 from 2 to 1,
        // and lowers the coins from 100 to 50.
        Assert.Equal(1, PlayerPrefs.GetInt(UserInfo.CARCOUNT + 1));
        Assert.Equal(1, PlayerPrefs.GetInt(UserInfo.CARCOUNT + 0));
        Assert.Equal("50", User.myCoin());
        Step(StudyType.ClickPlay, "tap W_Study/mask");
        Step(StudyType.NextMission, "tap W_Study/mask at W_CarShop/StartButton");
        Step(StudyType.ByeBye, "tap W_Study/mask at W_GameSuccess/NextButton");
        Assert.Equal(2, MainUIManager.Inst.curMission);
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Assert.Contains("祝您游戏愉快!再见!", Screen);
        Do("tap W_Study/mask");
        Assert.Null(Study);
        Assert.Equal(3, User.isStudyCompelet);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ACrashInTheLessonEntersBrokeAndRetryStartsItAgain()
    {
        ToTheCrossing();
        // Waits for the moment when pressing the accelerator will put the car into crossing
        // traffic.
        WaitUntil(CarOnTheCrossingThen);
        Step(StudyType.Broke, "press W_GameIn/AccleButton", "wait 4");
        Assert.Equal(UserInfo.GameState.GameEnd, User.curGameState);
        Assert.Contains("很遗憾,您已撞毁", Screen);
        Assert.Contains("W_GameOver: 撞车了", Screen);
        Step(StudyType.Retry, "tap W_Study/mask");
        Step(StudyType.Retry, "tap W_Study/mask");  // outside the hole over retry
        Step(StudyType.Accele, "tap W_Study/mask at W_GameOver/retryButton");
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        // Retrying puts the car back at z 0 and removes the game-over panel.
        Assert.Equal(0f, Car.transform.position.z);
        Assert.DoesNotContain("W_GameOver", Screen);
        // The accelerator press goes in the same Step as the tap, so the stage is checked only
        // after both.
        Step(StudyType.AccleRun, "tap W_Study/mask at W_GameIn/AccleButton", "press W_GameIn/AccleButton");
        WaitUntil(() => Study.curStudyType == StudyType.Brake);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void SavedProgressResumesTheTutorialWhereItStopped()
    {
        // Progress 3 (the tutorial done): a launch never opens it.
        SavedGame();
        // These preferences, set after SavedGame, stand for a finished first launch: the INIT
        // flag, a count of 2 for car key 0, and 100 coins.
        PlayerPrefs.SetInt("INIT", 1);
        PlayerPrefs.SetInt(UserInfo.CARCOUNT + 0, 2);
        PlayerPrefs.SetString(UserInfo.MYCOIN, "100");
        Launch();
        Assert.Null(Study);

        // Progress 1 (mission 1 won): it opens at the garage, with no success panel to hide.
        User.isStudyCompelet = 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        // Half a second of running lets the reloaded scene open the tutorial before the stage is
        // checked.
        Host.Run(0.5f);
        Assert.Equal(StudyType.InLottery, Study.curStudyType);
        Assert.Contains("这里是<color=#00FFFF>车库界面</color>", Screen);
        Assert.Null(Panel<W_GameSuccess>());
        Step(StudyType.Lottery, "tap W_Study/mask");

        // Progress 2 (the card drawn): it opens at car making and, with no mission won in this
        // session, ClickPlay starts mission 2 itself.
        User.isStudyCompelet = 2;
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        Host.Run(0.5f);
        Assert.Equal(StudyType.MakeCarInit, Study.curStudyType);
        Assert.Contains("接下来我们开始制造车辆吧", Screen);
        Step(StudyType.InGarage, "tap W_Study/mask");
        Step(StudyType.SelectCar, "tap W_Study/mask at W_CarShop/garage/carItemParent/1");
        Step(StudyType.ClickMakingWindow, "tap W_Study/mask");
        Step(StudyType.ClickMaking, "tap W_Study/mask at W_CarShop/makeCarWindowButton");
        Step(StudyType.Making, "tap W_Study/mask at W_CarShop/makeCar/MakeButton");
        Step(StudyType.GetMakeCar, "wait 3", "tap W_Making/CloseButton");
        Step(StudyType.ClickPlay, "tap W_Study/mask");
        // In the first test this tap leads to NextMission; here it goes straight to ByeBye.
        Step(StudyType.ByeBye, "tap W_Study/mask at W_CarShop/StartButton");
        Assert.Equal(2, MainUIManager.Inst.curMission);
        Assert.Equal(UserInfo.GameState.Gaming, User.curGameState);
        Do("tap W_Study/mask");
        Assert.Null(Study);
        Assert.Equal(3, User.isStudyCompelet);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
