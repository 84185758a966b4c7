/*
 * Launch tests start the game from empty or prepared PlayerPrefs. They then check what the first
 * frames show: the car shop, the owned cars, and whether the name dialog or the tutorial opens.
 * Each test ends by requiring that the host recorded no exceptions.
 */
using System.Linq;
using QFramework.Example;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchGrantsTheStarterAndAsksForAName()
    {
        Launch();
        // The key is CARCOUNT with the car id appended, so this reads the count of car 0, the car
        // a first launch grants.
        Assert.Equal(1, PlayerPrefs.GetInt(UserInfo.CARCOUNT + 0));
        Assert.StartsWith("FPS:", Text("W_FPS/FpsText"));
        Assert.Equal("我", Panel<W_CarShop>().NameText.text);
        var counts = Panel<W_CarShop>().carItemParent.GetComponentsInChildren<CarItem>().Select(c => c.CarCountText.text);
        // The shop lists three car items in id order, and only the first, car 0, is owned once.
        Assert.Equal(new[] { "1", "0", "0" }, counts);
        Assert.NotNull(Panel<W_CarShop>().carObj);
        Assert.NotNull(Panel<W_SetName>());
        Assert.Null(Panel<W_Study>());
        // A mistyped command answers one error line, and the start goes on.
        foreach (var line in new[] { "wait", "wait abc", "tilt x", "tap", "type W_SetName/OKButton foo" })
        {
            // The pattern accepts exactly one non-empty line closed by a newline, so a reply of
            // two lines or an empty reply fails.
            Assert.Matches("^[^\n]+\n$", Program.Command(line));
        }
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ALaterLaunchOpensTheTutorialAndRestoresTheSavedCar()
    {
        // INIT and a stored cloud object id make the launch count as a later one, so the name
        // dialog stays shut. Owning car 1 and selecting it through USECAR should put its model in
        // the shop.
        PlayerPrefs.SetInt("INIT", 1);
        PlayerPrefs.SetString("BMOBOBJECTID", "abc");
        PlayerPrefs.SetInt(UserInfo.CARCOUNT + 1, 1);
        PlayerPrefs.SetInt(UserInfo.USECAR, 1);
        Launch();
        Assert.Null(Panel<W_SetName>());
        Assert.NotNull(Panel<W_Study>());
        Assert.Equal(1, MainUIManager.car.id);
        Assert.StartsWith("car_xiaolan", Panel<W_CarShop>().carObj.name);

        // A study value of 3 marks the tutorial as finished, so reloading the scene must no longer
        // open W_Study.
        DataInst<UserInfo>.Inst.isStudyCompelet = 3;
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
        Host.Run(0.5f);
        Assert.Null(Panel<W_Study>());
        Assert.Equal(0, Host.ExceptionCount);
    }
}
