/*
 * Loads sprite atlases from Resources into static fields on first use and returns their sprites by
 * name. It also parses level records from a JSON text asset into a cached list. Level data loads
 * on the first read of LevelList, and getLevelInfo reads through that property, so callers need no
 * separate load step.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.U2D;
using Newtonsoft.Json;
using System.Linq;

public class GameDataMgr : DataInst<GameDataMgr>
{

    public static Sprite GetCarSprite(string spriteName)
    {
        if (_carAtlas == null)
        {
            _carAtlas = Resources.Load("CarSprites") as SpriteAtlas;
        }
        return _carAtlas.GetSprite(spriteName);
    }
    public static Sprite GetCoinsSprite(string spriteName){
        if (_coinsAtlas == null)
        {
            _coinsAtlas = Resources.Load("Coins") as SpriteAtlas;
        }
        return _coinsAtlas.GetSprite(spriteName);
    }
    public static Sprite GetButtonsSprite(string spriteName)
    {
        if (_buttons == null)
        {
            _buttons = Resources.Load("Buttons") as SpriteAtlas;
        }
        return _buttons.GetSprite(spriteName);
    }
    private static SpriteAtlas _carAtlas;
    private static SpriteAtlas _coinsAtlas;
    private static SpriteAtlas _buttons;
    private List<LevelInfo> _levelList = new List<LevelInfo>();
    public List<LevelInfo> LevelList
    {
        get
        {
            // An empty list counts as not yet loaded, so a table with no records is reloaded and
            // reparsed on every access.
            if (_levelList.Count <= 0)
            {
                _levelList = LoadFromJson<LevelInfo>("carthreelevel");
            }
            return _levelList;
        }
    }

    public LevelInfo getLevelInfo(int _id)
    {
        // Returns null when no level has that id; with duplicate ids the first record in file
        // order wins.
        return LevelList.Where(s => s.id == _id).FirstOrDefault();
    }

    public static List<T> LoadFromJson<T>(string tableName)
    {
        TextAsset ta = Resources.Load<TextAsset>(string.Format("{0}", tableName));
        // For text like {\r\n"RECORDS":[...]} this removes the prefix, and the next line drops the
        // final closing brace, leaving the bare array [...].
        string jsonString = ta.text.Replace("{\r\n\"RECORDS\":", "");  
        jsonString = jsonString.Substring(0, jsonString.Length - 1);
        return JsonConvert.DeserializeObject<List<T>>(jsonString);
    }

   

  
}
