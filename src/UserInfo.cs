/*
 * Central game data and flow. Player values are kept in PlayerPrefs under the string keys near the
 * end. The class also counts watched ads and spent lives, runs a game state machine, builds the
 * player car and loads mission prefabs. ChooseScene starts a mission: it reuses the loaded mission
 * or loads one asynchronously, places the car with InitCar or CreateCar, then enters SceneInit,
 * which moves straight on to Gaming. State is shared through GameInst/DataInst singletons and
 * MainUIManager's static fields.
 */
using DG.Tweening;
using NORNETIA;
using PathologicalGames;
using QFramework;
using QFramework.Example;
using System;
using System.Collections;
using System.Collections.Generic;
using Tianti;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;


public class UserInfo : DataInst<UserInfo>
{

    string BmobOBJECTID = "BMOBOBJECTID";
    public string BmobObjectID
    {
        get
        {
            // Returns an empty string when nothing has been stored yet.
            return PlayerPrefs.GetString(BmobOBJECTID, "");
        }
        set
        {
            PlayerPrefs.SetString(BmobOBJECTID, value);
        }
    }

    public void AddADCount()
    {
        // The count is read before the increment, so 4 means this is the fifth ad and 19 the
        // twentieth. The tip opens only if no tip panel is already showing.
        int watchCount = PlayerPrefs.GetInt(WATCHADCOUNT, 0);
        PlayerPrefs.SetInt(WATCHADCOUNT, watchCount + 1);
        if (watchCount == 4)
        {
            if (UIMgr.GetPanel("Resources/UI/W_TextTip") == null)
            { UIMgr.OpenPanel("Resources/UI/W_TextTip", UILevel.AlwayTop).GetComponent<W_TextTip>().TipText.text = "恭喜您,您已观看5次广告提升为VIP1,增加一条生命"; }

            if (UIMgr.GetPanel("Resources/UI/W_FPS") != null)
                UIMgr.GetPanel("Resources/UI/W_FPS").GetComponent<W_FPS>().SetHeart();
        }
        else if (watchCount == 19)
        {
            if (UIMgr.GetPanel("Resources/UI/W_TextTip") == null)
            {
                UIMgr.OpenPanel("Resources/UI/W_TextTip", UILevel.AlwayTop).GetComponent<W_TextTip>().TipText.text = "恭喜您,您已观看20次广告提升为VIP2,增加一条生命";
            }
            if (UIMgr.GetPanel("Resources/UI/W_FPS") != null)
                UIMgr.GetPanel("Resources/UI/W_FPS").GetComponent<W_FPS>().SetHeart();

        }
    }

    /// <summary>
    /// The setter refreshes the FPS panel's hearts whenever the value changes.
    /// </summary>
    private int _mSpedLifeCount = 0;
    public int spendLifeCount
    {
        get { return _mSpedLifeCount; }
        set
        {
            _mSpedLifeCount = value;
            if (UIMgr.GetPanel("Resources/UI/W_FPS") != null)
                UIMgr.GetPanel("Resources/UI/W_FPS").GetComponent<W_FPS>().SetHeart();
        }
    }

    public void SenpLife()
    {
        // The increment goes through the spendLifeCount setter, so the hearts are refreshed there
        // as well as on the next line.
        spendLifeCount++;
        if (UIMgr.GetPanel("Resources/UI/W_FPS") != null)
            UIMgr.GetPanel("Resources/UI/W_FPS").GetComponent<W_FPS>().SetHeart();
    }

    /// <summary>
    /// Restoring all lives counts as one watched ad, zeroes the spent lives and closes the heart
    /// prompt.
    /// </summary>
    public void AllLIfeSuccess()
    {
        DataInst<UserInfo>.Inst.AddADCount();
        DataInst<UserInfo>.Inst.spendLifeCount = 0;
        UIMgr.ClosePanel("Resources/UI/W_HeartTip");
    }

    public int GetVIP
    {
        get
        {
            return 3;
        }
    }
    public enum GameState
    {
        GameInit,
        CurvyStarted,
        GameStart,
        SceneInit,
        Gaming,
        GameEnd,
        GameSuccess,
    }

    public int isStudyCompelet
    {
        get
        {
            // This is 0 until a success while the W_Study panel is open stores 1.
            return PlayerPrefs.GetInt(ISSTUDY, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ISSTUDY, value);
        }
    }


    public string UserName
    {
        get
        {
            // Default display name used when none has been saved.
            return PlayerPrefs.GetString(USERNAME, "我");

        }
        set
        {
            PlayerPrefs.SetString(USERNAME, value);
        }
    }

    public GameState curGameState;
    public GameState lastGameState;

    public void SetGameState(GameState state)
    {
        // Setting the current state again returns at once and does not touch lastGameState.
        if (curGameState == state)
        {
            return;
        }
        curGameState = state;
        switch (state)
        {
            case GameState.GameInit:
                break;
            case GameState.CurvyStarted:
                break;
            case GameState.GameStart:
                // GameStart shows loading, opens the in-game panel, re-enables the car collider
                // that ChooseScene turned off, and resets the MainUIManager timer.
                DataInst<UserInfo>.Inst.SetLoading();
                UIMgr.OpenPanel("Resources/UI/W_GameIn");
                if (MainUIManager.myCar != null)
                    MainUIManager.myCar.GetComponent<BoxCollider>().enabled = true;
                GameInst<MainUIManager>.Inst.times = 0;
                break;
            case GameState.SceneInit:
                // SceneInit turns the car mover on, faces it along the spline at distance 1 and
                // clears the flight flags. It then resets the camera mode and rig headings, starts
                // the engine audio and hides loading.
                GameInst<CurvyMyCarTranslate>.Inst.enabled = true;
                curvyMyCarTranslate.spline.Interpolate(1);
                curvyMyCarTranslate.transform.LookAt(curvyMyCarTranslate.spline.InterpolateByDistance(1));

                GameInst<CurvyMyCarTranslate>.Inst.isFly = GameInst<CurvyMyCarTranslate>.Inst.isFlying = GameInst<CurvyMyCarTranslate>.Inst.isFlyStart = false;
                GameInst<CurvyMyCarTranslate>.Inst.lastmTF = GameInst<CurvyMyCarTranslate>.Inst.gravy = 0;
                if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>() != null)
                {
                    UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().CameraType(false,false);
                    {
                        if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera != null)
                        {
                            UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera.SetEularAngle();
                        }
                        if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02 != null)
                        {
                            UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02.SetEularAngle();
                        }
                    }
                }

                CarEngineSound.GetInst().PlayMatchAudio();
                GameInst<MainUIManager>.Inst.SetLoading(false);
                // This nested call runs while SceneInit is still being handled, so
                // SetGameState(SceneInit) returns with curGameState already set to Gaming.
                DataInst<UserInfo>.Inst.SetGameState(GameState.Gaming);

                Tianti.AppLogger.onSubStart(GameInst<MainUIManager>.Inst.curMission.ToString());
                break;
            case GameState.Gaming:
                // Flight state is cleared again on entering Gaming, including when SceneInit moves
                // here.
                GameInst<CurvyMyCarTranslate>.Inst.lastmTF = GameInst<CurvyMyCarTranslate>.Inst.gravy = 0;
                GameInst<CurvyMyCarTranslate>.Inst.isFly = GameInst<CurvyMyCarTranslate>.Inst.isFlying = GameInst<CurvyMyCarTranslate>.Inst.isFlyStart = false;
                break;
            case GameState.GameSuccess:
                GameInst<CurvyMyCarTranslate>.Inst.curSpeed = GameInst<CurvyMyCarTranslate>.Inst.lastmTF = 0;
                GameInst<CurvyMyCarTranslate>.Inst.isFly = GameInst<CurvyMyCarTranslate>.Inst.isFlying = GameInst<CurvyMyCarTranslate>.Inst.isFlyStart = false;
                CarEngineSound.GetInst().stopMatchAudio();
                UIMgr.ShowPanel("Resources/UI/W_GameSuccess");
                UIMgr.HidePanel("Resources/UI/W_GameIn");

                Tianti.AppLogger.onPassFail(true);
                // On success the logged mission is curMission minus one; SetGameEnd logs
                // curMission as it stands.
                Tianti.AppLogger.onSubEnd((GameInst<MainUIManager>.Inst.curMission - 1).ToString());
                if (UIMgr.GetPanel("Resources/UI/W_Study") != null)
                {
                    // The tutorial is marked done only if the W_Study panel exists when the level
                    // is won.
                    DataInst<UserInfo>.Inst.isStudyCompelet = 1;
                }

                break;
            case GameState.GameEnd:
                SetGameEnd();
                break;
        }
        // After SceneInit, the nested Gaming call has already set lastGameState to Gaming. This
        // line then writes SceneInit, leaving current Gaming and last SceneInit.
        lastGameState = state;
    }

    public void SetGameEnd()
    {
        CarEngineSound.GetInst().stopMatchAudio();
        UIMgr.ShowPanel("Resources/UI/W_GameOver");
        UIMgr.HidePanel("Resources/UI/W_GameIn");

        // This reverses InitCar's kinematic, no-gravity setup before Broke, so physics moves the
        // car from here on.
        GameInst<CurvyMyCarTranslate>.Inst.GetComponent<Rigidbody>().useGravity = true;
        GameInst<CurvyMyCarTranslate>.Inst.GetComponent<Rigidbody>().isKinematic = false;
        GameInst<CurvyMyCarTranslate>.Inst.Broke();
        spawnAIPool.GetComponent<AIPool>().SetAllAIStop();
        Tianti.AppLogger.onPassFail(false);
        Tianti.AppLogger.onSubEnd(GameInst<MainUIManager>.Inst.curMission.ToString());
        if (UIMgr.GetPanel("Resources/UI/W_Study") != null)
        {
            // The tutorial is moved to its Broke step only when the W_Study panel is open.
            UIMgr.GetPanel("Resources/UI/W_Study").GetComponent<W_Study>().SetStudyType(W_Study.StudyType.Broke);
        }
    }

    public static List<string> carsNames = new List<string>();
    public static List<string> trainsNames = new List<string>();
    public static SpawnPool _mSpawnAIPool;
    public static SpawnPool spawnAIPool
    {
        get
        {
            // On first access, the "AI" pool is fetched and one of each car and train prefab is
            // spawned, its name recorded, then all are despawned. This leaves one despawned
            // instance of each in the pool and fills carsNames and trainsNames.
            if (_mSpawnAIPool == null)
            {
                _mSpawnAIPool = PoolManager.Pools["AI"];
                var allCars = Resources.LoadAll<Transform>("AICars/Cars");
                foreach (var item in allCars)
                {
                    carsNames.Add(item.name);
                    _mSpawnAIPool.Spawn(item);
                }
                var allTrains = Resources.LoadAll<Transform>("AICars/Trains");
                foreach (var item in allTrains)
                {
                    trainsNames.Add(item.name);
                    _mSpawnAIPool.Spawn(item);
                }
                _mSpawnAIPool.DespawnAll();
            }
            return _mSpawnAIPool;
        }
    }

    public GameObject carObj;
    public CurvyMyCarTranslate curvyMyCarTranslate;

    public void CreateCar()
    {
        // The car is rebuilt when none exists or the selected car id differs from the current
        // car's. Otherwise it is kept and only the camera is reset.
        if (carObj == null || MainUIManager.car.id != GameInst<CurvyMyCarTranslate>.Inst.carID)
        {
            CurvyMyCarTranslate extCurvyMyCarTranslate = GameInst<CurvyMyCarTranslate>.Inst;
            if (extCurvyMyCarTranslate != null)
            {
                if (extCurvyMyCarTranslate.thirdCameraManager01 != null)
                {
                    // The two camera managers are destroyed with the old car, so none are left
                    // behind when a new car is made.
                    GameObject.Destroy(extCurvyMyCarTranslate.thirdCameraManager01);
                }
                if (extCurvyMyCarTranslate.thirdCameraManager02 != null)
                {
                    GameObject.Destroy(extCurvyMyCarTranslate.thirdCameraManager02);
                }
                GameObject.Destroy(GameInst<CurvyMyCarTranslate>.Inst.gameObject);
            }
            carObj = new GameObject("MyCar");
            extCurvyMyCarTranslate = carObj.AddComponent<CurvyMyCarTranslate>();
            // GameObject.Find searches the whole scene for an active object named "Car_line".
            // ChooseScene instead looks under the loaded mission.
            extCurvyMyCarTranslate.spline = GameObject.Find("Car_line").GetComponent<FluffyUnderware.Curvy.CurvySpline>();
            // The field is set before CarEngineSound is added and before InitCar, because both
            // read it.
            curvyMyCarTranslate = extCurvyMyCarTranslate;
            curvyMyCarTranslate.gameObject.AddComponent<CarEngineSound>().curvyMyCar = curvyMyCarTranslate;
            InitCar();
        }
        else
        {
            if ( UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>() != null)
            { UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().CameraType(false,false);
                if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera != null)
                {
                    UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera.SetEularAngle();
                }
                if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02 != null)
                {
                    UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02.SetEularAngle();
                }
            }
        }
    }



    /// <summary>
    /// Puts the car at the spline start facing control point 1, resets its motion and flight state,
    /// re-arms every AIBorn in the mission and realigns both camera rigs. It needs
    /// MainUIManager.missionObj set and a spline with at least two control points.
    /// </summary>
    void InitCar() {
        curvyMyCarTranslate.dis = 0;
        var posStart = curvyMyCarTranslate.spline.Interpolate(0);
        curvyMyCarTranslate.transform.position = posStart;

        // Control point index 1 means the spline must have at least two points.
        var posEnd = curvyMyCarTranslate.spline.ControlPointsList[1].transform.position;
        curvyMyCarTranslate.transform.LookAt(posEnd);
        curvyMyCarTranslate.isGround = true;
        // A kinematic body with no gravity is not moved by physics, so position comes from the
        // spline mover until SetGameEnd changes this.
        curvyMyCarTranslate.GetComponent<Rigidbody>().isKinematic = true;
        curvyMyCarTranslate.GetComponent<Rigidbody>().useGravity = false;
        curvyMyCarTranslate.curSpeed = 0;
        curvyMyCarTranslate.m_input = 0;
        var allBorn = MainUIManager.missionObj.GetComponentsInChildren<AIBorn>();
        foreach (var item in allBorn)
        {
            item.InitBorn();
        }
        if (GameInst<carHip>.Inst != null)
        {
            GameInst<carHip>.Inst.x = 0;
        }
        if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>() != null)
        {
            if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera != null)
            {
                UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera.SetEularAngle();
            }
            if (UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02 != null)
            {
                UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().thirdCamera02.SetEularAngle();
            }
        }
        
        GameInst<CurvyMyCarTranslate>.Inst.isFly = GameInst<CurvyMyCarTranslate>.Inst.isFlying = GameInst<CurvyMyCarTranslate>.Inst.isFlyStart = false;
        curvyMyCarTranslate.lastmTF = 0;
    }

    /// <summary>
    /// Starting at -1 means the first ChooseScene call never matches and always loads.
    /// </summary>
    int lastMissionCount = -1;
    public void CreateMission()
    {
        // Loads synchronously by curMission; ChooseScene loads asynchronously instead.
        MainUIManager.missionObj = GameObject.Instantiate(Resources.Load("Missions/" + GameInst<MainUIManager>.Inst.curMission.ToString())) as GameObject;
    }

    ResourceRequest mResourceRequest;
    UnityEngine.Object mAsset;
    /// <summary>
    /// Yields until the load finishes, then stores the result in mAsset and calls the callback,
    /// which reads mAsset rather than receiving the asset. Overlapping loads share mAsset, so the
    /// callback sees whichever load finished last.
    /// </summary>
    public IEnumerator DoLoadAsync(Action finishCallback,string _name)
    {
        var request = Resources.LoadAsync(_name);
        // Holds the pending request only while the load runs; it is cleared after the yield.
        mResourceRequest = request;
        yield return request;
        mResourceRequest = null;
        if (!request.isDone)
        {

            finishCallback();
            yield break;
        }

        mAsset = request.asset;
        finishCallback();
    }

    public void ChooseScene(int missionCount)
    {
        // Clears every AI vehicle before the mission starts. If this is the first use of
        // spawnAIPool, the pool is built here.
        spawnAIPool.DespawnAll();
        spawnAIPool.DespawnAll();

        // Same mission and still loaded: the car is reset and the game enters SceneInit in the
        // same frame, with no loading.
        if (missionCount == lastMissionCount && MainUIManager.missionObj != null)
        {

            InitCar();
            SetGameState(GameState.SceneInit);
        }
        else
        {

            // The mission number is recorded before the load finishes.
            lastMissionCount = missionCount;
            if (MainUIManager.missionObj != null)
            {
                GameObject.Destroy(MainUIManager.missionObj);
            }

            // The collider stays off during loading; entering GameStart turns it back on.
            if (MainUIManager.myCar != null)
                MainUIManager.myCar.GetComponent<BoxCollider>().enabled = false;
            // The coroutine runs on the MainUIManager instance, and the callback fires only once
            // the prefab has loaded, possibly some frames later.
            GameInst<MainUIManager>.Inst.StartCoroutine(DoLoadAsync(() =>
              {
                  var tmpObj = GameObject.Instantiate(mAsset) as GameObject;
                  MainUIManager.missionObj = tmpObj;
                  if (curvyMyCarTranslate != null)
                  {
                      // Without a slash, Transform.Find checks only direct children, so "Car_line"
                      // must sit directly under the mission root.
                      var aa_tmp = tmpObj.transform.Find("Car_line");
                      curvyMyCarTranslate.spline = aa_tmp.GetComponent<FluffyUnderware.Curvy.CurvySpline>();
                      InitCar();
                  }
                  else
                  {
                      // With no car yet, CreateCar builds one, finds the spline by scene-wide name
                      // and calls InitCar itself.
                      DataInst<UserInfo>.Inst.CreateCar();
                  }
                  SetGameState(GameState.SceneInit);
              }, "Missions/" + missionCount.ToString()));

        }
    }
    public string myCoin(string number = "")
    {
        // An empty argument just reads the balance, which is an empty string if nothing has been
        // stored. The update path defaults the stored balance to "0".
        if (number == "")
        {
            return PlayerPrefs.GetString(MYCOIN);
        }
        // The stored balance and the signed amount are combined as strings by NumberTool. The shop
        // label is refreshed, then the result is saved and returned.
        var xx = NumberTool.AddOrReduceStrings(PlayerPrefs.GetString(MYCOIN, "0"), number);

        if (UIMgr.GetPanel("Resources/UI/W_CarShop") != null)
        {
            UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().CoinCountText.text = NumberTool.NumFormat(xx);
        }
        PlayerPrefs.SetString(MYCOIN, xx);
        return xx;
    }

    //欧拉角转为 -180~180 区间
    public static float EulerangleToFloat(float eulerAngle)
    {
        // Expects 0..360 as Unity reports angles: 270 becomes -90, 180 becomes -180 and 90 stays
        // 90.
        if (eulerAngle >= 180)
        {
            return eulerAngle - 360;
        }
        return eulerAngle;
    }

    public string SecondToDate(float timeSpend, bool _day = false)
    {

        if (_day) //天模式
        {
            // The fraction is dropped. For example, 90061 s gives day 1, hour 1, minute 1, second
            // 1, printed with empty separators as "01010101".
            int day = (int)timeSpend / 86400;
            int hour = ((int)timeSpend - day * 86400) / 3600;
            int minute = ((int)timeSpend - day * 86400 - hour * 3600) / 60;
            int second = (int)timeSpend - day * 86400 - hour * 3600 - minute * 60;
            return string.Format("{3:D2}{4}{0:D2}{5}{1:D2}{6}{2:D2}{7}", hour, minute, second,day,"","","","");
        }
        else //分钟模式
        {
            // Worked case: 75.38 s gives 1 minute and 15 seconds.
            int minute = (int)timeSpend / 60;
            int second = (int)timeSpend - minute * 60;

            // Tenths are truncated, not rounded: 0.38 × 10 = 3.8 becomes 3, so 75.38 s shows
            // "01:15.3".
            int minSecond = (int)((timeSpend - (int)timeSpend) * 10);
            return string.Format("{0:D2}:{1:D2}.{2:D1}", minute, second, minSecond);
        }

    }

    public void SetLoading()
    {
        GameInst<MainUIManager>.Inst.SetLoading(true);
    }

    /// <summary>
    /// These are PlayerPrefs key names; renaming one makes earlier stored values unreadable.
    /// </summary>
    public static string SOUND = "SOUND";
    public static string MUSIC = "MUSIC";
    public static string CAMERAMODE = "CAMERAMODE";
    public static string CARCOUNT = "CARCOUNT";
    public static string MYCOIN = "MYCOIN";
    public static string USECAR = "USECAR";
    public static string MISSION = "MISSION";
    public static string ISAD = "ISAD";//没有广告则隐藏了时间锁轮胎
    public static string USERNAME = "USERNAME";
    public static string SCORE = "SCORE";
    public static string ISSTUDY="ISSTUDY";//判断新手教程
    public static string WATCHADCOUNT = "WATCHADCOUNT";//判断看广告个数

    public GameObject LoadSync(string str, string str2)
    {
        // str2 is a format string with {0} replaced by str, so ("a", "Cars/{0}") loads "Cars/a".
        // The result is null if the asset is not a GameObject.
        return Resources.Load(string.Format(str2, str)) as GameObject;
    }


}
