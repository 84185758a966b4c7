/*
 * Name and ranking tests drive the name dialog and the leaderboard tab through typed and tapped
 * commands. They check the stored user name, the cloud object id kept in UserInfo, the error line
 * and the ranking rows. Other players' rows are written straight into the "PaoPaoTingTing" table
 * through the scene's BmobUnity component, so the game's own queries can find them. A lost network
 * is simulated by setting Application.internetReachability, and the 0.2 s waits come after each
 * cloud request before anything is asserted.
 */
using System.Linq;
using cn.bmob.api;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NameAndRankingTests : GameTest
{
    /// <summary>
    /// The cloud client is the BmobUnity component on the same object as the MainUIManager
    /// singleton.
    /// </summary>
    static BmobUnity Cloud => GameInst<MainUIManager>.Inst.GetComponent<BmobUnity>();

    // Other players' rows, put in the cloud table before the test plays.
    static void AddRows(params (string name, int score)[] rows)
    {
        // Each create asserts that its callback carries no error, and one frame is advanced once
        // all rows are sent.
        foreach (var (name, score) in rows)
        {
            Cloud.Create("PaoPaoTingTing", new GameScore { playerName = name, score = score }, (r, e) => Assert.Null(e));
        }
        Host.Frame();
    }

    /// <summary>
    /// A row joins the texts of its first three children with spaces: rank, name and score. For
    /// example, Ann with 7 at the top reads "1. Ann 7".
    /// </summary>
    static string[] RankingRows() =>
        Enumerable.Range(0, Panel<W_CarShop>().RankingItemParent.childCount).Select(i => Panel<W_CarShop>().RankingItemParent.GetChild(i))
            .Select(r => string.Join(" ", Enumerable.Range(0, 3).Select(i => r.GetChild(i).GetComponent<Text>().text))).ToArray();

    /// <summary>
    /// A hidden error text counts as "", so a stale message left in an inactive label does not fail
    /// the checks.
    /// </summary>
    string Error => Panel<W_SetName>().ErrorText.gameObject.activeSelf ? Panel<W_SetName>().ErrorText.text : "";

    [Fact]
    public void AFirstNameCreatesTheCloudRowAndOkOpensTheShopAndTutorial()
    {
        Launch();
        // Typing alone submits the name: with no tap on OK, the name is stored, shown in the shop
        // and given a cloud row id.
        Do("type W_SetName/NamenInputField Tom", "wait 0.2");
        Assert.Equal("Tom", DataInst<UserInfo>.Inst.UserName);
        Assert.Equal("Tom", Panel<W_CarShop>().NameText.text);
        Assert.NotEqual("", DataInst<UserInfo>.Inst.BmobObjectID);
        Assert.Equal("", Error);

        Do("tap W_SetName/OKButton");
        Assert.Null(Panel<W_SetName>());
        Assert.True(Panel<W_CarShop>().gameObject.activeSelf);
        Assert.NotNull(Panel<W_Study>());
        // The tutorial's mask takes the tap meant for the name button.
        Do("tap W_CarShop/SetNameButton");
        Assert.Null(Panel<W_SetName>());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void RejectedNamesSayWhyAndChangeNothing()
    {
        Launch();
        // The existing row named Ann is what makes the later choice of "Ann" a duplicate.
        AddRows(("Ann", 5));

        Do("type W_SetName/NamenInputField ");
        Assert.Equal("名字不能空", Error);

        // Both names are refused with the same message, and the input field is left empty
        // afterwards.
        Do("type W_SetName/NamenInputField 小白痴");
        Assert.Equal("改名失败，包含敏感词", Error);
        Do("type W_SetName/NamenInputField Badminton");
        Assert.Equal("改名失败，包含敏感词", Error);
        Assert.Equal("", Panel<W_SetName>().NamenInputField.text);

        // Reachability is switched off for this one submission only and restored straight after,
        // so later names reach the cloud again.
        Application.internetReachability = NetworkReachability.NotReachable;
        Do("type W_SetName/NamenInputField Bob", "wait 0.2");
        Assert.Equal("改名失败，没有网络", Error);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;

        // The duplicate check finds the Ann row added at the start of the test.
        Do("type W_SetName/NamenInputField Ann", "wait 0.2");
        Assert.Equal("改名失败，用户名已存在", Error);
        Assert.Equal("", Panel<W_SetName>().NamenInputField.text);

        // After every rejection, the stored name stays at the default "我", the shop label still
        // matches it, and no cloud id has been saved.
        Assert.Equal("我", DataInst<UserInfo>.Inst.UserName);
        Assert.Equal("我", Panel<W_CarShop>().NameText.text);
        Assert.Equal("", DataInst<UserInfo>.Inst.BmobObjectID);

        // OK with the field emptied by the rejections keeps the dialog open.
        Do("tap W_SetName/OKButton");
        Assert.NotNull(Panel<W_SetName>());
        Assert.Equal("名字不能空", Error);

        // A later good name still goes through.
        Do("type W_SetName/NamenInputField Bob", "wait 0.2");
        Assert.Equal("Bob", DataInst<UserInfo>.Inst.UserName);
        Assert.Equal("", Error);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void RenamingASavedPlayerUpdatesTheRowAndAnUnknownIdIsForgotten()
    {
        // The saved id "ghost" names no row in the table, and ISSTUDY 3 marks the tutorial as
        // done. This launch therefore opens neither the name dialog nor the tutorial.
        PlayerPrefs.SetInt("INIT", 1);
        PlayerPrefs.SetString("BMOBOBJECTID", "ghost");
        PlayerPrefs.SetInt(UserInfo.ISSTUDY, 3);
        Launch();
        Assert.Null(Panel<W_SetName>());
        AddRows(("Ann", 7));

        // Opening the dialog from the shop hides the shop until the dialog closes.
        Do("tap W_CarShop/SetNameButton");
        Assert.NotNull(Panel<W_SetName>());
        Assert.False(Panel<W_CarShop>().gameObject.activeSelf);

        // The cloud has no row "ghost": the update fails and the id is dropped.
        Do("type W_SetName/NamenInputField Tom", "wait 0.2");
        // A failed update clears the stored id, so the next name is treated as new and creates a
        // row.
        Assert.Equal("服务器连接失败", Error);
        Assert.Equal("", DataInst<UserInfo>.Inst.BmobObjectID);
        // The failed save puts the names back.
        Assert.Equal(("我", "我", ""), (DataInst<UserInfo>.Inst.UserName, Panel<W_CarShop>().NameText.text, Panel<W_SetName>().NamenInputField.text));

        // So the next name creates a row, and the one after renames that same row.
        Do("type W_SetName/NamenInputField Tim", "wait 0.2");
        // The id of the freshly created row is kept so the test can check that the rename after it
        // reuses the same row.
        string id = DataInst<UserInfo>.Inst.BmobObjectID;
        Assert.NotEqual("", id);
        Do("type W_SetName/NamenInputField Max", "wait 0.2");
        Assert.Equal(id, DataInst<UserInfo>.Inst.BmobObjectID);
        Assert.Equal("", Error);
        Assert.Equal("Max", DataInst<UserInfo>.Inst.UserName);

        // Cancel closes the dialog and brings the shop back; the tutorial is done, so no W_Study.
        Do("tap W_SetName/CancelButton");
        Assert.Null(Panel<W_SetName>());
        Assert.True(Panel<W_CarShop>().gameObject.activeSelf);
        Assert.Equal("Max", Panel<W_CarShop>().NameText.text);
        Assert.Null(Panel<W_Study>());

        Do("tap W_CarShop/RankingWindowButton", "wait 0.2");
        // Rows are ordered by score, highest first. Max's row shows 0 and follows Ann's 7.
        Assert.Equal(new[] { "1. Ann 7", "2. Max 0" }, RankingRows());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void CancelDuringTheFirstLaunchOpensTheTutorial()
    {
        Launch();
        Do("tap W_SetName/CancelButton");
        Assert.Null(Panel<W_SetName>());
        Assert.NotNull(Panel<W_CarShop>());
        Assert.NotNull(Panel<W_Study>());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void TheLeaderboardListsTheFiftyBestOnceBestFirst()
    {
        SavedGame();
        Launch();
        // 52 rows in a shuffled score order.
        AddRows(Enumerable.Range(0, 52).Select(i => ("P" + (i * 37 % 52), i * 37 % 52)).ToArray());

        Do("tap W_CarShop/RankingWindowButton", "wait 0.2");
        var rows = RankingRows();
        // The scores i*37 mod 52 cover each of 0 to 51 exactly once, because 37 and 52 share no
        // factor; for example, i=2 gives 74 mod 52 = 22. Only the 50 best are listed, so P1 and P0
        // fall off and the last row is P2.
        Assert.Equal(50, rows.Length);
        Assert.Equal("1. P51 51", rows[0]);
        Assert.Equal("2. P50 50", rows[1]);
        Assert.Equal("50. P2 2", rows[49]);
        Assert.Contains("排行榜", Screen);

        // Coming back to the tab shows the same rows without asking again.
        AddRows(("Top", 99));
        // The row with 99 added after the first query is missing, which shows that the earlier
        // result is reused.
        Do("tap W_CarShop/garageWindowButton", "tap W_CarShop/RankingWindowButton", "wait 0.2");
        Assert.Equal(rows, RankingRows());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ALeaderboardQueryThatFailsKeepsTheShopAndAsksAgainNextTime()
    {
        SavedGame();
        Launch();
        Application.internetReachability = NetworkReachability.NotReachable;
        // With no network the query fails. The shop stays open and the ranking list stays empty.
        Do("tap W_CarShop/RankingWindowButton", "wait 0.2");
        Assert.True(Panel<W_CarShop>().gameObject.activeSelf);
        Assert.Empty(RankingRows());
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        AddRows(("Ann", 7));
        // After the failure, returning to the tab queries again and now finds Ann.
        Do("tap W_CarShop/garageWindowButton", "tap W_CarShop/RankingWindowButton", "wait 0.2");
        Assert.Equal(new[] { "1. Ann 7" }, RankingRows());
        Assert.Equal(0, Host.ExceptionCount);
    }
}
