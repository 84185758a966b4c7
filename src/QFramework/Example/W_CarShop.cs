/*
 * Runs a Unity garage screen with four tabs: a cloud leaderboard, the owned-car list, a crafting
 * page that turns other cars and coins into the selected car, and a five-card lottery. InitUI
 * builds one item per car, deals the lottery cards and wires every button, while OnShow spawns the
 * model of the car saved under UserInfo.USECAR. SetWindow is the only switch between tabs. Owned
 * counts live in PlayerPrefs under UserInfo.CARCOUNT plus the car id, and every read and write
 * here goes through those keys. The selected car is shared through MainUIManager.car, and lottery
 * state is shared through the static fields of W_CarShopData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using cn.bmob.io;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace QFramework.Example
{
/// <summary>
/// Holds only static fields, so lottery and pick data outlive any one panel instance and survive
/// reopening the screen.
/// </summary>
class W_CarShopData : UIPanelData
{
    /// <summary>
    /// Filled once in InitUI with each car's pR, in CarList order and not sorted.
    /// RefreshLotteryItems passes it to GameTool.Inder to pick every lottery car id.
    /// </summary>
    public static List<int> carItemPr = new List<int>() { };
    /// <summary>
    /// Set to true by LotterySuccess.
    /// </summary>
    public static bool isLottery = false;
    /// <summary>
    /// True right after RefreshLotteryItems deals new ids. LotterySuccess reshuffles the cards only
    /// while it is true and then clears it, so a second LotterySuccess without a refresh keeps the
    /// same card order.
    /// </summary>
    public static bool isLotteryInit = false;
    /// <summary>
    /// The five ids dealt by RefreshLotteryItems. LotterySuccess removes each id as it assigns it
    /// to a card, so the list is empty after a shuffle of five cards.
    /// </summary>
    public static List<int> curlotteryItemCarIDs = new List<int>() { };
    /// <summary>
    /// Reset to 0 whenever new cards are dealt.
    /// </summary>
    public static int lotteryCount = 0;
}
public class W_CarShop : UIPanel
{
    /// <summary>
    /// Builds the car list and the lottery cards, then attaches every button listener. The
    /// listeners are added with AddListener and not cleared first, so each call adds another set.
    /// </summary>
    protected override void InitUI ( IUIData uiData = null )
    {
        // Falls back to empty data so mData is never null after init.
        mData = uiData as W_CarShopData ?? new W_CarShopData ( ) ;
        NameText.text = DataInst<UserInfo>.Inst.UserName ;
        GameInst<MainUIManager>.Inst.mainCarCamera.SetActive ( true ) ;
        // Makes the same call SendMakings uses with a "-" prefixed amount, here with a zero
        // change.
        DataInst<UserInfo>.Inst.myCoin ( "0" ) ;
        SetWindow ( WindowType.CarShop ) ;
        // 排行榜
        SeletText.gameObject.SetActive ( false ) ;

        //汽车组件生成
        if ( W_CarShopData.carItemPr.Count == 0 )
        {
            // The list is only filled while empty, so reopening the panel does not append
            // duplicate entries to the static list.
            foreach ( Car m in DataInst<Car>.Inst.CarList ) W_CarShopData.carItemPr.Add ( m.pR ) ;
        }

        // Items are created in sorts order. RefreshMyCarItems later updates them by child index in
        // the same order, so both places must sort the same way.
        foreach ( var carItem in DataInst<Car>.Inst.CarList.OrderBy ( m => m.sorts ).ToList ( ) )
        {
            GameObject makeCarItemObj = Instantiate(Resources.Load("UI/CarItem")) as GameObject;
            makeCarItemObj.transform . SetParent ( carItemParent . transform , false ) ;
            makeCarItemObj . GetComponent < CarItem > ( ) . carImage . sprite = GameDataMgr . GetCarSprite ( carItem . sprite ) ;
            // Reuses the carCount field as scratch; after the loop it holds the count of the last
            // car in the list.
            carCount = PlayerPrefs . GetInt ( UserInfo . CARCOUNT + carItem . id ) ;
            makeCarItemObj . GetComponent < CarItem > ( ) . CarCountText . text = carCount . ToString ( ) ;
            // A car the player owns none of is tinted black.
            if ( carCount <= 0 )
            {
                makeCarItemObj . GetComponent < CarItem > ( ) . carImage . color = Color . black ;
            }
            makeCarItemObj . GetComponent < CarItem > ( ) . carID = carItem . id ;
            // The car with id 0 never gets the red tip. Every other car shows it when isCanMakeCar
            // finds enough materials for at least one.
            if ( carItem . id != 0 ) makeCarItemObj . GetComponent < CarItem > ( ) . RedTip . gameObject . SetActive ( isCanMakeCar ( carItem ) ) ;
            else makeCarItemObj . GetComponent < CarItem > ( ) . RedTip . gameObject . SetActive ( false ) ;
            // Each pass of the foreach has its own carItem variable, so every button is bound to
            // its own car.
            makeCarItemObj . GetComponent < Button > ( ) . onClick . AddListener (
            ( ) =>
            {
                ClickCarItem ( carItem ) ;
            }
            ) ;
        }


        // Deals five fresh cards each time the panel initialises.
        RefreshLotteryItems ( ) ;
        StartButton . onClick . AddListener (
        ( ) => {
        ClickStartButton ( ) ;
        }
        ) ;
        RankingWindowButton . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            // While the study panel is in its Lottering step, tab buttons do nothing.
            if ( UIMgr.GetPanel ( "Resources/UI/W_Study" ) != null && UIMgr.GetPanel ( "Resources/UI/W_Study" ) . GetComponent < W_Study > ( ) . curStudyType == W_Study . StudyType . Lottering )
            {
                return ;
            }
            SetWindow ( WindowType . Ranking ) ;
            // The board is fetched only while it is empty. A failed query or an empty result adds
            // no rows, so the next click queries again.
            if ( RankingItemParent . childCount == 0 )
            {
                // Asks the "PaoPaoTingTing" table for at most 50 GameScore rows, highest score
                // first.
                BmobUnity bmobUnity = GameInst<MainUIManager>.Inst.GetComponent<BmobUnity> ( ) ; 
                BmobQuery query = new BmobQuery ( ) ;
                //定义默认为降序查询，直接调用OrderByDescending()方法即可。如：
                query . OrderByDescending ( "score" ) ;
                //限制查询数据的条数为50条
                query . Limit ( 50 ) ;
                //执行查询方法
                bmobUnity . Find < GameScore > ( "PaoPaoTingTing" , query , ( resp , exception ) =>
                {
                    // On failure it only logs, and the board stays empty.
                    if ( exception != null )
                    {
                        print ( "查询失败, 失败原因为： " + exception . Message ) ;
                        return ;
                    }
                    // Results arrive sorted, so the counter gives the first row "1.", the second
                    // "2." and so on.
                    int rebackint = 0 ;
                    //查询成功
                    foreach ( GameScore gamescore in resp . results )
                    {
                        rebackint++ ;
                        GameObject RankingItemObj = Instantiate(Resources.Load("UI/RankingItem")) as GameObject;
                        RankingItemObj . transform . SetParent ( RankingItemParent , false ) ;
                        // The RankingItem prefab's children are the rank (0), the player name (1)
                        // and the score (2), in that order.
                        RankingItemObj . transform . GetChild ( 0 ) . GetComponent < Text > ( ) . text = rebackint . ToString ( ) + "." ;
                        RankingItemObj . transform . GetChild ( 1 ) . GetComponent < Text > ( ) . text = gamescore . playerName ;
                        RankingItemObj . transform . GetChild ( 2 ) . GetComponent < Text > ( ) . text = gamescore . score . Get ( ) . ToString ( ) ;
                    }
                }
                 ) ;
            }


        }
        ) ;
        // Switching back to the garage re-reads every count, so changes made by crafting or the
        // lottery show up.
        garageWindowButton . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            if ( UIMgr.GetPanel ( "Resources/UI/W_Study" ) != null && UIMgr.GetPanel ( "Resources/UI/W_Study" ) . GetComponent < W_Study > ( ) . curStudyType == W_Study . StudyType . Lottering )
            {
                return ;
            }
            SetWindow ( WindowType . CarShop ) ;
            ClickedEffect . rectTransform . position = garageWindowButton . GetComponent < RectTransform > ( ) . position ;
            RefreshMyCarItems ( ) ;
        }
        ) ;
        // No click sound here, because ClickMakeWindow plays it.
        makeCarWindowButton . onClick . AddListener (
        ( ) =>
        {
            if ( UIMgr.GetPanel ( "Resources/UI/W_Study" ) != null && UIMgr.GetPanel ( "Resources/UI/W_Study" ) . GetComponent < W_Study > ( ) . curStudyType == W_Study . StudyType . Lottering )
            {
                return ;
            }
            ClickMakeWindow ( ) ;
        }
        ) ;
        lotteryWindowButton . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            if ( UIMgr.GetPanel ( "Resources/UI/W_Study" ) != null && UIMgr.GetPanel ( "Resources/UI/W_Study" ) . GetComponent < W_Study > ( ) . curStudyType == W_Study . StudyType . Lottering )
            {
                return ;
            }
            SetWindow ( WindowType . Lottery ) ;
        }
        ) ;
        // Every card under LotteryItems starts with child 0 shown and child 1 hidden.
        for ( int i = 0 ; i < LotteryItems . childCount ; i++ )
        {
            LotteryItems . GetChild ( i ) . GetChild ( 0 ) . gameObject . SetActive ( true ) ;
            LotteryItems . GetChild ( i ) . GetChild ( 1 ) . gameObject . SetActive ( false ) ;
        }
        Lottery . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            // In the editor (when the platform is not iOS) the ad is skipped and the win path runs
            // at once. On devices this handler only asks AdsTest to show the ad and does not call
            // LotterySuccess itself.
            if ( Platform . IsEditor && ! Platform . IsiOS )
            {
                LotterySuccess ( ) ;
                return ;
            }
            GameInst<AdsTest>.Inst.ShowLottoryAd ( ) ;

        }
        ) ;
        Refresh . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            // Same editor shortcut as the lottery button, here for redealing the cards.
            if ( Platform . IsEditor && ! Platform . IsiOS )
            {
                RefreshSuccess ( ) ;
                return ;
            }
            GameInst<AdsTest>.Inst.ShowRefreshAd ( ) ;
        }
        ) ;
        MakeButton . onClick . AddListener (
        ( ) =>
        {
            ClickMakeButton ( ) ;
        }
        ) ;
        SetNameButton . onClick . AddListener (
        ( ) =>
        {
            // Renaming is blocked while any study panel is open, not only during the Lottering
            // step.
            if ( UIMgr.GetPanel ( "Resources/UI/W_Study" ) != null ) return ;
            UIMgr . OpenPanel ( "Resources/UI/W_SetName" , UILevel . Common ) ;
            // The shop is hidden rather than closed while the name panel is up.
            UIMgr . HidePanel ( "Resources/UI/W_CarShop" ) ;

        }
        ) ;
        VipButton . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            UIMgr . OpenPanel ( "Resources/UI/W_VIP" , UILevel . Common ) ;

        }
        ) ;
    }

    /// <summary>
    /// The car model currently on display. ClickCarItem, OnShow and ClickStartButton destroy it
    /// before replacing it or leaving.
    /// </summary>
    public GameObject carObj ;
    /// <summary>
    /// How many cars the next craft will make. The Less button keeps it at 1 or more, and the Add
    /// button keeps it at canMakeCount or less.
    /// </summary>
    public int makeCount ;
    /// <summary>
    /// Copy of canMakeCount taken in MakeCarRefresh; it is the cap used by the count input field.
    /// </summary>
    private int maxMakeCount ;
    /// <summary>
    /// Scratch count, overwritten by InitUI and ClickCarItem.
    /// </summary>
    private int carCount ;
    /// <summary>
    /// Number of the selected car that current materials allow, the smallest floor(have/need) over
    /// its materials. It is -1 only while MakeCarRefresh is still computing it.
    /// </summary>
    private int canMakeCount ;
    /// <summary>
    /// The in-game car object, hidden while this panel is shown.
    /// </summary>
    GameObject gameCarObj ;
    
    #region 点击角色相应逻辑 

    /// <summary>
    /// Saves the selected car id under USECAR, then picks the next panel from the last game state.
    /// The shown model is destroyed first in every case.
    /// </summary>
    public void ClickStartButton ( )
    {
        GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
        PlayerPrefs . SetInt ( UserInfo . USECAR , MainUIManager . car . id ) ;
        int curMission = GameInst<MainUIManager>.Inst.curMission ;
        //删除当前角色
        if ( carObj != null ) Destroy ( carObj ) ;
        //判断状态
        switch ( DataInst<UserInfo>.Inst .lastGameState )
        {
            case UserInfo . GameState . GameInit:
                // In GameInit, any mission other than 1 opens the continue prompt; mission 1 sets
                // the state to GameStart and opens the in-game panel.
                if ( DataInst<UserInfo>.Inst.lastGameState == UserInfo . GameState . GameInit && curMission != 1 )
                {
                    UIMgr . OpenPanel ( "Resources/UI/W_Continue" , UILevel . Common ) ;    
                }
                else
                {
                    DataInst<UserInfo>.Inst.SetGameState ( UserInfo . GameState . GameStart ) ;
                    UIMgr . OpenPanel ( "Resources/UI/W_GameIn" , UILevel . Common ) ;
                }
                UIMgr . ClosePanel ( "Resources/UI/W_CarShop" ) ;
                break ;
            // After a win or a loss the shop returns to the matching result panel and calls
            // CreateCar. Any other state leaves this panel open.
            case UserInfo . GameState . GameSuccess:
                UIMgr . ClosePanel ( "Resources/UI/W_CarShop" ) ;
                UIMgr . OpenPanel ( "Resources/UI/W_GameSuccess" , UILevel . Common ) ;
                DataInst<UserInfo>.Inst.CreateCar ( ) ;
                break ;
            case UserInfo . GameState . GameEnd:
                UIMgr . ClosePanel ( "Resources/UI/W_CarShop" ) ;
                UIMgr . OpenPanel ( "Resources/UI/W_GameOver" , UILevel . Common ) ;
                DataInst<UserInfo>.Inst.CreateCar ( ) ;
                break ;
        }
    }
    /// <summary>
    /// Shows the clicked car's model from "Car/car_" plus its name and makes it the selected car.
    /// The Start button is shown only if at least one is owned.
    /// </summary>
    public void ClickCarItem ( Car carItem )
    {
        GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
        //所有车辆数量获取
        carCount = PlayerPrefs . GetInt ( UserInfo . CARCOUNT + carItem . id ) ;
        //删除当前角色
        if ( carObj != null ) Destroy ( carObj ) ;
        //加载角色
        carObj = ( GameObject ) Instantiate ( Resources . Load ( "Car/car_" + carItem . name ) ) ;
        // Uses the same -43 degree turn as OnShow, so both ways of showing a car face the same
        // direction.
        carObj.transform.eulerAngles = new Vector3 ( 0 , - 43 , 0 ) ;
        //选中角色
        MainUIManager . car = carItem ;
        //刷新按钮状态
        if ( carCount > 0 )
        {
            StartButton . gameObject . SetActive ( true ) ;
        }
        else
        {
            StartButton . gameObject . SetActive ( false ) ;
        }

    }

    /// <summary>
    /// 制造按钮
    /// </summary>
    public void ClickMakeButton ( )
    {
        // Price is the car's coin string combined with "*" plus makeCount; for example, makeCount
        // 3 passes "*3" to NumberTool.AddOrReduceStrings.
        GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
        string needCoin = NumberTool.AddOrReduceStrings ( MainUIManager . car.coin , "*" + makeCount , 1 ) ;
        // Refuses with a tip when nothing is chosen or the coins returned by IsCanBuy are not
        // enough.
        if( makeCount == 0 || NumberTool.IsCanBuy ( needCoin ) == false )
        {
            W_TextTip textTipPanel = UIMgr . OpenPanel ( "Resources/UI/W_TextTip" , UILevel . AlwayTop ) . GetComponent < W_TextTip > ( ) ;
            textTipPanel.TipText.text = "制造材料或者金币不足" ;
            return ;
        }
        //填装模块 
        UIMgr . OpenPanel ( "Resources/UI/W_Making" , UILevel . AlwayTop ) ;
        // Passes the made amount on to the making panel's shared data.
        W_MakingData . priceCount = makeCount ;
        // Must run before MakeCarRefresh so the material rows and the new cap reflect the counts
        // just spent.
        SendMakings();
        MakeCarRefresh();
        // The selected car now has at least one copy, so it can be started.
        StartButton.gameObject.SetActive(true);
    }
    /// <summary>
    /// 选择制造数量按钮
    /// </summary>
    public void ClickMakeWindow ( )
    {
        GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
        SetWindow ( WindowType . Make ) ;
        MakeCarRefresh ( ) ;
        LessButton . onClick . RemoveAllListeners ( ) ;
        LessButton . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            // The Less button stops at 1; only the input field can bring the count to 0.
            if ( makeCount > 1 )
            {
                makeCount -- ;
                NeedCoinText . text = NumberTool . AddOrReduceStrings ( MainUIManager . car . coin , "*" + makeCount , 1 ) ;
                CountInputField . text = makeCount.ToString( ) ;
            }
        }
        ) ;
        AddButton . onClick . RemoveAllListeners ( ) ;
        AddButton . onClick . AddListener (
        ( ) =>
        {
            GameInst<SoundManager>.Inst.PlaySound ( SoundManager . AudioClips . clickButton , 1f ) ;
            // The Add button stops at the material limit computed by MakeCarRefresh.
            if ( makeCount < canMakeCount )
            {
                makeCount ++ ;
                NeedCoinText . text = NumberTool . AddOrReduceStrings ( MainUIManager . car.coin , "*" + makeCount , 1 ) ;
                CountInputField . text = makeCount.ToString();
            }
        }
        ) ;
        CountInputField . onValueChanged . RemoveAllListeners ( ) ;
        CountInputField . onValueChanged.AddListener (SetCountInputFieldChanged ) ;

    }
    #endregion

    #region 抽奖相关
    /// <summary>
    /// Runs after a lottery ad, or directly in the editor. If the cards were freshly dealt, it
    /// flips each card with SetLottery and gives it an id drawn without replacement from the dealt
    /// ids, then hides both lottery buttons.
    /// </summary>
    public void LotterySuccess ( )
    {
        //点播后重抽
        if ( W_CarShopData . isLotteryInit )
        {
            for ( int i = 0 ; i < LotteryItems.childCount ; i++ )
            {
                LotteryItems . GetChild ( i ) . GetComponent < LotteryItem > ( ) . SetLottery ( ) ;
                // The upper bound is exclusive and shrinks as ids are removed. With five cards,
                // card 0 picks from 5 ids, card 1 from the 4 left, and card 4 takes the last one.
                int value = UnityEngine.Random.Range ( 0 , 5 - i ) ;
                LotteryItems . GetChild ( i ) . GetComponent < LotteryItem > ( ) . carID = W_CarShopData.curlotteryItemCarIDs[value];
                W_CarShopData . curlotteryItemCarIDs . RemoveAt ( value ) ;
            }
            W_CarShopData.isLotteryInit = false ;
        }
            W_CarShopData.isLottery = true;
        Lottery.gameObject.SetActive(false);
        Refresh.gameObject.SetActive(false);
    }
    /// <summary>
    /// Records one more watched ad, then deals a fresh set of cards.
    /// </summary>
    public void RefreshSuccess ( )
    {
        DataInst<UserInfo>.Inst.AddADCount();
        RefreshLotteryItems();
    }
    #endregion
    #region 通用方法
    /// <summary>
    /// Spends materials and coins for makeCount copies of the selected car and adds those copies to
    /// its owned count. No check is made here; ClickMakeButton does its checks before calling it.
    /// </summary>
    private void SendMakings ( )
    {
        //消耗材料 
        foreach ( var m in MainUIManager . car.makings.Split ( ',' ) )
        {
            //1_10,4_9,2_5,3_7
            string[] makings = m.Split('_');
            int carID = int.Parse(makings[0]);
            int needCount = int.Parse(makings[1]);
            // Each "id_count" pair lowers that car's count by count × makeCount; for example,
            // "1_10" with makeCount 2 removes 20 of car 1.
            PlayerPrefs.SetInt(UserInfo.CARCOUNT + carID, PlayerPrefs.GetInt(UserInfo.CARCOUNT + carID) - needCount * makeCount);
        }
        //消耗金币 
        string needCoin = NumberTool.AddOrReduceStrings ( MainUIManager . car.coin , "*" + makeCount , 1 ) ;
        // The "-" prefix makes myCoin subtract the total price.
        DataInst<UserInfo>.Inst.myCoin ( "-" + needCoin ) ;
        //获得汽车
        PlayerPrefs . SetInt ( UserInfo . CARCOUNT + MainUIManager . car.id , PlayerPrefs . GetInt ( UserInfo . CARCOUNT + MainUIManager . car.id ) + makeCount ) ;
    }
    /// <summary>
    /// Rebuilds one material row per "id_count" pair of the selected car, showing have/need. It
    /// then derives canMakeCount and resets the chosen amount and the price display.
    /// </summary>
    private void MakeCarRefresh ( )
    {
        //刷新制造数组
        canMakeCount = -1 ;
        // Old rows are removed first, so switching cars does not leave the previous car's
        // materials behind.
        TransformExtension . DestroyAllChild ( Makings ) ;
        foreach ( var m in MainUIManager . car.makings.Split ( ',' ) )
        {
            //1_10,4_9,2_5,3_7
            GameObject MakingsItemObj = Instantiate(Resources.Load("UI/MakingsItem")) as GameObject;
            MakingsItemObj.transform.SetParent(Makings, false);
            string[] makings = m.Split('_');
            int carID = int.Parse(makings[0]);
            Car car = DataInst<Car>.Inst.GetInfoByID(carID);
            MakingsItemObj.GetComponent<MakingsItem>().makingImage.sprite = GameDataMgr.GetCarSprite(car.sprite);
            int curCount = PlayerPrefs.GetInt(UserInfo.CARCOUNT + carID);
            int needCount = int.Parse(makings[1]);
            MakingsItemObj.GetComponent<MakingsItem>().makingCountText.text = curCount + "/" + needCount;
            // The ratio doubles as the progress fill, which Unity's Image clamps to 0..1, and as
            // the number of crafts this material allows once it is truncated.
            float fillAmount = (float)curCount / needCount;
            MakingsItemObj.GetComponent<MakingsItem>().makingSlider.fillAmount = fillAmount;
            // Keeps the smallest truncated ratio. For "1_10,4_9" with 25 of car 1 and 9 of car 4,
            // the ratios 2.5 and 1.0 give 2 and 1, so canMakeCount is 1.
            if (canMakeCount == -1 || (int)fillAmount < canMakeCount)
            {
                canMakeCount = (int)fillAmount;
            }
        }
        maxMakeCount = canMakeCount ;
        // The chosen amount restarts at 1 when any craft is possible, else at 0.
        if ( maxMakeCount <= 0 ) makeCount = 0 ;
        else makeCount = 1 ;
        CountInputField . text = makeCount.ToString ( ) ;
        string needCoin = NumberTool . AddOrReduceStrings ( MainUIManager . car.coin , "*" + makeCount , 1 ) ;
        NeedCoinText . text = needCoin ;
        // The price turns red when the player cannot pay for the current amount.
        if ( NumberTool . IsCanBuy ( needCoin ) )
        {
            NeedCoinText . color = Color . white ;
        }
        else
        {
            NeedCoinText . color = Color . red ;
        }
    }
    /// <summary>
    /// Uses the same minimum-ratio rule as MakeCarRefresh, but builds no rows and returns whether
    /// at least one copy can be made.
    /// </summary>
    private bool isCanMakeCar ( Car curCar )
    {
        bool result = false ;

        // This local hides the field of the same name, so the garage red tips never change the
        // crafting cap.
        int canMakeCount = -1 ;

        foreach ( var m in curCar.makings.Split ( ',' ) )
        {
            //1_10,4_9,2_5,3_7
            string[] makings = m.Split('_');
            int carID = int.Parse(makings[0]);
            Car car = DataInst<Car>.Inst.GetInfoByID(carID);
            int curCount = PlayerPrefs.GetInt(UserInfo.CARCOUNT + carID);
            int needCount = int.Parse(makings[1]);
            float fillAmount = (float)curCount / needCount;
            if (canMakeCount == -1 || (int)fillAmount < canMakeCount)
            {
                canMakeCount = (int)fillAmount;
            }
        }
        if ( canMakeCount > 0 )
        {
            result = true ;
        }
        else
        {
            result = false ;
        }
        return result ;
    }

    /// <summary>
    /// Updates the existing garage items in place from PlayerPrefs. It relies on child i of
    /// carItemParent having been created for the i-th car in sorts order.
    /// </summary>
    public void RefreshMyCarItems ( )
    {
        List<Car> carInfos = DataInst<Car>.Inst.CarList.OrderBy(m => m.sorts).ToList();

        //当前拥有量
        int count = 0;
        foreach (var carItem in carInfos)
        {
            CarItem carItemCom = carItemParent.GetChild(count).GetComponent<CarItem>();
            int curCarCount = PlayerPrefs.GetInt(UserInfo.CARCOUNT + carItem.id);
            carItemCom.CarCountText.text = curCarCount.ToString();
            if (curCarCount > 0)
            {
                // Owned cars are set back to white here, because InitUI only ever tints items
                // black.
                carItemCom.carImage.color = Color.white;
            }
            else
            {
                carItemCom.carImage.color = Color.black;
            }
            if (carItem.id != 0) carItemCom.RedTip.gameObject.SetActive(isCanMakeCar(carItem));
            else carItemCom.RedTip.gameObject.SetActive(false);
            count++;
        }

    }
    /// <summary>
    /// Deals five cards using GameTool.Inder over carItemPr, turns them back face up with child 0
    /// showing, and marks the set as fresh so the next LotterySuccess shuffles it.
    /// </summary>
    void RefreshLotteryItems ( )
    {
        //制造奖励
        W_CarShopData . curlotteryItemCarIDs = new List<int> ( ) ;
        for ( int i = 0 ; i < 5 ; i++ )
        {
            int carid = 0 ;
            // While a study panel is open, card 0 is given id 0 instead of a random one.
            if ( UIMgr.GetPanel ( "Resources/UI/W_Study" ) == null || i != 0 )
                carid = GameTool . Inder ( W_CarShopData . carItemPr ) ;
            // Clears any rotation left over from a card flip.
            LotteryItems . GetChild ( i ) . localEulerAngles = Vector3 . zero ;
            LotteryItems . GetChild ( i ) . GetChild ( 0 ) . gameObject . SetActive ( true ) ;
            LotteryItems . GetChild ( i ) . GetChild ( 1 ) . gameObject . SetActive ( false ) ;
            LotteryItems . GetChild ( i ) . GetComponent < LotteryItem > ( ) . carID = carid ;
            LotteryItems . GetChild ( i ) . GetChild ( 0 ) . GetComponent < Image > ( ) . sprite = GameDataMgr . GetCarSprite ( DataInst<Car>.Inst . GetInfoByID ( carid ) . sprite ) ;


            W_CarShopData . curlotteryItemCarIDs . Add ( carid ) ;
        }
        W_CarShopData . isLotteryInit = true ;
        W_CarShopData . lotteryCount = 0 ;
        Lottery . gameObject . SetActive ( true ) ;
    }
    /// <summary>
    /// Clamps typed input to 0..maxMakeCount. Writing the clamped text back raises this handler
    /// again with a value that falls in a branch that does not change the text.
    /// </summary>
    private void SetCountInputFieldChanged ( string ChangeVaule )
    {
        // An empty or non-numeric entry counts as 0.
        int.TryParse ( ChangeVaule , out int count ) ;
        if ( count <= 0 )
        {
            CountInputField . text = "0" ;
            makeCount = 0 ;
        }
        else
        {
            // For example, with maxMakeCount 3, typing 7 sets the text to "3" and makeCount to 3.
            if ( count >= maxMakeCount )
            {
                CountInputField . text = maxMakeCount.ToString () ;
                makeCount = maxMakeCount;
            }
            else
            {
                makeCount = count ;
            }
        }
    }
    #endregion




    #region Generate by QFramework Kit, 非必要请勿修改

    public const string NAME = "W_CarShop";
    /// <summary>
    /// The serialized references below are the panel's child widgets. ClearUIComponents sets every
    /// one of them back to null.
    /// </summary>
    [SerializeField]
    public ScrollRect Ranking;
    [SerializeField]
    public RectTransform RankingItemParent;
    [SerializeField]
    public ScrollRect garage;
    [SerializeField]
    public RectTransform carItemParent;
    [SerializeField]
    public Image makeCar;
    [SerializeField]
    public Button LessButton;
    [SerializeField]
    public Button AddButton;
    [SerializeField]
    public InputField CountInputField;
    [SerializeField]
    public Text MaxText;
    [SerializeField]
    public Button MakeButton;
    [SerializeField]
    public Text NeedCoinText;
    [SerializeField]
    public RectTransform Makings;
    [SerializeField]
    public Image lottery;
    [SerializeField]
    public Button Lottery;
    [SerializeField]
    public Button Refresh;
    [SerializeField]
    public RectTransform LotteryItems;
    [SerializeField]
    public Text SeletText;
    [SerializeField]
    public Button RankingWindowButton;
    [SerializeField]
    public Text garageWindowButtonText;
    [SerializeField]
    public Button garageWindowButton;
    [SerializeField]
    public Button lotteryWindowButton;
    [SerializeField]
    public Text lotteryWindowButtonText;
    [SerializeField]
    public Button makeCarWindowButton;
    [SerializeField]
    public Text makeCarWindowButtonText;
    [SerializeField]
    public Image ClickedEffect;
    [SerializeField]
    public Button StartButton;
    [SerializeField]
    public Text CoinCountText;
    [SerializeField]
    public Button SetNameButton;
    [SerializeField]
    public Text NameText;
    [SerializeField]
    public Button VipButton;
    /// <summary>
    /// Each value selects one of the four tab panels and its tab button in SetWindow.
    /// </summary>
    public enum WindowType
    {
        Ranking,
        CarShop,
        Make,
        Lottery,
    }
    protected override void ProcessMsg (int eventId, QMsg msg)
    {
    }

    protected override void RegisterUIEvent()
    {
    }

    /// <summary>
    /// Hides the in-game car while the shop is open, shows the garage tab and spawns the model of
    /// the saved car, with id 0 when none is saved.
    /// </summary>
    protected override void OnShow ( )
    {
        base . OnShow ( ) ;
        if ( GameInst<NORNETIA.CurvyMyCarTranslate>.Inst != null )
        {
            gameCarObj = GameInst<NORNETIA.CurvyMyCarTranslate>.Inst. gameObject ;
            gameCarObj.SetActive( false);
        }
        SetWindow ( WindowType . CarShop ) ;
        if ( carObj != null ) Destroy ( carObj ) ;
        int carID = PlayerPrefs.GetInt ( UserInfo . USECAR , 0 ) ;
        carObj = ( GameObject ) Instantiate ( Resources . Load ( "Car/car_" + DataInst<Car>.Inst .GetInfoByID ( carID). name ) ) ;
        carObj . transform . eulerAngles = new Vector3 ( 0 , - 43 , 0 ) ;
        // The selected car is taken by list position carID, while the model above is looked up by
        // id.
        MainUIManager . car = DataInst<Car>.Inst.CarList [carID] ;
    }
    /// <summary>
    /// Hides all four tab panels and resets every tab button to the "Button" sprite. It then shows
    /// the chosen panel, marks its button with "ButtonDown" and moves ClickedEffect onto that
    /// button.
    /// </summary>
    public void SetWindow(WindowType type)
    {
        Ranking.gameObject.SetActive(false);
        garage.gameObject.SetActive(false);
        makeCar.gameObject.SetActive(false);
        lottery.gameObject.SetActive(false);
        garageWindowButton.GetComponent<Image>().sprite = makeCarWindowButton.GetComponent<Image>().sprite = RankingWindowButton.GetComponent<Image>().sprite = lotteryWindowButton.GetComponent<Image>().sprite = GameDataMgr.GetButtonsSprite("Button");
        switch (type)
        {
            case WindowType.Ranking:
                Ranking.gameObject.SetActive(true);
                // Reparenting with worldPositionStays true keeps the highlight where it was; the
                // next line then snaps it to the button.
                ClickedEffect.transform.SetParent(RankingWindowButton.transform,true);
                ClickedEffect.rectTransform.position = RankingWindowButton.GetComponent<RectTransform>().position;
                RankingWindowButton.GetComponent<Image>().sprite = GameDataMgr.GetButtonsSprite("ButtonDown");
                break;
            case WindowType.CarShop:
                garage.gameObject.SetActive(true);
                ClickedEffect.transform.SetParent(garageWindowButton.transform, true);
                ClickedEffect.rectTransform.position = garageWindowButton.GetComponent<RectTransform>().position;
                garageWindowButton.GetComponent<Image>().sprite = GameDataMgr.GetButtonsSprite("ButtonDown");
                break;
            case WindowType.Make:
                makeCar.gameObject.SetActive(true);
                ClickedEffect.transform.SetParent(makeCarWindowButton.transform, true);
                ClickedEffect.rectTransform.position = makeCarWindowButton.GetComponent<RectTransform>().position;
                makeCarWindowButton.GetComponent<Image>().sprite = GameDataMgr.GetButtonsSprite("ButtonDown");
                break;
            case WindowType.Lottery:
                lottery.gameObject.SetActive(true);
                ClickedEffect.transform.SetParent(lotteryWindowButton.transform, true);
                ClickedEffect.rectTransform.position = lotteryWindowButton.GetComponent<RectTransform>().position;
                lotteryWindowButton.GetComponent<Image>().sprite = GameDataMgr.GetButtonsSprite("ButtonDown");
                break;
        }
    }
    /// <summary>
    /// Brings back the in-game car that OnShow hid.
    /// </summary>
    protected override void OnHide ( )
    {
        base.OnHide();
        if ( GameInst<NORNETIA.CurvyMyCarTranslate>.Inst != null ) GameInst<NORNETIA.CurvyMyCarTranslate>.Inst . gameObject . SetActive ( true ) ;
       
    }
    /// <summary>
    /// Closing also restores the in-game car, the same as hiding.
    /// </summary>
    protected override void OnClose ( )
    {
        base.OnClose();
        if ( GameInst<NORNETIA.CurvyMyCarTranslate>.Inst != null ) GameInst<NORNETIA.CurvyMyCarTranslate>.Inst . gameObject . SetActive ( true ) ;

    }

    /// <summary>
    /// Prints the message with a "[ W_CarShop:]" prefix.
    /// </summary>
    private void ShowLog ( string content )
    {
        print ( "[ W_CarShop:]" + content );
    }

    protected override void ClearUIComponents()
    {
        Ranking = null;
        RankingItemParent = null;
        garage = null;
        carItemParent = null;
        makeCar = null;
        LessButton = null;
        AddButton = null;
        CountInputField = null;
        MaxText = null;
        MakeButton = null;
        NeedCoinText = null;
        Makings = null;
        lottery = null;
        Lottery = null;
        Refresh = null;
        LotteryItems = null;
        SeletText = null;
        RankingWindowButton = null;
        garageWindowButtonText = null;
        garageWindowButton = null;
        lotteryWindowButton = null;
        lotteryWindowButtonText = null;
        makeCarWindowButton = null;
        makeCarWindowButtonText = null;
        ClickedEffect = null;
        StartButton = null;
        CoinCountText = null;
        SetNameButton = null;
        NameText = null;
        VipButton = null;
    }

    /// <summary>
    /// Set in InitUI and never null after it.
    /// </summary>
    private W_CarShopData mData = null;
    #endregion
}
}
