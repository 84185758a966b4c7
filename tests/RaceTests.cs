/*
 * Race tests load a mission from a saved game and drive it with the in-game buttons, tilt commands
 * and timed waits. They then read the player car's speed and position, the dashboard texts, which
 * cameras are active, the engine and skid audio sources, and the traffic cars under the "AI"
 * object. Values that depend on how many frames fall in a wait are checked with ranges. Exact
 * values are checked where the car has stopped, has reached top speed or has been reset.
 */
using System;
using System.Linq;
using NORNETIA;
using QFramework.Example;
using UnityEngine;
using Xunit;

/// <summary>A race: start and loading, the pedals and the car, dashboard, cameras, engine sound, traffic.</summary>
public class RaceTests : GameTest
{
    /// <summary>
    /// The player car is read as the CurvyMyCarTranslate singleton. It is null before a mission has
    /// spawned it, as the Continue test asserts.
    /// </summary>
    static CurvyMyCarTranslate Car => GameInst<CurvyMyCarTranslate>.Inst;
    static UserInfo.GameState State => DataInst<UserInfo>.Inst.curGameState;
    /// <summary>
    /// Traffic is looked up again on every read. GetComponentsInChildren without includeInactive
    /// skips deactivated objects, so a car switched off at the end of its line drops out of the
    /// count.
    /// </summary>
    static CurvyAI[] Traffic => GameObject.Find("AI").GetComponentsInChildren<CurvyAI>();
    /// <summary>
    /// Dashboard texts are children of "hip" in the first-person screen object. For example,
    /// "Speed" reads the speedometer text.
    /// </summary>
    static string Dash(string path) => Car.firstScreen.transform.Find("hip/" + path).GetComponent<UnityEngine.UI.Text>().text;
    /// <summary>
    /// First throws when no source has that clip, so NotNull on the result mainly proves the source
    /// exists.
    /// </summary>
    static AudioSource Engine(string clip) => Car.GetComponents<AudioSource>().First(s => s.clip != null && s.clip.name == clip);

    /// <summary>A saved game at that mission with the tutorial done, then Start (and Continue).</summary>
    void Race(int mission)
    {
        // Any mission other than 1 opens the Continue dialog after Start, so its button must be
        // tapped. The short final wait lets the loading finish before the test drives.
        SavedGame(mission);
        Launch();
        Do("tap W_CarShop/StartButton");
        if (mission != 1) Do("tap W_Continue/ContinueButton");
        Do("wait 0.1");
    }

    [Fact]
    public void StartLoadsMissionOneAndHoldingTheAcceleratorReachesTheGoal()
    {
        SavedGame();
        Launch();
        var main = GameInst<MainUIManager>.Inst;
        // Tap reports whether the button accepted the tap. The loading screen, the GameStart state
        // and the closed shop are all expected in that same frame.
        Assert.True(Host.Tap(Panel<W_CarShop>().StartButton));
        Assert.True(main.loadingObj.activeSelf);
        Assert.Equal(UserInfo.GameState.GameStart, State);
        Assert.Null(Panel<W_CarShop>());
        Do("wait 0.2");
        Assert.False(main.loadingObj.activeSelf);
        Assert.Equal(UserInfo.GameState.Gaming, State);
        Assert.Equal("1(Clone)", MainUIManager.missionObj.name);
        Assert.Equal("MyCar", Car.name);
        Assert.NotNull(Car.GetComponent<CarEngineSound>());
        // Both views are built from the starter xiaohuang car: a dashboard model for first person
        // and the plain model for third person.
        Assert.Equal(new[] { "car_xiaohuang_game(Clone)", "car_xiaohuang(Clone)" }, new[] { Car.firstScreen.name, Car.thirdScreen.name });
        Assert.Same(Car.thirdCameraManager02.GetComponent<ThirdCamera>(), Panel<W_GameIn>().thirdCamera02);
        Assert.Equal(Vector3.zero, Car.transform.position);
        // The crossing is filled along its whole length: cars at 0, 36 and 72 of its 80 units.
        Assert.Equal(3, Traffic.Length);
        Assert.Same(main.SpringMat, RenderSettings.skybox);
        Assert.Equal(new Color(0.5f, 0.6f, 0.7f), RenderSettings.fogColor);
        Assert.Equal("第1关", Text("W_GameIn/MissionCountText"));
        Assert.Matches(@"^TIME:00:00\.\d$", Text("W_GameIn/TimeText"));

        Do("press W_GameIn/AccleButton", "wait 2");
        // After 2 s with the pedal held, the clock shows 2 or 3 s, the car is 10 to 15 units
        // along, and the speedometer reads about 80.
        Assert.Matches(@"^TIME:00:0[23]\.\d$", Text("W_GameIn/TimeText"));
        Assert.InRange(Car.transform.position.z, 10, 15);
        Assert.InRange(int.Parse(Dash("Speed")), 78, 82);
        Do("wait 10");
        // About 12 s of driving takes the car past the goal near z 188. The success state then
        // advances both the current mission and the saved MISSION to 2.
        Assert.Equal(UserInfo.GameState.GameSuccess, State);
        Assert.InRange(Car.transform.position.z, 186, 190);
        Assert.Equal(2, main.curMission);
        Assert.Equal(2, PlayerPrefs.GetInt(UserInfo.MISSION));
        Assert.NotNull(Panel<W_GameSuccess>());
        Assert.False(Panel<W_GameIn>().gameObject.activeSelf);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ASavedMissionOpensContinueWhoseButtonStartsItsScene()
    {
        // Past the last scene a mission plays the saved random scene.
        PlayerPrefs.SetInt("RANDOMMISSION", 4);
        // With a saved mission above 1, Start must stop at W_Continue before loading. State stays
        // GameInit and no car exists yet.
        SavedGame(7);
        Launch();
        Do("tap W_CarShop/StartButton");
        Assert.NotNull(Panel<W_Continue>());
        Assert.Null(Panel<W_GameIn>());
        Assert.Equal(UserInfo.GameState.GameInit, State);
        Assert.Null(Car);
        Do("wait 1", "tap W_Continue/ContinueButton", "wait 1");
        Assert.Null(Panel<W_Continue>());
        Assert.Equal(UserInfo.GameState.Gaming, State);
        // The random scene 4 brings the winter sky, while the mission counter still shows the
        // saved mission 7.
        Assert.Equal("4(Clone)", MainUIManager.missionObj.name);
        Assert.Same(GameInst<MainUIManager>.Inst.WinterMat, RenderSettings.skybox);
        Assert.Equal("第7关", Text("W_GameIn/MissionCountText"));
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ThePedalsDriveTheCarAtItsTableSpeedsAndTheDashboardAndEngineFollow()
    {
        Race(1);
        Do("press W_GameIn/AccleButton", "wait 1");
        // Pedal input is 1 while accelerating, 0 when nothing is pressed, and -1 while braking.
        Assert.Equal(1, Car.m_input);
        Assert.InRange(Car.curSpeed, 0.2f, 0.21f);
        Assert.InRange(int.Parse(Dash("Speed")), 39, 43);
        Assert.InRange(Car.firstScreen.transform.Find("hip/Needle").eulerAngles.z, 58, 64);
        Assert.InRange(GameInst<carHip>.Inst.x, -3.9f, -0.1f);
        Assert.Equal(CarEngineSound.EngineState.jiasu, CarEngineSound.GetInst().curEngineState);
        Assert.True(Engine("sound_001").isPlaying);
        Assert.InRange(Engine("sound_001").pitch, 0.2f, 1);
        Assert.NotNull(Engine("sound_002"));
        Assert.NotNull(Engine("DecelerationLow"));

        Do("wait 3");
        // Top speed 0.6 is reached by 4 s of holding the pedal.
        Assert.Equal(0.6f, Car.curSpeed, 3);
        float z = Car.transform.position.z;
        Do("wait 1");
        // At top speed one second adds 18 units of z, which is 30 units per second for each unit
        // of curSpeed. The road stays level, so y remains 0.
        Assert.Equal(z + 18, Car.transform.position.z, 0);
        Assert.Equal(0, Car.transform.position.y);
        Do("release W_GameIn/AccleButton", "wait 2");
        Assert.Equal(0, Car.m_input);
        // Released, the car only coasts down, to 0.5 after 2 s, and the engine state returns to
        // None.
        Assert.Equal(0.5f, Car.curSpeed, 2);
        Assert.Equal(CarEngineSound.EngineState.None, CarEngineSound.GetInst().curEngineState);

        // Braking switches the engine to the deceleration state and the skid sound to full volume.
        // The dashboard sway x turns positive, the opposite side from its negative range under
        // acceleration.
        Do("press W_GameIn/brakeButton", "wait 0.2");
        Assert.Equal(-1, Car.m_input);
        Assert.Equal(CarEngineSound.EngineState.jiansu, CarEngineSound.GetInst().curEngineState);
        Assert.Equal(1, Engine("Skid").volume);
        Assert.True(GameInst<carHip>.Inst.x > 0);
        Do("wait 1");
        z = Car.transform.position.z;
        Do("wait 1", "release W_GameIn/brakeButton");
        // Within about 1.2 s of braking the car stands still: speed 0, dashboard "0", and the same
        // z after the last second. Letting go of the brake mutes the skid.
        Assert.Equal(0, Car.curSpeed);
        Assert.Equal("0", Dash("Speed"));
        Assert.Equal(z, Car.transform.position.z);
        Assert.Equal(0, Engine("Skid").volume);
        Assert.InRange(z, 95, 106);

        // The first-person camera turns with the phone's tilt, up to 50 degrees.
        Do("tilt 1", "wait 3");
        // A tilt of 1 gives the full 50 degrees, and the race keeps running.
        Assert.Equal(50, Car.cameraManager.localEulerAngles.y, 0);
        Assert.Equal(UserInfo.GameState.Gaming, State);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheCameraButtonStepsTheSavedViewAndTheChaseCameraFollowsAndTilts()
    {
        // Saved camera mode 2 starts the race on the second chase camera.
        PlayerPrefs.SetInt(UserInfo.CAMERAMODE, 2);
        Race(1);
        var views = new[] { Car.firstScreen, Panel<W_GameIn>().thirdCamera.gameObject, Panel<W_GameIn>().thirdCamera02.gameObject };
        // Builds one flag each for the first-person screen, thirdCamera and thirdCamera02, plus
        // "+" when the third-person car model is shown. For example, "001+" means only
        // thirdCamera02 is shown, with the model.
        Func<string> shown = () => string.Join("", views.Select(v => v.activeSelf ? "1" : "0")) + (Car.thirdScreen.activeSelf ? "+" : "");
        Assert.Equal("001+", shown());
        // Each tap steps the mode, wrapping from 2 to 0 and then to 1, and saves the new mode in
        // CAMERAMODE.
        Do("tap W_GameIn/CameraButton");
        Assert.Equal("100", shown());
        Assert.Equal(0, PlayerPrefs.GetInt(UserInfo.CAMERAMODE));
        Do("tap W_GameIn/CameraButton");
        Assert.Equal("010+", shown());
        Assert.Equal(1, PlayerPrefs.GetInt(UserInfo.CAMERAMODE));

        var cam = Panel<W_GameIn>().thirdCamera.transform;
        Vector3 offset = cam.position - Car.transform.position;
        Do("press W_GameIn/AccleButton", "tilt 0.5", "wait 3");
        Assert.True(Car.transform.position.z > 20);
        // The chase camera keeps its exact offset from the car while the car drives.
        Assert.Equal(offset, cam.position - Car.transform.position);
        // A tilt of 0.5 turns the chase target by 25 degrees, half the 50 degree limit.
        Assert.Equal(25, Panel<W_GameIn>().thirdCamera.target.localEulerAngles.y, 0);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheWheelTurnsWhereTheRoadBends()
    {
        // In mission 4 the winter ground is the one in use, set half a unit below the road.
        Race(4);
        Assert.Equal(new Vector3(0, -0.5f, 0), GameInst<MainUIManager>.Inst.gameGround_Winter.transform.position);
        var wheel = Car.firstScreen.transform.Find("hip/Wheel");
        float turned = 0;
        Do("press W_GameIn/AccleButton");
        // Each frame keeps the smallest wheel angle seen, read as a signed value through
        // EulerangleToFloat, until the race leaves the Gaming state.
        FramesUntil(() =>
        {
            turned = Math.Min(turned, UserInfo.EulerangleToFloat(wheel.localEulerAngles.z));
            return State != UserInfo.GameState.Gaming;
        });
        // Mission 4 bends 5 units to the right over its last 50.
        Assert.Equal(-Math.Atan2(5, 50) * 180 / Math.PI, turned, 0);
        Assert.Equal(UserInfo.GameState.GameSuccess, State);
        Assert.InRange(Car.transform.position.x, 3, 5);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TrafficCrossesOnItsTimerAndHittingACarEndsTheRace()
    {
        Race(1);
        var first = Traffic;
        // The three crossing cars start at z 110, 36 units apart from x -39, which makes the line
        // run from -39 to 41.
        Assert.All(first, ai => Assert.Equal(110, ai.transform.position.z));
        Assert.Equal(new[] { -39f, -3f, 33f }, first.Select(ai => (float)Math.Round(ai.transform.position.x)));
        Do("wait 1");
        Assert.False(first[2].gameObject.activeSelf);
        // One second moves each car 10 units: the first two reach -29 and 7. The third would pass
        // 41 at 43, so it has been switched off.
        Assert.Equal(new[] { -29f, 7f }, first.Take(2).Select(ai => (float)Math.Round(ai.transform.position.x)));
        Do("wait 2");
        // Every 3 s a car sets out from the line's start.
        Assert.Equal(3, Traffic.Length);
        // The newest car starts at the line's beginning, x -39.
        Assert.Equal(-39, Traffic.Min(ai => ai.transform.position.x), 0);
        Do("wait 2.4");

        // Leaving now, the car meets a crossing car at z 110.
        Do("press W_GameIn/AccleButton", "wait 9");
        // The crossing car at z 110 is met a little before or at that point, so the car stops
        // between z 104 and 110.
        Assert.Equal(UserInfo.GameState.GameEnd, State);
        Assert.InRange(Car.transform.position.z, 104, 110);
        // Exactly one traffic car is marked as the one hit. Both it and the player car's script
        // are disabled, the broken glass shows in the forced first-person view, and the engine
        // sound stops.
        var hit = Traffic.Single(ai => ai.isCollider);
        Assert.False(hit.enabled);
        Assert.False(Car.enabled);
        Assert.True(Car.brokenGlass.enabled);
        Assert.True(Car.firstScreen.activeSelf);
        Assert.False(Engine("sound_001").isPlaying);
        Assert.NotNull(Panel<W_GameOver>());
        Assert.False(Panel<W_GameIn>().gameObject.activeSelf);
        var others = Traffic.Where(ai => ai != hit).ToArray();
        var at = others.Select(ai => ai.transform.position).ToArray();
        // The other cars stay frozen with kinematic bodies. The hit car remains active, so the
        // count is one more than the others.
        Do("wait 4");
        Assert.Equal(at, others.Select(ai => ai.transform.position));
        Assert.All(others, ai => Assert.True(ai.GetComponent<Rigidbody>().isKinematic));
        Assert.Equal(others.Length + 1, Traffic.Length);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ATrainCrossingLightsItsWarningWhileTheTrainRuns()
    {
        // Mission 2 is the summer one, with the sea ground.
        Race(2);
        var main = GameInst<MainUIManager>.Inst;
        Assert.Same(main.SummerMat, RenderSettings.skybox);
        // Only the mission's own ground is shown.
        Assert.Equal(new[] { false, true, false, false }, new[] { main.gameGround_Grass, main.gameGround_Sea, main.gameGround_Autumn, main.gameGround_Winter }.Select(g => g.activeSelf));
        var tip = MainUIManager.missionObj.transform.Find("TrainBorn/TrainTip");
        // Trains are not laid out in advance.
        Assert.DoesNotContain(Traffic, ai => ai.aiBorn.isTrain);
        // After 2.5 s the train is spawned at x -30 to -20. The warning light is triggered on and
        // the tip sound plays its clip at half volume.
        Do("wait 2.5");
        var train = Traffic.Single(ai => ai.aiBorn.isTrain);
        Assert.Equal("RedLightOn", tip.GetComponent<Animator>().LastTrigger);
        var sound = tip.GetComponent<AudioSource>();
        Assert.Same(GameInst<SoundManager>.Inst.trainTip, sound.clip);
        Assert.Equal(0.5f, sound.volume, 2);
        Assert.InRange(train.transform.position.x, -30, -20);
        // By 10 s the train is gone and silent, and the light and its sound are off. Three seconds
        // later the same train object comes back with its sound, and the light is on again.
        Do("wait 7.5");
        Assert.False(train.gameObject.activeSelf);
        Assert.False(train.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("RedLightOff", tip.GetComponent<Animator>().LastTrigger);
        Assert.Equal(0, sound.volume, 2);
        Do("wait 3");
        Assert.Equal("RedLightOn", tip.GetComponent<Animator>().LastTrigger);
        Assert.True(train.gameObject.activeSelf);
        Assert.True(train.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void AtFullSpeedTheCarJumpsTheGapFromTheCrest()
    {
        // In mission 3, past z 106 the car is airborne above y 1. By z 120 it has landed back at y
        // 0 and is still racing.
        Race(3);
        Do("press W_GameIn/AccleButton");
        FramesUntil(() => Car.transform.position.z > 106);
        Assert.True(Car.isFly);
        Assert.False(Car.isGround);
        Assert.True(Car.transform.position.y > 1);
        FramesUntil(() => Car.transform.position.z > 120);
        Assert.True(Car.isGround);
        Assert.False(Car.isFly);
        Assert.Equal(0, Car.transform.position.y);
        Assert.Equal(UserInfo.GameState.Gaming, State);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
