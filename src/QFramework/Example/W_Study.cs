/*
 * Runs a scripted tutorial as a state machine whose current step is `curStudyType`. `InitUI` picks
 * the starting step from `UserInfo.isStudyCompelet` and registers one click handler on the mask's
 * Button. That handler advances the click-driven steps, while `Update` advances the driving steps
 * by polling the car and the input axes. Each step change goes through `SetStudyType`, which plays
 * the step's clip and moves the mask, hand and dialog overlays. It also drives other panels
 * reached through `UIMgr.GetPanel`: `W_CarShop`, `W_GameIn`, `W_GameSuccess` and `W_GameOver`.
 * Those panels must be open for the steps that read their buttons. The three overlays are loaded
 * lazily from `Resources` and parented under this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QFramework;

namespace QFramework.Example
{
	/// <summary>
	/// Lifecycle comes from `UIPanel`. `InitUI` does all setup, and the show, hide and close
	/// overrides only defer to the base class.
	/// </summary>
	public class W_Study : UIPanel
	{
        #region MonoBehaviour事件
        /// <summary>
        /// Indexed by the numeric value of `StudyType`, so entry `n` is the clip for the step with
        /// value `n`. Reaching `ChangeCamera` (value 33) needs at least 34 entries, or the `List`
        /// indexer throws. A null entry means that step plays nothing.
        /// </summary>
        public List<AudioClip> studyClips;
        /// <summary>
        /// Declaration order is not visit order; for example, `ChangeCamera` is last but is visited
        /// between `StartGame` and `Accele`. Inserting or reordering members shifts every later
        /// value and misaligns `studyClips`.
        /// </summary>
        public enum StudyType
        {
            /// <summary>
            /// `Init` is the default of `curStudyType`, so a `SetStudyType(Init)` call before any
            /// other step returns at the equality guard.
            /// </summary>
            Init = 0,
            Welcome,
            Guide,
            StartGame,
            Accele,
            AccleRun,
            Brake,
            BrakeEnd,
            LookRot,
            LookRotEnd,
            Success,
            Price,
            Garage,
            InLottery,
            Lottery,
            ClickLottety,
            Lottering,
            GetCarItem,
            MakeCarStart,
            MakeCarInit,
            InGarage,
            SelectCar,
            ClickMakingWindow,
            ClickMaking,
            Making,
            GetMakeCar,
            ClickPlay,
            NextMission,
            ByeBye,
            Broke,
            Retry,
            ClickedRetry,
            End,
            ChangeCamera,
        }
        /// <summary>
        /// Backing field for the lazily created mask overlay. Unity's null comparison also treats a
        /// destroyed object as null, so the getter would recreate it.
        /// </summary>
        UserGuidance _mMask;
        private UserGuidance mask
        {
            get
            {
                if (_mMask == null)
                {
                    // Instantiating the component clones its whole GameObject and returns the
                    // copy's `UserGuidance`. Passing `false` to `SetParent` keeps the prefab's
                    // local layout under this panel.
                    _mMask = GameObject.Instantiate(
                        Resources.Load<GameObject>("Study/mask").GetComponent<UserGuidance>());
                    _mMask.transform.SetParent(transform, false);
                }
                return _mMask;
            }
        }
        /// <summary>
        /// Backing field for the pointing hand, created on first access.
        /// </summary>
        private Transform _mHand;
        private Transform hand
        {
            get
            {
                if (_mHand == null)
                {
                    _mHand = GameObject.Instantiate(
                        Resources.Load<GameObject>("Study/Hand").transform);
                    // Unlike the mask and dialog, this keeps world position when reparenting. Each
                    // step that shows the hand assigns `hand.position` explicitly.
                    _mHand.transform.SetParent(transform);
                }
                return _mHand;
            }
        }
        /// <summary>
        /// Backing field for the dialog overlay. Steps read its `asideText`, `nextText`,
        /// `shakeImage`, `kuang` and `meinv` members.
        /// </summary>
        Aside _mMeinv01Text;
        private Aside Meinv01
        {
            get
            {
                if (_mMeinv01Text == null)
                {
                    var obj = GameObject.Instantiate(
                        Resources.Load<GameObject>("Study/meinv01"));
                    obj.transform.SetParent(transform, false);
                    // The component is looked up on the clone, not the prefab, so later edits
                    // affect only this panel's instance.
                    _mMeinv01Text = obj.GetComponent<Aside>();
                }
                return _mMeinv01Text;
            }
        }
        #endregion
        #region 数据
        private W_StudyData mData = null;

        #endregion
        #region UI事件

        protected override void InitUI(IUIData uiData = null)
        {
            // Falls back to a fresh `W_StudyData` when `uiData` is null or of another type.
            mData = uiData as W_StudyData ?? new W_StudyData();
            // Must be assigned before the first `SetStudyType` below, because that call may stop
            // and play audio on it.
            audioSource = GetComponent<AudioSource>();
            // Resume point from stored progress. 0 starts at `Welcome`, 1 at `InLottery` and 2 at
            // `MakeCarInit`. Any other value, such as the 3 written in the `Making` step, selects
            // no step: `curStudyType` stays `Init` and clicks match no case.
            switch (DataInst<UserInfo>.Inst.isStudyCompelet)
            {
                case 0:
                    SetStudyType(StudyType.Welcome);
                    break;
                case 1:
                    SetStudyType(StudyType.InLottery);
                    break;
                case 2:
                    SetStudyType(StudyType.MakeCarInit);
                    break;
            }


            // One listener serves every click-driven step. Plain steps advance on any click on the
            // mask. Targeted steps first pass the mouse position to `mask.IsRaycastLocationValidd`
            // and ignore the click when it returns false. Steps without a case here (`AccleRun`,
            // `BrakeEnd`, `LookRot`, `LookRotEnd`, `Lottering`, `Making`, `ClickedRetry`, `End`)
            // ignore clicks.
            mask.GetComponent<Button>().onClick.AddListener(() =>
            {
                switch (curStudyType)
                {
                    case StudyType.Welcome:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.Guide);
                        break;
                    case StudyType.Guide:

                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.StartGame);
                        break;
                    case StudyType.StartGame:
                        // Starts mission 1. `W_GameIn` is opened before switching to
                        // `ChangeCamera` because that step reads `W_GameIn`'s `CameraButton`
                        // through `UIMgr.GetPanel`. The shop's `carObj` is destroyed only when
                        // present, before the shop panel closes.
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                            //开始第一关
                            if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().carObj != null)
                                GameObject.Destroy(UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().carObj);
                            GameInst<MainUIManager>.Inst.curMission = 1;
                            DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameStart);
                            UIMgr.OpenPanel("Resources/UI/W_GameIn");
                            UIMgr.ClosePanel("Resources/UI/W_CarShop");
                            SetStudyType(StudyType.ChangeCamera);
                        }
                        break;
                    case StudyType.ChangeCamera:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.Accele);
                        break;
                    // Advancing to `AccleRun` hands control to `Update`, which waits for the car
                    // to travel far enough.
                    case StudyType.Accele:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.AccleRun);
                        }
                        break;
                    // Only a click accepted by the mask resumes driving, with the saved speed and
                    // brake input set in `BrakeEnd`.
                    case StudyType.Brake:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.BrakeEnd);
                        }
                        break;
                    case StudyType.Success:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.Price);
                        break;
                    case StudyType.Price:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.Garage);
                        break;
                    case StudyType.Garage:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                            SetStudyType(StudyType.InLottery);
                        }
                        break;
                    case StudyType.InLottery:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.Lottery);
                        break;
                    case StudyType.Lottery:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.ClickLottety);
                        }
                        break;
                    case StudyType.ClickLottety:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.Lottering);
                        }
                        break;
                    case StudyType.GetCarItem:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.MakeCarStart);
                        break;
                    case StudyType.MakeCarStart:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.InGarage);
                        }
                        break;
                    // The resume entry for stored progress 2 advances on any click and plays no
                    // click sound.
                    case StudyType.MakeCarInit:
                        SetStudyType(StudyType.InGarage);
                        break;
                    case StudyType.InGarage:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                            SetStudyType(StudyType.SelectCar);
                        }
                        break;
                    case StudyType.SelectCar:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.ClickMakingWindow);
                        break;
                    case StudyType.ClickMakingWindow:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.ClickMaking);
                        }
                        break;
                    case StudyType.ClickMaking:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.Making);
                        }
                        break;
                    case StudyType.GetMakeCar:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.ClickPlay);
                        break;
                    case StudyType.ClickPlay:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                            //下一关
                            if (DataInst<UserInfo>.Inst.lastGameState == UserInfo.GameState.GameSuccess)
                            {
                                SetStudyType(StudyType.NextMission);
                            }
                            else
                            {
                                if (UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().carObj != null)
                                    GameObject.Destroy(UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().carObj);
                                GameInst<MainUIManager>.Inst.curMission = 2;
                                DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameStart);
                                UIMgr.OpenPanel("Resources/UI/W_GameIn");
                                UIMgr.ClosePanel("Resources/UI/W_CarShop");
                                SetStudyType(StudyType.ChangeCamera);
                                // Both calls run in turn: `ChangeCamera`'s setup executes first,
                                // then `ByeBye` rewrites the dialog and panels, leaving
                                // `curStudyType` at `ByeBye`.
                                SetStudyType(StudyType.ByeBye);

                            }
                        }
                        break;
                    case StudyType.NextMission:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                            SetStudyType(StudyType.ByeBye);
                        }
                        break;
                    case StudyType.ByeBye:
                        GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                        SetStudyType(StudyType.End);
                        break;
                    // Any click on the crash message moves on to pointing at the retry button.
                    case StudyType.Broke:
                        SetStudyType(StudyType.Retry);
                        break;
                    case StudyType.Retry:
                        if (mask.IsRaycastLocationValidd(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
                        {
                            SetStudyType(StudyType.ClickedRetry);
                        }
                       
                        break;
                }
            });
        }
        /// <summary>
        /// Polls the steps that wait on gameplay rather than clicks. Each branch calls
        /// `SetStudyType` once, which changes `curStudyType`, so the branch does not fire again on
        /// later frames.
        /// </summary>
        private void Update()
        {
            switch (curStudyType)
            {
                case StudyType.AccleRun:
                    // The threshold is on the car's world z. At z 74.9 the step holds; at 75.0 it
                    // switches to `Brake`, which stops the car until the brake button is clicked.
                    if (GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.transform.position.z >= 75)
                    {
                        SetStudyType(StudyType.Brake);
                    }
                    break;
                case StudyType.BrakeEnd:
                    // Set up by `BrakeEnd` with brake input -1. The step ends once braking has
                    // brought `curSpeed` to zero or below.
                    if (GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed <= 0)
                    {
                        SetStudyType(StudyType.LookRot);
                    }
                    break;
                case StudyType.LookRot:
                    // Either device tilt or the Horizontal axis counts, so keyboard input can
                    // stand in for shaking the phone. The comparisons are strict, so exactly 0.5
                    // does not advance.
                    if (Input.acceleration.x > 0.5 || Input.acceleration.x < -0.5 
                        || Input.GetAxis("Horizontal") > 0.5 || Input.GetAxis("Horizontal") < -0.5)
                    {
                        SetStudyType(StudyType.LookRotEnd);
                    }

                    break;
            }
        }

        /// <summary>
        /// Public current step. It is read by both the click handler and `Update`, and written only
        /// through `SetStudyType` here.
        /// </summary>
        public StudyType curStudyType;
        AudioSource audioSource;
        /// <summary>
        /// Car speed captured when `Brake` freezes the car, and restored by `BrakeEnd`.
        /// </summary>
        float lastSpeed = 0;
        /// <summary>
        /// Central transition method. It ignores a request for the current step, stops any playing
        /// audio and plays the new step's clip, stores the step, then applies that step's overlay
        /// and panel changes.
        /// </summary>
        public void SetStudyType(StudyType studyType)
        {
            // This guard makes repeated requests harmless; for example, a second click that asks
            // for the step already shown plays nothing.
            if (studyType == curStudyType)
                return;
            Debug.LogError(studyType+"---"+(int)studyType);
            // Throws if `studyClips` is shorter than `(int)studyType + 1`.
            if (studyClips[(int)studyType] != null)
            {
                audioSource.Stop();
                audioSource.PlayOneShot(studyClips[(int)studyType]);
            }
               
            curStudyType = studyType;

            //播放声音
            if (studyClips[(int)studyType] != null)
            {
                audioSource.Stop();
                audioSource.PlayOneShot(studyClips[(int)studyType]);
            }
            // Targeted steps pass the button's `RectTransform` to `mask.OnMaskRectShow`.
            // Untargeted steps call `mask.maskCull(Vector4.zero)` instead.
            switch (curStudyType)
            {
                case StudyType.Welcome:
                    mask.maskCull(Vector4.zero);
                    Meinv01.shakeImage.SetActive(false);
                    // The user name is inserted between rich-text color tags.
                    Meinv01.asideText.text =
                    "<color=#00FFFF>" + DataInst<UserInfo>.Inst.UserName + "</color>同学,您好,\n我叫婷婷,\n欢迎来到跑跑停停世界";
                    break;
                case StudyType.Guide:
                    Meinv01.asideText.text =
 "接下来我将给您讲解游戏引导";
                    break;
                case StudyType.StartGame:
                    //开始按钮 指引
                    RectTransform rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().StartButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    Meinv01.asideText.text =
"请点击右方开始游戏按钮，\n并<color=#FFD700>开始游戏</color>";
                    Meinv01.nextText.gameObject.SetActive(false);

                    // Raises the hand by half the button height scaled by `Screen.width / 1920`. A
                    // 200-high button on a 960-wide screen gives 200 × 960 / 1920 × 0.5 = 50 above
                    // the button's centre.
                    hand.position =
                        new Vector3(rt.position.x,
                        rt.position.y + rt.sizeDelta.y * Screen.width / 1920.0f * 0.5f, rt.position.z);
                    break;
                case StudyType.ChangeCamera:
                    rt = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().CameraButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    Meinv01.asideText.text =
"点击左上角<color=#FFD700>摄像机</color>,可切换视角,\n选择您最舒适的视角进行驾驶";
                    hand.gameObject.SetActive(false);
                    Meinv01.nextText.gameObject.SetActive(true);
                    break;
                case StudyType.Accele:
                    rt = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().AccleButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    // Shifts the dialog 150 left for this step. `Brake` puts it back at (0,0).
                    Meinv01.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 0);
                    Meinv01.asideText.text =
"请点击右方油门按钮，往前跑";
                    Meinv01.nextText.gameObject.SetActive(false);
                    hand.gameObject.SetActive(true);

                    hand.position = rt.position;
                    break;
                case StudyType.AccleRun:
                    mask.gameObject.SetActive(false);
                    Meinv01.gameObject.SetActive(false);
                    hand.gameObject.SetActive(false);
                    break;
                case StudyType.Brake:
                    // Saves the speed, then zeroes speed, input and both `W_GameIn` flags. The car
                    // holds still while the player is asked to press the brake.
                    lastSpeed = GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed;
                    GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed = 0;
                    GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.m_input = 0.0f;
                    // The chained assignment clears `isBrake` first and then `isAccel`, both to
                    // false.
                    UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().isAccel = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().isBrake = false;
                    rt = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().brakeButton.GetComponent<RectTransform>();
                    mask.gameObject.SetActive(true);
                    Meinv01.gameObject.SetActive(true);
                    hand.gameObject.SetActive(true);
                    mask.OnMaskRectShow(rt);
                    Meinv01.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    Meinv01.asideText.text = "请点击左方刹车按钮，减速";
                    hand.position = rt.position;
                    break;
                case StudyType.BrakeEnd:
                    // Restores the saved speed with full brake input. For example, speed 20 saved
                    // at `Brake` resumes at 20 and decelerates until `Update` sees zero.
                    GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed = lastSpeed;
                    GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.m_input = -1;
                    UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().isBrake = true;
                    mask.gameObject.SetActive(false);
                    Meinv01.gameObject.SetActive(false);
                    hand.gameObject.SetActive(false);
                    break;
                case StudyType.LookRot:
                    // Zeroes the car again so it waits stationary while the player shakes or
                    // steers.
                    GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.curSpeed = 0;
                    GameInst<NORNETIA.CurvyMyCarTranslate>.Inst.m_input = 0.0f;
                    UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().isAccel = UIMgr.GetPanel("Resources/UI/W_GameIn").GetComponent<W_GameIn>().isBrake = false;
                    mask.gameObject.SetActive(true);
                    Meinv01.gameObject.SetActive(true);
                    Meinv01.shakeImage.SetActive(true);
                    mask.maskCull(Vector4.zero);
                    Meinv01.asideText.text = "请左右摇晃手机,\n确认周围安全后按油门通过";
                    break;
                // Hides the overlays. No code here leaves this step.
                case StudyType.LookRotEnd:
                    mask.gameObject.SetActive(false);
                    Meinv01.gameObject.SetActive(false);
                    break;
                case StudyType.Success:
                    mask.gameObject.SetActive(true);
                    Meinv01.gameObject.SetActive(true);
                    Meinv01.shakeImage.SetActive(false);
                    Meinv01.nextText.gameObject.SetActive(true);
                    Meinv01.asideText.text = "<color=#FFD700>恭喜您完成首次任务</color>";
                    break;
                case StudyType.Price:
                    rt = UIMgr.GetPanel("Resources/UI/W_GameSuccess").GetComponent<W_GameSuccess>().MoviePrice.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    Meinv01.asideText.text
                        = "这些是您本次获得的<color=#FFD700>奖励</color>";
                    // Resizes the parent of the dialog text to height 200 at y -60 for the short
                    // line. `Garage` restores height 400 at y -81.
                    var imagetran = Meinv01.asideText.transform.parent.GetComponent<RectTransform>();
                    imagetran.SetSizeHeight(200);
                    imagetran.anchoredPosition = new Vector2(imagetran.anchoredPosition.x, -60);
                    break;
                case StudyType.Garage:
                    imagetran = Meinv01.asideText.transform.parent.GetComponent<RectTransform>();
                    imagetran.SetSizeHeight(400);
                    imagetran.anchoredPosition = new Vector2(imagetran.anchoredPosition.x, -81);
                    rt = UIMgr.GetPanel("Resources/UI/W_GameSuccess").GetComponent<W_GameSuccess>().CarButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.gameObject.SetActive(true);
                    hand.position = rt.position;
                    Meinv01.asideText.text
                        = "点击<color=#00FFFF>车库</color>,请进入车库";
                    Meinv01.nextText.gameObject.SetActive(false);
                    break;
                case StudyType.InLottery:
                    // This is also the resume point for stored progress 1, so it opens the shop
                    // itself. The success panel is hidden only when it exists.
                    UIMgr.OpenPanel("Resources/UI/W_CarShop");
                    if (UIMgr.GetPanel("Resources/UI/W_GameSuccess") != null)
                        UIMgr.HidePanel("Resources/UI/W_GameSuccess");
                    mask.maskCull(Vector4.zero);
                    Meinv01.asideText.text
                        = "这里是<color=#00FFFF>车库界面</color>";
                    Meinv01.shakeImage.SetActive(false);
                    hand.gameObject.SetActive(false);
                    Meinv01.nextText.gameObject.SetActive(true);
                    break;
                case StudyType.Lottery:
                    Meinv01.nextText.gameObject.SetActive(false);

                    Meinv01.asideText.text
                        = "请点击打开<color=#00FFFF>抽奖界面</color>";
                    // `kuang` is set to height 260 at y -60 here. `GetCarItem` enlarges it to 400
                    // for the longer text, and `MakeCarStart` shrinks it back.
                    Meinv01.kuang.anchoredPosition = new Vector2(Meinv01.kuang.anchoredPosition.x, -60);
                    Meinv01.kuang.SetSizeHeight(260);
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().lotteryWindowButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.gameObject.SetActive(true);
                    hand.position = rt.position;


                    break;
                case StudyType.ClickLottety:
                    GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                    // The `Lottery` button's rect is read before `SetWindow` switches the shop to
                    // the lottery window.
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().Lottery.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.position = rt.position;
                    Meinv01.asideText.text
                        = "点击<color=#00FFFF>抽奖</color>";
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().SetWindow(W_CarShop.WindowType.Lottery);
                    Meinv01.meinv.SetActive(false);
                    break;
                case StudyType.Lottering:
                    // Hides every overlay while `LotterySuccess` runs on the shop. The card prompt
                    // is written now so it is already in place if the dialog is shown again.
                    hand.gameObject.SetActive(false);
                    mask.gameObject.SetActive(false);
                    Meinv01.gameObject.SetActive(false);
                    Meinv01.asideText.text
                        = "请选择一张<color=#00FFFF>卡牌</color>";

                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().LotterySuccess();
                    break;
                case StudyType.GetCarItem:
                    mask.gameObject.SetActive(true);
                    mask.maskCull(Vector4.zero);
                    Meinv01.gameObject.SetActive(true);
                    Meinv01.meinv.SetActive(true);
                    Meinv01.asideText.text
   = "恭喜您获得新的<color=#00FFFF>汽车卡牌</color>,\n卡牌可用于激活新的车辆或者成为制造新的车辆的所需品";
                    Meinv01.nextText.gameObject.SetActive(true);
                    Meinv01.kuang.SetSizeHeight(400);
                    // Records progress 2 so a later `InitUI` resumes at `MakeCarInit` instead of
                    // replaying the driving lesson.
                    DataInst<UserInfo>.Inst.isStudyCompelet = 2;
                    break;
                case StudyType.MakeCarStart:
                    Meinv01.nextText.gameObject.SetActive(false);
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().garageWindowButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.gameObject.SetActive(true);
                    hand.position = rt.position;
                    Meinv01.asideText.text
                        = "接下来我们<color=#00FFFF>制造一辆新车</color>,\n点击<color=#FFD700>车库</color>按钮,进入车库界面";
                    Meinv01.kuang.SetSizeHeight(260);
                    break;
                case StudyType.MakeCarInit:
                    // Entry for resumed progress, so it opens the shop itself rather than relying
                    // on an earlier step.
                    UIMgr.OpenPanel("Resources/UI/W_CarShop");
                    mask.maskCull(Vector4.zero);
                    Meinv01.asideText.text = "欢迎来到跑跑停停世界,\n接下来我们开始制造车辆吧";
                    Meinv01.shakeImage.SetActive(false);
                    hand.gameObject.SetActive(false);
                    Meinv01.nextText.gameObject.SetActive(true);
                    Meinv01.kuang.anchoredPosition = new Vector2(Meinv01.kuang.anchoredPosition.x, -60);
                    break;
                case StudyType.InGarage:
                    // Switches the shop to its car list and moves `ClickedEffect` onto the garage
                    // button. `RefreshMyCarItems` must run before `GetChild(1)`, and
                    // `carItemParent` then needs at least two children or `GetChild` throws.
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().SetWindow(W_CarShop.WindowType.CarShop);
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().ClickedEffect.rectTransform.position =
                        UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().garageWindowButton.GetComponent<RectTransform>().position;
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().RefreshMyCarItems();
                    Meinv01.asideText.text
                      = "请选择要制造的车辆";
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().carItemParent.GetChild(1).GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.gameObject.SetActive(true);
                    hand.position = rt.position;
                    break;
                case StudyType.SelectCar:
                    GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                    // Selects the car with ID 1 on the player's behalf.
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().ClickCarItem(DataInst<Car>.Inst.GetInfoByID(1));
                    hand.gameObject.SetActive(false);
                    Meinv01.nextText.gameObject.SetActive(true);
                    Meinv01.asideText.text
                      = "然后我们进入到制造间制造此车辆吧!";
                    break;
                case StudyType.ClickMakingWindow:
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().makeCarWindowButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.position = rt.position;
                    hand.gameObject.SetActive(true);
                    Meinv01.nextText.gameObject.SetActive(false);
                    Meinv01.asideText.text
                      = "点击<color=#FFD700>制造间</color>按钮,进入制造间";
                    Meinv01.kuang.SetSizeHeight(260);
                    break;
                case StudyType.ClickMaking:
                    // `ClickMakeWindow` runs before `MakeButton`'s rect is read, so the mask and
                    // hand target the button in the opened window.
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().ClickMakeWindow();
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().MakeButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.position = rt.position;
                    Meinv01.asideText.text
                      = "点击<color=#FFD700>制造</color>按钮,制造车辆";
                    Meinv01.meinv.SetActive(false);
                    break;
                case StudyType.Making:
                    GameInst<SoundManager>.Inst.PlaySound(SoundManager.AudioClips.clickButton, 1.0f);
                    mask.gameObject.SetActive(false);
                    mask.maskCull(Vector4.zero);
                    hand.gameObject.SetActive(false);
                    // Hides the overlays while `ClickMakeButton` runs. Progress 3 matches no case
                    // in `InitUI`, so a reopened panel starts no step.
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().ClickMakeButton();
                    Meinv01.gameObject.SetActive(false);
                    DataInst<UserInfo>.Inst.isStudyCompelet = 3;
                    break;
                case StudyType.GetMakeCar:
                    mask.gameObject.SetActive(true);
                    mask.maskCull(Vector4.zero);
                    Meinv01.gameObject.SetActive(true);
                    Meinv01.meinv.SetActive(true);
                    Meinv01.asideText.text
= "恭喜您再次获得新的<color=#00FFFF>汽车卡牌</color>,\n卡牌可用于激活新的车辆或者成为制造新的车辆的所需品";
                    Meinv01.nextText.gameObject.SetActive(true);
                    Meinv01.kuang.SetSizeHeight(400);
                    break;
                case StudyType.ClickPlay:
                    rt = UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().StartButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.gameObject.SetActive(true);
                    // Uses the same raised hand placement as `StartGame`, over the shop's start
                    // button.
                    hand.position = new Vector3(rt.position.x, rt.position.y + rt.sizeDelta.y * Screen.width / 1920.0f * 0.5f, rt.position.z);
                    Meinv01.asideText.text
   = "接下来我们体验下<color=#FFD700>新车</color>,\n继续闯关吧";
                    Meinv01.nextText.gameObject.SetActive(false);
                    break;
                case StudyType.NextMission:
                    // Calls `ClickStartButton` on the shop, then targets `W_GameSuccess`'s
                    // `NextButton`; that panel must exist by then.
                    UIMgr.GetPanel("Resources/UI/W_CarShop").GetComponent<W_CarShop>().ClickStartButton();
                    rt = UIMgr.GetPanel("Resources/UI/W_GameSuccess").GetComponent<W_GameSuccess>().NextButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    hand.position = rt.position;
                    Meinv01.asideText.text
                      = "点击<color=#FFD700>下一关</color>,进入下一关";
                    Meinv01.meinv.SetActive(false);
                    break;
                case StudyType.ByeBye:
                    // Recentres the dialog, closes the success panel and shows `W_GameIn` in the
                    // `GameStart` state. One more click reaches `End`.
                    Meinv01.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    UIMgr.ClosePanel("Resources/UI/W_GameSuccess");

                    UIMgr.ShowPanel("Resources/UI/W_GameIn");
                    DataInst<UserInfo>.Inst.SetGameState(UserInfo.GameState.GameStart);
                    hand.gameObject.SetActive(false);
                    Meinv01.asideText.text
                      = "好了,教学暂时到这里吧！\n开车系好安全带，注意安全，\n祝您游戏愉快!再见!";
                    Meinv01.nextText.gameObject.SetActive(true);
                    Meinv01.nextText.text
                        = "点击教程结束";
                    Meinv01.meinv.SetActive(true);
                    break;
                case StudyType.End:
                    // Closes this panel; the overlays close with it because they are its children.
                    UIMgr.ClosePanel("Resources/UI/W_Study");
                    break;
                case StudyType.Broke:
                    mask.gameObject.SetActive(true);
                    Meinv01.gameObject.SetActive(true);
                    Meinv01.shakeImage.SetActive(false);
                    Meinv01.nextText.gameObject.SetActive(true);
                    // Uses `+=`, so the dialog moves 200 right relative to its current position.
                    // `ClickedRetry` resets it to zero.
                    Meinv01.GetComponent<RectTransform>().anchoredPosition += new Vector2(200, 0);
                    Meinv01.asideText.text = "很遗憾,您已撞毁,\n请小心驾驶,注意安全";
                    break;
                case StudyType.Retry:
                    Meinv01.nextText.gameObject.SetActive(false);
                    rt = UIMgr.GetPanel("Resources/UI/W_GameOver").GetComponent<W_GameOver>().retryButton.GetComponent<RectTransform>();
                    mask.OnMaskRectShow(rt);
                    Meinv01.asideText.text
                         = "请点击<color=#FFD700>从头开始</color>,\n重新再来吧";
                    hand.gameObject.SetActive(true);
                    hand.position = rt.position;
                    break;
                case StudyType.ClickedRetry:
                    // After `GameContinue`, the nested call runs `Accele`'s setup, which places
                    // the dialog at (-150,0). The following line runs afterwards, so the dialog
                    // ends at (0,0) and `curStudyType` ends at `Accele`.
                    GameInst<MainUIManager>.Inst.GameContinue();
                    SetStudyType(StudyType.Accele);
                    Meinv01.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                    break;
            }
        }

        /// <summary>
        /// Ignores every message; progress here is driven by clicks, polling and direct
        /// `SetStudyType` calls.
        /// </summary>
        protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		/// <summary>
		/// Left empty because the mask's click listener is attached in `InitUI`.
		/// </summary>
		protected override void RegisterUIEvent()
        {
           
        }


        /// <summary>
        /// Adds nothing beyond the base `UIPanel` show behaviour.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
        }

        /// <summary>
        /// Adds nothing beyond the base hide behaviour.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();
        }

        /// <summary>
        /// Adds nothing beyond the base close behaviour.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
        }

        #endregion
        #region 内部函数
        /// <summary>
        /// Writes an info-level log line prefixed with the panel name.
        /// </summary>
        private void ShowLog(string content)
        {
            UnityEngine.Debug.Log("[ W_Study:]" + content);
        }
        #endregion
        /// <summary>
        /// Nothing to clear; the lazily created overlays are children of this panel.
        /// </summary>
        protected override void ClearUIComponents()
        {

        }
        #region 常量
        /// <summary>
        /// Panel name string.
        /// </summary>
        public const string NAME = "W_Study";
        #endregion
    }
}
