/*
 * Maps one row of a Bmob cloud table to typed properties. readFields fills each property from the
 * incoming record, and write puts each one back out under the same key. Score, car and time are
 * kept in three parallel sets (plain, online and speed), plus chengjiu, xing and money counters.
 */
using cn.bmob.io;
using System;

[Serializable]
public class GameScore : BmobTable
{
    /// <summary>
    /// Name of the remote table these rows belong to.
    /// </summary>
    public const string TABLENAME = "PaoPaoTingTing";

    public string playerName
    {
        get;
        set;
    }

    public BmobInt score
    {
        get;
        set;
    }

    public BmobInt useCar
    {
        get;
        set;
    }

    public string useTime
    {
        get;
        set;
    }

    public BmobInt onlineScore
    {
        get;
        set;
    }

    public BmobInt onlineUseCar
    {
        get;
        set;
    }

    public string onlineUseTime
    {
        get;
        set;
    }

    public BmobInt chengjiu
    {
        get;
        set;
    }

    public BmobInt xing
    {
        get;
        set;
    }

    public BmobInt speedScore
    {
        get;
        set;
    }

    public BmobInt speedUseCar
    {
        get;
        set;
    }

    public string speedUseTime
    {
        get;
        set;
    }

    public BmobInt money
    {
        get;
        set;
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        // The key is the lowercase "playername" while the property is playerName; write uses the
        // same key, and both must match the server column.
        playerName = input.getString("playername");
        score = input.getInt("score");
        useCar = input.getInt("useCar");
        useTime = input.getString("useTime");
        onlineScore = input.getInt("onlineScore");
        onlineUseCar = input.getInt("onlineUseCar");
        onlineUseTime = input.getString("onlineUseTime");
        chengjiu = input.getInt("chengjiu");
        xing = input.getInt("xing");
        speedScore = input.getInt("speedScore");
        speedUseCar = input.getInt("speedUseCar");
        speedUseTime = input.getString("speedUseTime");
        money = input.getInt("money");
    }

    public override void write(BmobOutput output, bool all)
    {
        // Base fields go first, as readFields reads them first; all is passed through unchanged.
        base.write(output, all);
        output.Put("playername", playerName);
        output.Put("score", score);
        output.Put("useCar", useCar);
        output.Put("useTime", useTime);
        output.Put("onlineScore", onlineScore);
        output.Put("onlineUseCar", onlineUseCar);
        output.Put("onlineUseTime", onlineUseTime);
        output.Put("chengjiu", chengjiu);
        output.Put("xing", xing);
        output.Put("speedScore", speedScore);
        output.Put("speedUseCar", speedUseCar);
        output.Put("speedUseTime", speedUseTime);
        output.Put("money", money);
    }
}
