/// <summary>
/// Input mode of PassionSpeedMgrData.useKeyboard; no mode is used yet.
/// </summary>
public enum ActionType
{
}
