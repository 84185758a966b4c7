/*
 * Holds build-wide choices (distribution channel, ad source type, brand flag) on a singleton set
 * in Awake, and starts the analytics logger with the channel name.
 */
using UnityEngine;

/// <summary>
/// UserCofig  控制器更换，广告源更换
/// </summary>
public class UserCofig : GameInst<UserCofig>
{
    /// <summary>
    /// This is assigned in Awake, so GetInst returns null until an instance has awoken.
    /// </summary>
    private static UserCofig inst;

    public static UserCofig GetInst()
    {
        return inst;
    }

    public static string serverVersion = "1.2.14";
    private void Awake()
    {
        inst = this;
    }

    public AnalyticsInit.QUDAO curQudao = AnalyticsInit.QUDAO._4399;
    public AdsTest.ADTYPE curADType = AdsTest.ADTYPE.ANYSDK_YOMOB;

    public bool isBrand = true;//是否是品牌 决定是否创建解锁限时礼包

    void Start()
    {
        Tianti.AppLogger.init("YOUR_TIANTI_APP_KEY",curQudao.ToString());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
