using System;
using System.Linq;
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
        Program.ClearGameState();
    }

    /// <summary>A saved game at that mission, past the name dialog and the tutorial.</summary>
    protected static void SavedGame(int mission = 1)
    {
        PlayerPrefs.SetString("BMOBOBJECTID", "x");
        PlayerPrefs.SetInt(UserInfo.ISSTUDY, 3);
        PlayerPrefs.SetInt(UserInfo.MISSION, mission);
    }

    /// <summary>
    /// Starts the game as a launch does; prefs set before it stand for a saved game. The ad network
    /// is the start's argument (null: none, the code's default), set on the scene's UserCofig
    /// before AdsTest.Start reads it; run: false stops before the first frame.
    /// </summary>
    protected void Launch(AdsTest.ADTYPE? ads = null, bool run = true)
    {
        Program.AdType = ads;
        Host.RegisterScene("SampleScene", Program.BuildScene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        if (run) Host.Run(0.5f);
    }

    /// <summary>Runs frames until done, for 30 seconds of game time at the most.</summary>
    protected static void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 900 && !done(); i++) Host.Frame();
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
