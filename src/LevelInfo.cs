using Newtonsoft.Json;
/// <summary>
/// Field names must match the keys in the level table JSON.
/// </summary>
public class LevelInfo
{
  public int id; //id
  public int mapId; //地图id
  public string mapName; //地图名字
  public string mapSprite; //地图图片
  public string aiList; //ai列表
  public int carPowerMax; //ai最高Power
  public int carPowerMin; //ai最低Power


}
