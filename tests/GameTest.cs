using System;
using System.Linq;
using System.Reflection;
using QFramework.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene on a freshly reset stand-in, and drives it the way a player does:
/// through the start's typed commands.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        foreach (var type in typeof(UserInfo).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(DataInst<>)))
        {
            type.BaseType.GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        // Singletons kept in statics by the scripts themselves (SoundManager, CarEngineSound, ...).
        foreach (var type in typeof(UserInfo).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsGenericType))
        {
            foreach (var self in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(f => f.FieldType == type))
            {
                self.SetValue(null, null);
            }
        }
        typeof(MainUIManager).GetField("_mCar", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var shopData = typeof(W_CarShop).Assembly.GetType("QFramework.Example.W_CarShopData");
        shopData.GetField("isLottery").SetValue(null, false);
        shopData.GetField("isLotteryInit").SetValue(null, false);
        shopData.GetField("lotteryCount").SetValue(null, 0);
        UserInfo.carsNames.Clear();
        UserInfo.trainsNames.Clear();
        foreach (var holder in typeof(csj.ChuanShanjiaData).GetFields().Where(f => f.FieldType == typeof(csj.ChuanShanjiaData.RewardAdHolder)))
        {
            ((csj.ChuanShanjiaData.RewardAdHolder)holder.GetValue(null)).csjAD = null;
        }
    }

    /// <summary>Starts the game as a launch does; prefs set before it stand for a saved game.</summary>
    protected void Launch()
    {
        Host.RegisterScene("SampleScene", Program.BuildScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        Host.Run(0.5f);
    }

    /// <summary>Runs typed commands; each must be accepted.</summary>
    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Equal("", Program.Command(command));
        }
    }

    protected string Screen => Program.Screen();

    protected static T Panel<T>() where T : QFramework.UIPanel =>
        QFramework.UIMgr.GetPanel("Resources/UI/" + typeof(T).Name) as T;

    protected static string Text(string path) => Program.Find(path).GetComponent<UnityEngine.UI.Text>().text;
}
