/*
 * Script tests build single components by hand and exercise them directly: number helpers, the
 * sound manager, mesh merging, the material scroll, the FPS label, season skies, the prototype car
 * with MatchUIManager, the data loaders, Bezier math, and the study greeting. Wake imitates scene
 * loading by adding the component to an inactive object, setting its fields, and only then
 * activating it. The hand-built tracks sit at x 500 with a ground box on layer 11 and a goal
 * trigger on layer 10. Log output is captured by swapping Console.Error.
 */
using System;
using System.IO;
using System.Linq;
using FluffyUnderware.Curvy;
using Photon.Pun.Demo.SlotRacer.Utils;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using static SoundManager;
using Xunit;

public class ScriptTests : GameTest
{
    // A scene object as Unity loads it: its fields are set before it wakes.
    static T Wake<T>(string name, Action<T> set = null, Vector3 at = default) where T : Component
    {
        // The object stays inactive until the fields are set, so Awake and OnEnable already see
        // the values the set callback wrote.
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = at;
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// The box is placed at x 500, the same x as the hand-built spline points, at depth z.
    /// </summary>
    static void Box(int layer, float z, Vector3 size, bool trigger) =>
        Wake<BoxCollider>("Box", b => { b.gameObject.layer = layer; b.size = size; b.isTrigger = trigger; }, new Vector3(500, 0, z));

    static string Logged(Action action)
    {
        // The previous error writer is restored in finally, so a throwing action does not leave
        // later output captured.
        var old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { action(); } finally { Console.SetError(old); }
        return log.ToString();
    }

    /// <summary>
    /// Starts mission 1 from a saved game and waits 2 s so the race is running.
    /// </summary>
    void LaunchSaved()
    {
        SavedGame();
        Launch();
        Do("tap W_CarShop/StartButton", "wait 2");
    }

    [Fact]
    public void SubtractionFloorsAtZeroStarMultipliesAndUnitsChangeAtDigitCounts()
    {
        // num1 num2 result; num2's sign overrides the type argument 2.
        foreach (var sum in new[] { "999 1 1000", "1000 -1 999", "12 -345 0", "345 -346 0", "500 *3 1500", "500 *0 0" }.Select(x => x.Split(' ')))
            Assert.Equal(sum[2], NumberTool.AddOrReduceStrings(sum[0], sum[1], 2));
        // Units change at 4, 5, 9 and 13 digits. For example, 12345 becomes 1.234 of the 10^4
        // unit, and 1234567890123 becomes 1.234 of the 10^12 unit.
        Assert.Equal(new[] { "999", "1.234千", "1.234万", "1.234亿", "1.234兆" },
            new[] { "999", "1234", "12345", "123456789", "1234567890123" }.Select(n => n.NumFormat()));
    }

    [Fact]
    public void SoundManagerPlaysEveryClipAtTheSavedVolumes()
    {
        // The music source plays at half the saved MUSIC value, so 0.8 gives 0.4. This matches the
        // sound sources, which use SOUND's 0.4.
        PlayerPrefs.SetFloat(UserInfo.SOUND, 0.4f);
        PlayerPrefs.SetFloat(UserInfo.MUSIC, 0.8f);
        // The scene's clips, e.g. danqiStartClip from Sound/Scene/danqiStart.
        var sound = Wake<SoundManager>("SoundManager", s =>
        {
            // Each AudioClip field is filled from Sound/Scene under its own name with "Clip"
            // removed.
            foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
                f.SetValue(s, Resources.Load<AudioClip>("Sound/Scene/" + f.Name.Replace("Clip", "")));
        });
        Host.Frame();
        var sources = sound.GetComponents<AudioSource>();
        // The three sources are read in this order: effects, music, and the danqi loop.
        AudioSource fx = sources[0], music = sources[1], danqi = sources[2];
        Assert.True(fx.volume == 0.4f && music.volume == 0.4f && danqi.volume == 0.4f);

        // What each AudioClips value plays, in enum order: a scene clip, a Sound/ resource, or nothing.
        var expected = ("button UI_SquarePanel_slide_off sfx_hit_beam_concrete shengli 6528 sfx_passby_oncoming_car_01 "
            + "sfx_countdown_3 3 go sfx_countdown_go startSound sfx_hit_metal_sign danqiStart danqiEnd - victory defeat train trainTip "
            + "flyDown broke fapai fanpai haveCar xipai -").Split(' ');
        // Each enum value is played in declaration order, and the name of the last one-shot clip
        // is compared with the expected list.
        var values = Enum.GetValues<AudioClips>();
        for (int i = 0; i < values.Length; i++)
        {
            sound.PlaySound(values[i], 0.5f);
            Assert.Equal(expected[i], fx.LastOneShotClip?.name.Replace("(Clone)", "") ?? "-");
            // Only danqiStart also checks the danqi loop. It starts looping the danqi clip, and
            // pause and play toggle it.
            if (values[i] != AudioClips.danqiStart) continue;
            Assert.True(danqi.isPlaying && danqi.loop && danqi.clip == sound.danqiClip);
            sound.DanqiAudioPause();
            Assert.False(danqi.isPlaying);
            sound.DanqiAudioPlay();
            Assert.True(danqi.isPlaying);
        }
        Assert.False(danqi.isPlaying); // danqiEnd stopped the loop
        // A resource's clip is loaded once.
        sound.PlaySound(AudioClips.score);
        // The second play gives the very same clip object, so the resource was not loaded again.
        var score = fx.LastOneShotClip;
        sound.PlaySound(AudioClips.score);
        Assert.Same(score, fx.LastOneShotClip);

        // Only the train warning has music; the others never take an earlier clip.
        sound.PlayGroundMusic(GroundAudioClips.trainTip);
        // The train warning alone loads a music clip. Playing victory and then the win ground
        // music leaves the music clip null.
        Assert.True(music.isPlaying && music.clip == sound.trainTip);
        sound.PlaySound(AudioClips.victory);
        sound.PlayGroundMusic(GroundAudioClips.win);
        Assert.Null(music.clip);

        // The countdown loops daojishi on the effects source, and stopping it clears that source's
        // clip.
        sound.PlayTimeSound();
        Assert.True(fx.isPlaying && fx.loop && fx.clip == sound.daojishi);
        sound.StopTimeSound();
        Assert.Null(fx.clip);

        // An engine in the Simple style has no low, decel or accel channels.
        var engine = Wake<CarEngineSound>("Engine", e => e.engineSoundStyle = CarEngineSound.EngineAudioOptions.Simple);
        Host.Frame();
        // The three sources are what a Simple-style engine creates.
        Assert.Equal(3, engine.GetComponents<AudioSource>().Length);

        // Volume re-reads the saved levels. SOUND 0 mutes effects and danqi and stops the running
        // countdown, and MUSIC 0.5 gives 0.25 on the music source.
        PlayerPrefs.SetFloat(UserInfo.SOUND, 0f);
        PlayerPrefs.SetFloat(UserInfo.MUSIC, 0.5f);
        sound.PlayTimeSound();
        sound.Volume();
        Assert.True(fx.volume == 0 && danqi.volume == 0 && music.volume == 0.25f && !fx.isPlaying);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void RenderHelpersSetWhatTheCameraDraws()
    {
        Launch();
        // After one frame the three pieces with two materials are replaced by a single "Combine"
        // child. It has one child per material, in the order the materials first appear.
        var city = Wake<MyMerge>("City", m =>
        {
            foreach (var (x, mat) in new[] { (0, "Road"), (10, "Road"), (5, "Grass") })
            {
                var piece = Wake<MeshRenderer>("piece", r => r.sharedMaterial = new Material(null) { name = mat }, new Vector3(x, 0, 0));
                piece.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
                piece.transform.SetParent(m.transform);
            }
        });
        Host.Frame();
        var combine = city.transform.Find("Combine");
        Assert.Equal(1, city.transform.childCount);
        Assert.Equal(new[] { "Road", "Grass" }, Enumerable.Range(0, 2).Select(i => combine.GetChild(i).name));

        var making = Wake<Image>("Making", i => { i.material = new Material(null); i.gameObject.AddComponent<MakingAni>(); });
        // At 2.5 s the second sweep is 0.5 s in, so the offset is 1 - 0.5 = 0.5.
        Host.Run(2.5f); // from 1 down to -1 in 2 s, then from 1 again
        Assert.InRange(making.material.GetTextureOffset("_MakingMaskTex").x, 0.4f, 0.6f);

        // After 1.2 s of host frames the label reads exactly FPS:30.00.
        var fps = Wake<Text>("Fps", t => t.gameObject.AddComponent<Fps>().text = t);
        Host.Run(1.2f);
        Assert.Equal("FPS:30.00", fps.text);

        var main = GameInst<MainUIManager>.Inst;
        var skies = new[] { main.SpringMat, main.SummerMat, main.AutumnMat, main.WinterMat };
        var fogs = new[] { new Color(.5f, .6f, .7f), new Color(.5f, 1, 1), new Color(.6f, .3f, .2f), new Color(.65f, .69f, .7f) };
        for (int s = 0; s < 4; s++)
        {
            // Seasons are taken in enum order from 0 to 3, spring to winter. A mission woken with
            // a season sets the matching skybox and fog colour within one frame.
            Wake<Mission>("Mission", m => m.curSeason = (Mission.Seasons)s);
            Host.Frame();
            Assert.Same(skies[s], RenderSettings.skybox);
            Assert.Equal(fogs[s], RenderSettings.fogColor);
        }
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void PrototypeControllerDrivesItsCarToTheGoal()
    {
        LaunchSaved();
        // The prototype track is level to z 50 and then climbs to y 0.5 at z 100. It has a
        // 120-long ground box and a goal trigger at z 100.
        var line = new GameObject("ProtoLine").AddComponent<CurvySpline>();
        // Level, then a slight climb from z 50.
        foreach (var (d, y) in new[] { (0, 0f), (50, 0f), (100, 0.5f) })
            Wake<CurvySplineSegment>("cp", null, new Vector3(500, y, d)).transform.SetParent(line.transform);
        Box(11, 50, new Vector3(10, 1, 120), false);
        Box(10, 100, new Vector3(10, 4, 2), true);
        var car = Wake<CurvyMyCar>("ProtoCar", c => { c.spline = line; c.gameObject.AddComponent<BoxCollider>(); }, new Vector3(500, 0, 0));
        // The UI manager controls the prototype car. It starts with the restart button hidden and
        // the third-person view shown, and ClickCamera switches to first person.
        var ui = Wake<MatchUIManager>("UI", m => { m.restartButton = new GameObject("Restart"); m.boxContraller = car; });
        Host.Frame();
        var translate = GameInst<NORNETIA.CurvyMyCarTranslate>.Inst;
        Assert.True(!ui.restartButton.activeSelf && !translate.firstScreen.activeSelf && translate.thirdScreen.activeSelf);
        ui.ClickCamera();
        Assert.True(translate.firstScreen.activeSelf && !translate.thirdScreen.activeSelf);

        // The pedal calls speed the car up while it stays grounded. Releasing the accelerator lets
        // it slow without stopping, and braking brings it to 0 within a second. Releasing the
        // brake leaves it where it stopped.
        ui.EnterYoumen();
        Host.Run(1);
        float speed = car.curSpeed, z;
        Assert.True(speed > 0.9f && car.transform.position.z > 10 && car.isGround);
        ui.EnterYoumenUp();
        Host.Run(1);
        Assert.True(car.curSpeed < speed && car.curSpeed > 0);
        ui.EnterShache();
        Host.Run(1);
        Assert.Equal(0f, car.curSpeed);
        z = car.transform.position.z;
        ui.EnterShacheUp();
        Host.Frame();
        Assert.Equal(z, car.transform.position.z);

        ui.EnterYoumen();
        for (int i = 0; i < 90; i++, Host.Frame())
            Assert.True(car.GetComponent<Rigidbody>().isKinematic); // never unsnapped onto the climb
        // Reaching the goal loads mission 2. The car moves onto that mission's Car_line at its
        // start with speed and input reset, the state is GameEnd, and the success panel shows.
        var next = MainUIManager.missionObj;
        Assert.Equal("2(Clone)", next.name);
        Assert.Same(next.transform.Find("Car_line").GetComponent<CurvySpline>(), car.spline);
        Assert.True(car.transform.position == car.spline.Interpolate(0) && car.curSpeed == 0 && car.m_input == 0);
        Assert.Equal(UserInfo.GameState.GameEnd, DataInst<UserInfo>.Inst.curGameState);
        Assert.Contains("W_GameSuccess: 恭喜过关", Screen);
        // A goal touched after the end changes nothing.
        car.transform.position = new Vector3(500, 0, 100);
        // Once the race has ended, touching the goal again loads no further mission.
        Host.Frame();
        Assert.Same(next, MainUIManager.missionObj);

        // Restart destroys both the car and the hand-built spline and returns to the car shop
        // within 0.5 s.
        ui.Restart();
        Host.Run(0.5f);
        Assert.True(car == null && line == null);
        Assert.NotNull(Panel<W_CarShop>());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void WithoutTheUIManagerBothCarsDriveAndIgnoreTheGoal()
    {
        // Both cars start with input 1 on a 100-long straight line. The goal trigger at z 30 is
        // passed without leaving the Gaming state.
        var line = new GameObject("Line").AddComponent<CurvySpline>();
        foreach (var d in new[] { 0, 100 })
            Wake<CurvySplineSegment>("cp", null, new Vector3(500, 0, d)).transform.SetParent(line.transform);
        Box(11, 50, new Vector3(10, 1, 120), false);
        Box(10, 30, new Vector3(10, 4, 2), true);
        DataInst<UserInfo>.Inst.curGameState = UserInfo.GameState.Gaming;
        var car = Wake<NORNETIA.CurvyMyCarTranslate>("Car", c => { c.spline = line; c.m_input = 1; });
        var proto = Wake<CurvyMyCar>("ProtoCar", c => { c.spline = line; c.m_input = 1; c.gameObject.AddComponent<BoxCollider>(); });
        Host.Run(2);
        Assert.True(car.transform.position.z > 30 && proto.transform.position.z > 30);
        Assert.Equal(UserInfo.GameState.Gaming, DataInst<UserInfo>.Inst.curGameState);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void GameDataTablesAndLoadersReadTheResources()
    {
        // MISSION 3 is saved before launch, so CreateMission spawns the prefab of mission 3.
        PlayerPrefs.SetInt(UserInfo.MISSION, 3);
        Launch();
        Assert.Equal("夏日海边", DataInst<GameDataMgr>.Inst.getLevelInfo(2).mapName);
        Assert.Equal("500", DataInst<Car>.Inst.GetInfoByID(2).coin);

        var user = DataInst<UserInfo>.Inst;
        // LoadSync fills the name into the path pattern, turning "xiaolan" into Car/car_xiaolan.
        user.CreateMission(); // the saved mission 3
        Assert.Equal("3(Clone)", MainUIManager.missionObj.name);
        Assert.Equal("car_xiaolan", user.LoadSync("xiaolan", "Car/car_{0}").name);

        bool loaded = false;
        // The completion callback has not run right after the load is started. It runs within 0.2
        // s of frames.
        GameInst<MainUIManager>.Inst.StartContiueLaoder(user.DoLoadAsync(() => loaded = true, "Missions/4"));
        Assert.False(loaded);
        Host.Run(0.2f);
        Assert.True(loaded);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void BezierCurvesPassThroughTheirControlPoints()
    {
        Vector3 a = Vector3.zero, b = new Vector3(0, 1, 0), c = new Vector3(1, 1, 0), d = new Vector3(1, 0, 0);
        // For the quadratic curve at t 0.5, the point is 0.25a + 0.5b + 0.25d = (0.25, 0.5, 0). At
        // t 2 the point equals the end point d, not the unbounded value 4d - 4b. The derivative
        // 2(0.5(b-a) + 0.5(d-b)) gives (1, 0, 0).
        Assert.Equal(new Vector3(0.25f, 0.5f, 0), Bezier.GetPoint(a, b, d, 0.5f));
        Assert.Equal(d, Bezier.GetPoint(a, b, d, 2f));
        Assert.Equal(new Vector3(1, 0, 0), Bezier.GetFirstDerivative(a, b, d, 0.5f));
        // For the cubic curve at t 0.5, the weights are 1/8, 3/8, 3/8 and 1/8, which give (0.5,
        // 0.75, 0). The derivative 3(0.25(b-a) + 0.5(c-b) + 0.25(d-c)) gives (1.5, 0, 0).
        Assert.Equal(new Vector3(0.5f, 0.75f, 0), Bezier.GetPoint(a, b, c, d, 0.5f));
        Assert.Equal(new Vector3(1.5f, 0, 0), Bezier.GetFirstDerivative(a, b, c, d, 0.5f));

        // The points are local: the transform at x 10 shifts the midpoint to x 10.5. A 90 degree
        // turn about y maps the direction (1, 0, 0) to (0, 0, -1).
        var curve = Wake<BezierCurve>("Curve", k => k.points = new[] { a, b, c, d }, new Vector3(10, 0, 0));
        Assert.Equal(new Vector3(10.5f, 0.75f, 0), curve.GetPoint(0.5f));
        curve.transform.rotation = Quaternion.Euler(0, 90, 0);
        Assert.True(Vector3.Distance(new Vector3(0, 0, -1), curve.GetDirection(0.5f)) < 1e-4f);
        // Reset replaces the points with the defaults, whose last point is (4, 0, 0).
        curve.Reset();
        Assert.Equal(new Vector3(4, 0, 0), curve.points[3]);
    }

    [Fact]
    public void StudyWelcomesThePlayerAndTheRaceIsLogged()
    {
        // The greeting reads the name from the saved USERNAME.
        PlayerPrefs.SetString(UserInfo.USERNAME, "Tom");
        var study = Wake<Study>("Study");
        study.SetStudyType();
        Assert.Equal("Tom同学,欢迎来到跑跑停停世界", study.GetComponentsInChildren<Text>().Single().text);

        // A won first mission logs the init line, the sub-level start for 1, and then a passing
        // result and sub-level end for 1.
        string log = Logged(() => { LaunchSaved(); Do("press W_GameIn/AccleButton", "wait 15"); });
        Assert.Contains("init YOUR_TIANTI_APP_KEY _4399\n", log);
        Assert.Contains("onSubStart 1\n", log);
        Assert.Contains("AppLogger.onPassFail True\nAppLogger.onSubEnd 1\n", log);

        // Setting GameEnd directly logs a failure, and the sub-level end is 2 because the win had
        // advanced the mission.
        log = Logged(() => DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameEnd));
        Assert.Contains("AppLogger.onPassFail False\nAppLogger.onSubEnd 2\n", log);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
