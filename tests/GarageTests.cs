/*
 * Exercises the car shop panel: the garage list, the five-card lottery, making cars from other
 * cars, the coin display, GM orders and the VIP level. Start seeds prefs for coins, the saved car
 * and each car id's owned count before launching, so each test begins in the garage. Tests act
 * through typed commands or Host.Tap and read the CarItem, LotteryItem and MakingsItem components.
 * A command that must be refused is checked by its nonempty reply from Program.Command.
 */
using System.Linq;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// Card paths append the 1-based card number, so card 1 is LotteryItem1, which the tests read
    /// as Lots[0].
    /// </summary>
    const string Cards = "W_CarShop/lottery/LotteryItems/LotteryItem";

    static W_CarShop Shop => Panel<W_CarShop>();
    static CarItem[] Items => Shop.carItemParent.GetComponentsInChildren<CarItem>();
    static LotteryItem[] Lots => Shop.LotteryItems.GetComponentsInChildren<LotteryItem>();
    static int Count(int id) => PlayerPrefs.GetInt(UserInfo.CARCOUNT + id);
    static int Ads => PlayerPrefs.GetInt(UserInfo.WATCHADCOUNT);

    /// <summary>A later launch, tutorial done, with these coins, owned counts and saved car.</summary>
    void Start(string coins, int car, params int[] counts)
    {
        SavedGame();
        PlayerPrefs.SetInt("INIT", 1);
        PlayerPrefs.SetString(UserInfo.MYCOIN, coins);
        PlayerPrefs.SetInt(UserInfo.USECAR, car);
        // counts[i] sets the owned count of car id i.
        for (int i = 0; i < counts.Length; i++) PlayerPrefs.SetInt(UserInfo.CARCOUNT + i, counts[i]);
        Launch();
    }

    [Fact]
    public void GarageShowsCountsAndTappingACarSelectsIt()
    {
        Start("0", 0, 1, 0, 0);
        // With counts 1, 0, 0, the unowned cars show black and only car 1 shows its red tip.
        Assert.Equal(new[] { "1", "0", "0" }, Items.Select(c => c.CarCountText.text));
        Assert.Equal(new[] { false, true, true }, Items.Select(c => c.carImage.color == Color.black));
        Assert.Equal(new[] { false, true, false }, Items.Select(c => c.RedTip.gameObject.activeSelf));
        Assert.False(Shop.makeCarWindowButton.gameObject.activeSelf);

        // Tapping the unowned car 2 selects it, loads its model as the single car_ root, and swaps
        // Start for the make button.
        Assert.True(Host.Tap(Items[2].GetComponent<Button>()));
        Host.Frame();
        Assert.Equal(2, MainUIManager.car.id);
        Assert.Single(Host.Roots(), g => g.name.StartsWith("car_"));
        Assert.StartsWith("car_xiaohong", Shop.carObj.name);
        Assert.False(Shop.StartButton.gameObject.activeSelf);
        Assert.True(Shop.makeCarWindowButton.gameObject.activeSelf);

        // The path without a number reaches the first item, the owned car 0, which brings Start
        // back.
        Do("tap W_CarShop/garage/carItemParent/CarItem");
        Assert.Equal(0, MainUIManager.car.id);
        Assert.StartsWith("car_xiaohuang", Shop.carObj.name);
        Assert.True(Shop.StartButton.gameObject.activeSelf);
        Assert.False(Shop.makeCarWindowButton.gameObject.activeSelf);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void ALotteryDrawDealsFlipsAndGrantsTheTappedCar()
    {
        Start("0", 0, 1, 0, 0);
        // Refresh deals five cards whose front sprites match their cars; before a draw, no card
        // can be tapped.
        Do("tap W_CarShop/lotteryWindowButton", "tap W_CarShop/lottery/Refresh");
        var dealt = Lots.Select(l => l.carID).ToArray();
        Assert.Equal(5, dealt.Length);
        Assert.All(Lots, l => Assert.Equal(DataInst<Car>.Inst.GetInfoByID(l.carID).sprite, l.transform.GetChild(0).GetComponent<Image>().sprite.name));
        Assert.NotEqual("", Program.Command("tap " + Cards + "1"));

        Do("tap W_CarShop/lottery/Lottery");
        // Refresh and Lottery each count one watched ad, hence 2.
        Assert.Equal(2, Ads);
        Assert.False(Shop.Lottery.gameObject.activeSelf || Shop.Refresh.gameObject.activeSelf);
        // A draw keeps the dealt cars, though their order may change, and both buttons stay hidden
        // while it runs.
        Assert.Equal(dealt.OrderBy(i => i), Lots.Select(l => l.carID).OrderBy(i => i));
        Assert.NotEqual("", Program.Command("tap " + Cards + "1"));
        Do("wait 3");
        var card = Lots[0];
        // After 3 seconds the first card has turned to 180 degrees, with its back (child 1) shown
        // and its front (child 0) hidden.
        Assert.Equal(180f, card.transform.localEulerAngles.y, 1);
        Assert.True(card.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(card.transform.GetChild(0).gameObject.activeSelf);

        int id = card.carID, before = Count(id);
        // Only the first tap of a draw grants a car: card 2 tapped twice afterwards adds nothing,
        // so one car joins the one already owned.
        Do("tap " + Cards + "1", "tap " + Cards + "2", "tap " + Cards + "2");
        Assert.Equal(before + 1, Count(id));
        Assert.Equal(2, Enumerable.Range(0, 3).Sum(Count));
        Assert.Null(Panel<W_ImageTip>());
        // 2.5 seconds later the card is back at 0 degrees showing its car, the image tip names
        // that car with count 1, and both buttons return.
        Do("wait 2.5");
        Assert.Equal(0f, card.transform.localEulerAngles.y, 1);
        Assert.True(card.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("1", Panel<W_ImageTip>().PirceCountText.text);
        Assert.Equal(DataInst<Car>.Inst.GetInfoByID(id).sprite, Panel<W_ImageTip>().PriceImage.sprite.name);
        Assert.True(Shop.Lottery.gameObject.activeSelf && Shop.Refresh.gameObject.activeSelf);
        Do("tap W_ImageTip/CloseButton");
        Assert.Null(Panel<W_ImageTip>());
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void AfterFiveDrawsOnlyRefreshReturnsAndRefreshDealsByWeight()
    {
        Start("0", 0, 1, 0, 0);
        Do("tap W_CarShop/lotteryWindowButton", "tap W_CarShop/lottery/Lottery", "wait 3");
        for (int i = 1; i <= 5; i++)
        {
            if (i > 1) Do("tap W_CarShop/lottery/Lottery");
            // A card drawn before stays shut in the next draws.
            if (i > 1) Assert.NotEqual("", Program.Command("tap " + Cards + (i - 1)));
            Do("tap " + Cards + i, "wait 2.5", "tap W_ImageTip/CloseButton");
            // Lottery comes back after draws 1 to 4 but not after the fifth, while Refresh comes
            // back after every draw.
            Assert.Equal(i < 5, Shop.Lottery.gameObject.activeSelf);
            Assert.True(Shop.Refresh.gameObject.activeSelf);
        }
        // Five draws of one car each, on top of the one owned car, make 6.
        Assert.Equal(6, Enumerable.Range(0, 3).Sum(Count));

        // Refresh restarts the round: Lottery returns and every card faces front at 0 degrees.
        Do("tap W_CarShop/lottery/Refresh");
        Assert.True(Shop.Lottery.gameObject.activeSelf);
        Assert.All(Lots, l => Assert.Equal(0f, l.transform.localEulerAngles.y));
        var drawn = new int[3];
        // 200 refreshes of five cards give 1000 draws, expected near 600, 300 and 100; the ranges
        // allow 80, 70 and 50 either side.
        for (int i = 0; i < 200; i++)
        {
            Do("tap W_CarShop/lottery/Refresh");
            foreach (var l in Lots) drawn[l.carID]++;
        }
        // pR 600000 : 300000 : 100000 over 1000 cards.
        Assert.InRange(drawn[0], 520, 680);
        Assert.InRange(drawn[1], 230, 370);
        Assert.InRange(drawn[2], 50, 150);
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void MakingSpendsMaterialsAndCoinsAndGrantsTheCars()
    {
        // 1000 coins, saved car 1 and three of car 0: car 1 needs one car 0 (xiaohuang), shown as
        // 3/1 with a full bar.
        Start("1000", 1, 3, 0, 0);
        Do("tap W_CarShop/makeCarWindowButton");
        var item = Shop.Makings.GetComponentsInChildren<MakingsItem>().Single();
        Assert.Equal("xiaohuang", item.makingImage.sprite.name);
        Assert.Equal("3/1", item.makingCountText.text);
        Assert.Equal(1f, item.makingSlider.fillAmount);
        Assert.Equal(1, Shop.makeCount);
        // Add stops at 3, the most the three materials allow, at a cost of 3 × 50 = 150; Less
        // stops at 1.
        Do("tap W_CarShop/makeCar/AddButton", "tap W_CarShop/makeCar/AddButton", "tap W_CarShop/makeCar/AddButton");
        Assert.Equal(3, Shop.makeCount);
        Assert.Equal("150", Shop.NeedCoinText.text);
        Do("tap W_CarShop/makeCar/LessButton", "tap W_CarShop/makeCar/LessButton", "tap W_CarShop/makeCar/LessButton");
        Assert.Equal(1, Shop.makeCount);
        Assert.Equal("50", Shop.NeedCoinText.text);
        // Typed counts are parsed: 2 is taken, text that is not a number followed by empty text
        // leaves the field at 0, and 9 is cut to the maximum of 3.
        Do("type W_CarShop/makeCar/CountInputField 2");
        Assert.Equal(2, Shop.makeCount);
        Do("type W_CarShop/makeCar/CountInputField abc", "type W_CarShop/makeCar/CountInputField ");
        Assert.Equal(("0", 0), (Shop.CountInputField.text, Shop.makeCount));
        Do("type W_CarShop/makeCar/CountInputField 9");
        Assert.Equal("3", Shop.CountInputField.text);
        Assert.Equal(3, Shop.makeCount);

        // Making 3 uses the three car 0 at once and pays 150 of the 1000 coins, leaving 850, while
        // the animation plays.
        Do("tap W_CarShop/makeCar/MakeButton", "wait 0.5");
        var making = Panel<W_Making>();
        Assert.True(making.MakingAni.gameObject.activeSelf);
        Assert.False(making.CarImage.gameObject.activeSelf || making.CloseButton.gameObject.activeSelf);
        Assert.Equal(new[] { 0, 3 }, new[] { Count(0), Count(1) });
        Assert.Equal("850", PlayerPrefs.GetString(UserInfo.MYCOIN));
        Assert.Equal("850", Shop.CoinCountText.text);
        var left = Shop.Makings.GetComponentsInChildren<MakingsItem>().Single();
        Assert.Equal(("0/1", 0f), (left.makingCountText.text, left.makingSlider.fillAmount));
        Assert.Equal(0, Shop.makeCount);
        // After 1.5 more seconds the animation gives way to the made car, shown as xiaolan x3.
        Do("wait 1.5");
        Assert.False(making.MakingAni.gameObject.activeSelf);
        Assert.Equal("xiaolan", making.CarImage.sprite.name);
        Assert.Equal("x3", making.CountText.text);
        Do("tap W_Making/CloseButton");
        Assert.Null(Panel<W_Making>());
        Do("tap W_CarShop/garageWindowButton");
        Assert.Equal(new[] { "0", "3", "0" }, Items.Select(c => c.CarCountText.text));
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void MakeButtonRefusesWhenCoinsOrMaterialsFallShort()
    {
        // 49 coins with car 2 saved: car 2 needs two of car 0 and one of car 1. These show as 1/2
        // and 0/1 with bars of 0.5 and 0, so Add cannot raise the count from 0.
        Start("49", 2, 1, 0, 0);
        Do("tap W_CarShop/makeCarWindowButton", "tap W_CarShop/makeCar/AddButton");
        var items = Shop.Makings.GetComponentsInChildren<MakingsItem>();
        Assert.Equal(new[] { "1/2", "0/1" }, items.Select(m => m.makingCountText.text));
        Assert.Equal(new[] { 0.5f, 0f }, items.Select(m => m.makingSlider.fillAmount));
        Assert.Equal(0, Shop.makeCount);
        Do("tap W_CarShop/makeCar/MakeButton");
        Assert.Equal("制造材料或者金币不足", Panel<W_TextTip>().TipText.text);

        // Car 1 has its materials but 49 coins are short of 50.
        Do("tap W_TextTip/CloseButton", "tap W_CarShop/garageWindowButton");
        Assert.True(Host.Tap(Items[1].GetComponent<Button>()));
        Do("tap W_CarShop/makeCarWindowButton");
        Assert.Equal(1, Shop.makeCount);
        // Car 1 can be made once from its material, but its 50-coin cost shows red against 49
        // coins and Make is refused.
        Assert.Equal(Color.red, Shop.NeedCoinText.color);
        Do("tap W_CarShop/makeCar/MakeButton");
        Assert.NotNull(Panel<W_TextTip>());
        Do("tap W_TextTip/CloseButton", "type W_CarShop/makeCar/CountInputField 0");
        // myCoin("1") raises the coins from 49 to 50, as the 0 balance after the 50-coin make
        // below shows; a count of 0 is refused even so.
        DataInst<UserInfo>.Inst.myCoin("1");
        Do("tap W_CarShop/makeCar/MakeButton");
        Assert.NotNull(Panel<W_TextTip>());
        Assert.Null(Panel<W_Making>());
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Count(0), Count(1), Count(2) });

        // Exactly the price is enough.
        Do("tap W_TextTip/CloseButton", "tap W_CarShop/makeCarWindowButton", "tap W_CarShop/makeCar/MakeButton");
        Assert.NotNull(Panel<W_Making>());
        Assert.Null(Panel<W_TextTip>());
        Assert.Equal("0", PlayerPrefs.GetString(UserInfo.MYCOIN));
        // The reopened window counts 1 again, and the make spends car 0 and all 50 coins.
        Assert.Equal(new[] { 0, 1 }, new[] { Count(0), Count(1) });
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void CoinsShowFormattedAndGmOrdersFillTheGarage()
    {
        Start("12345", 0, 1, 0, 0);
        // 12345 shows as 1.234 with the 万 unit, cut to three decimals.
        Assert.Equal("1.234万", Shop.CoinCountText.text);
        // GetMoney adds 100000000000, so 100000012345 shows as 1000.000 with the 亿 unit.
        GameInst<GMOrder>.Inst.GetMoney();
        Assert.Equal("1000.000亿", Shop.CoinCountText.text);
        Assert.Equal("100000012345", PlayerPrefs.GetString(UserInfo.MYCOIN));
        // GetAllCar leaves every car at count 1 and white, yet the red tip stays on car 1 only.
        GameInst<GMOrder>.Inst.GetAllCar();
        Do("tap W_CarShop/garageWindowButton");
        Assert.All(Items, c => Assert.Equal("1", c.CarCountText.text));
        Assert.All(Items, c => Assert.Equal(Color.white, c.carImage.color));
        Assert.Equal(new[] { false, true, false }, Items.Select(c => c.RedTip.gameObject.activeSelf));
        Assert.Equal(0, Host.ExceptionCount);
    }

    [Fact]
    public void VipLevelFollowsWatchedAdsAndTheFifthAndTwentiethAdSayIt()
    {
        Start("0", 0, 1, 0, 0);
        Do("tap W_CarShop/VipButton");
        Assert.StartsWith("VIP0", Panel<W_VIP>().VipText.text);
        Do("tap W_VIP/CloseButton", "tap W_CarShop/lotteryWindowButton");
        Assert.Null(Panel<W_VIP>());
        // Each Refresh counts one ad; the tip appears only at the 5th and 20th ads, and the VIP
        // panel then reads VIP1 and VIP2.
        for (int i = 1; i <= 20; i++)
        {
            Do("tap W_CarShop/lottery/Refresh");
            Assert.Equal(i == 5 || i == 20, Panel<W_TextTip>() != null);
            if (i == 5) Assert.Equal("恭喜您,您已观看5次广告提升为VIP1,增加一条生命", Text("W_TextTip/TipText"));
            if (i == 20) Assert.Equal("恭喜您,您已观看20次广告提升为VIP2,增加一条生命", Text("W_TextTip/TipText"));
            if (i == 5 || i == 20) Do("tap W_TextTip/CloseButton", "tap W_CarShop/VipButton");
            if (i == 5) Assert.StartsWith("VIP1", Panel<W_VIP>().VipText.text);
            if (i == 20) Assert.StartsWith("VIP2", Panel<W_VIP>().VipText.text);
            // The VIP panel is closed after the fifth ad so the Refresh taps can go on; after the
            // twentieth it is left open.
            if (i == 5) Do("tap W_VIP/CloseButton");
        }
        Assert.Equal(20, Ads);
        Assert.Equal(0, Host.ExceptionCount);
    }
}
