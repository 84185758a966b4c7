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
