/// <summary>
/// The rewarded ad slots; their names key ChuanShanjiaData.chuanshanjiaPlacements.
/// </summary>
public enum ADS
{
    STARTCONTINUE,
    GAMECONTINUE,
    DOUBLE,
    LOTTERY,
    REFRESH,
    ALLLIFE
}
