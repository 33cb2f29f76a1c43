/*
 * Drives the shop page by pressing its buttons, checking its listing, its closing and both unpaid
 * and paid purchases. Payment.PayOnce makes the next purchase paid. Rewards then fly from
 * RewardShower before the counters and saved coins are checked.
 */
using Bazaar.Poolakey;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static int Flying()
    {
        // Only active children count as reward flights in progress.
        Transform flights = GameObject.Find("RewardShower").transform;
        int count = 0;
        for (int i = 0; i < flights.childCount; i++)
            if (flights.GetChild(i).gameObject.activeSelf) count++;
        return count;
    }

    [Fact]
    public void TheShopListsItsItemsAndClosesWithBack()
    {
        Start.Game();
        Scene.Press("Shop");
        Assert.Equal("150 تومن", Start.Text("Item1/Price"));
        Assert.Equal("2000", Start.Text("Item2/Reward1/Count"));
        Assert.Equal("8", Start.Text("Item2/Reward2/Count"));
        // The second reward slot of Item1 is hidden, while Item2 shows both.
        Assert.False(Start.Find("Item1/Reward2").gameObject.activeSelf);
        Assert.Equal("coins_big", Start.Find("Item2/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(Start.Find("Item2/BestSelling").gameObject.activeSelf);
        Assert.False(Start.Find("Item1/BestSelling").gameObject.activeSelf);
        // The store connection is reported only after a frame has run.
        PlayerLoop.Run(0.1f);
        Assert.Contains("poolakey: connected", Start.log.ToString());

        Scene.Press("ShopBack");
        // Open uses GameObject.Find, which sees only active objects, so a hidden page counts as
        // closed.
        Assert.False(Start.Open("ShopPage"));
    }

    [Fact]
    public void AnUnpaidPurchaseAddsNothing()
    {
        Start.Game();
        Scene.Press("Shop");
        Scene.Press("Buy1");
        PlayerLoop.Run(1);
        Assert.Contains("poolakey: unpaid", Start.log.ToString());
        Assert.Equal("0", Start.Text("Coins"));
        Assert.True(Start.Open("ShopPage"));
    }

    [Fact]
    public void APaidPurchaseIsConsumedAndFliesEachRewardToItsCounter()
    {
        Start.Playing();
        Scene.Press("Pause");
        // Reaching the shop through pause and menu is what puts Game Play at the end of the
        // analytics line.
        Scene.Press("Menu");
        Scene.Press("Shop");
        Payment.PayOnce();
        Scene.Press("Buy2");
        PlayerLoop.Run(0.1f);
        // Twelve flights are active 0.1 seconds after buying; the counters and saved coins are
        // checked one second later.
        Assert.Equal(12, Flying());
        Assert.Contains("analytics: business USD 450000 Gem Pack coins_big Game Play", Start.log.ToString());
        PlayerLoop.Run(1);
        Assert.Equal("2000", Start.Text("Coins"));
        Assert.Equal("8", Start.Text("Gems"));
        Assert.Equal(2000, PlayerPrefs.GetInt("CurrencyCoin"));
    }

    [Fact]
    public void APackageBoughtByNameRunsItsActionOnlyOncePaidAndConsumed()
    {
        Scene scene = Start.Game();
        Scene.Press("Shop");
        bool ran = false;
        scene.shop.Purchuse("remove_ads", () => ran = true);
        PlayerLoop.Run(1);
        Assert.False(ran);

        Payment.PayOnce();
        scene.shop.Purchuse("remove_ads", () => ran = true);
        // Even when paid, the action does not run inside Purchuse; it runs only after a later
        // frame.
        Assert.False(ran);
        PlayerLoop.Run(0.1f);
        Assert.True(ran);
    }
}
