/*
 * Scene singleton that tracks the current mission, the chosen car and elapsed play time, and opens
 * the start-up panels. curMission is persisted in PlayerPrefs and mirrored into the in-game
 * panel's mission label. MissionSceneCount maps the mission to a scene number, and SetLoading
 * passes that number to the user data to choose a scene. Update counts time only while the shared
 * game state is Gaming; StartContinue and GameContinue both return the state to GameStart.
 */
using QFramework;
using QFramework.Example;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SoundManager;


public class MainUIManager : GameInst<MainUIManager>
{
    public int maxMission = 5;

    public int _curMission = 8;

    public int missionText;

    public GameObject loadingObj;

    public Material SpringMat;

    public Material SummerMat;

    public Material AutumnMat;

    public Material WinterMat;

    public GameObject mainCarCamera;

    public GameObject gameGround_Grass;

    public GameObject gameGround_Sea;

    public GameObject gameGround_Autumn;

    public GameObject gameGround_Winter;

    private static Car _mCar;

    public static GameObject missionObj;

    public static GameObject myCar;

    private W_GameIn gameIn;

    public float times;

    public int curMission
    {
        get
        {
            // Zero means not yet loaded, and the stored mission (default 1) is read then. Any
            // other value, including the initial 8, is returned as is.
            if (_curMission == 0)
            {
                _curMission = PlayerPrefs.GetInt(UserInfo.MISSION, 1);
            }
            return _curMission;
        }
        set
        {
            _curMission = value;
            if (gameIn != null)
            {
                // Example: mission 3 shows 第3关. The panel is looked up once and then cached in
                // gameIn.
                gameIn.MissionCountText.text = $"第{_curMission.ToString()}关";
            }
            else if (UIMgr.GetPanel("Resources/UI/W_GameIn") != null)
            {
                gameIn = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>();
                gameIn.MissionCountText.text = $"第{_curMission.ToString()}关";
            }
            // Saved on every set, even when no panel is open.
            PlayerPrefs.SetInt(UserInfo.MISSION, _curMission);
        }
    }

    public int MissionSceneCount(bool isRandom = false)
    {
        // Reads the backing field directly, so it does not trigger the load from PlayerPrefs. Past
        // maxMission, a stored random scene is reused.
        if (_curMission > maxMission)
        {
            if (isRandom)
            {
                // The integer Range excludes its upper bound, so with maxMission 5 this yields 3,
                // 4 or 5. The result is saved so later non-random calls repeat the same scene.
                int num = Random.Range(3, maxMission + 1);
                PlayerPrefs.SetInt("RANDOMMISSION", num);
                return num;
            }
            // Returns 3 when no random scene has been stored yet.
            return PlayerPrefs.GetInt("RANDOMMISSION", 3);
        }
        return _curMission;
    }

    public static Car car
    {
        get
        {
            return _mCar;
        }
        set
        {
            _mCar = value;
            if (UIMgr.GetPanel("Resources/UI/W_CarShop") != null)
            {
                W_CarShop component = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>();
                // The make-car button is hidden for car 0 and shown for every other car; with no
                // car shop open, only the field changes.
                if (_mCar.id == 0)
                {
                    component.makeCarWindowButton.gameObject.SetActive(false);
                }
                else
                {
                    component.makeCarWindowButton.gameObject.SetActive(true);
                }
            }
        }
    }

    private void Start()
    {
        UIMgr.OpenPanel("Resources/UI/W_FPS", UILevel.Guide);
        // On the first run car 0 is marked owned and car stays unset; later runs restore the car
        // saved under USECAR.
        if (PlayerPrefs.GetInt("INIT", 0) == 0)
        {
            PlayerPrefs.SetInt(UserInfo.CARCOUNT + 0, 1);
            PlayerPrefs.SetInt("INIT", 1);
        }
        else
        {
            car = DataInst<Car>.Inst.GetInfoByID(PlayerPrefs.GetInt(UserInfo.USECAR));
        }
        UIMgr.OpenPanel("Resources/UI/W_CarShop");
        // An empty object id sends the player to name entry first; otherwise the guide opens until
        // isStudyCompelet reaches 3.
        if (DataInst<UserInfo>.Inst.BmobObjectID == "")
        {
            UIMgr.OpenPanel("Resources/UI/W_SetName");
        }
        else if (DataInst<UserInfo>.Inst.isStudyCompelet != 3)
        {
            UIMgr.OpenPanel("Resources/UI/W_Study", UILevel.Guide);
        }
    }

    private void Update()
    {
        if (DataInst<UserInfo>.Inst.curGameState != UserInfo.GameState.Gaming)
        {
            return;
        }
        times += Time.deltaTime;
        // The first Gaming frame only fetches and caches the panel, and the label updates from the
        // next frame on. times is never reset here.
        if (gameIn == null)
        {
            gameIn = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>();
        }
        else
        {
            gameIn.TimeText.text = "TIME:" + DataInst<UserInfo>.Inst.SecondToDate(times);
        }
    }

    public void SetLoading(bool isloading)
    {
        loadingObj.SetActive(isloading);
        if (isloading)
        {
            // This is a non-random call, so past maxMission the scene last chosen by a random call
            // is loaded again.
            DataInst<UserInfo>.Inst.ChooseScene(Inst.MissionSceneCount());
        }
    }

    public void StartContiueLaoder(IEnumerator _action)
    {
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(_action);
    }

    public void StartContinue()
    {
        DataInst<UserInfo>.Inst.AddADCount();
        // The state goes back to GameStart after the ad count is added, and the continue panel is
        // closed only if it is open.
        DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameStart);
        if (UIMgr.GetPanel("Resources/UI/W_Continue") != null)
        {
            UIMgr.ClosePanel("Resources/UI/W_Continue");
        }
    }

    public void GameContinue()
    {
        UIMgr.ClosePanel("Resources/UI/W_GameOver");
        UIMgr.ShowPanel("Resources/UI/W_GameIn");
        DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameStart);
    }
}
