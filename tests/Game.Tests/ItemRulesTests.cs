using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules under the items, money and world jobs that the job tests do not reach.
public class ItemRulesTests : GameTest
{
    /// <summary>
    /// Both scene sets are installed before any test loads a scene, so the shop and forest scenes
    /// can be built.
    /// </summary>
    public ItemRulesTests() { ShopScenes.Install(); WorldScenes.Install(); }

    static gameController GC => Find<gameController>();

    // Menu (inventory prefabs as the inspector gives them, item 4 marked infinite), Play, the HUD's windows.
    static uiController Hospital() => ShopTests.Hospital(inspector: inv =>
    {
        // The entry is copied out, changed and stored back, so the change reaches the list even
        // when its entries are values rather than references.
        var four = inv.inventoryContent[4];
        four.infinityAmount = true;
        inv.inventoryContent[4] = four;
    });

    /// <summary>
    /// Writes the count, then an id and an amount for each slot. For example, Save((0, 1), (4, 1))
    /// writes inv_slot_count=2, inv_slot_0=0, inv_slot_amount_0=1, inv_slot_1=4 and
    /// inv_slot_amount_1=1.
    /// </summary>
    static void Save(params (int id, int amount)[] slots)
    {
        PlayerPrefs.SetInt("inv_slot_count", slots.Length);
        for (int i = 0; i < slots.Length; i++) { PlayerPrefs.SetInt("inv_slot_" + i, slots[i].id); PlayerPrefs.SetInt("inv_slot_amount_" + i, slots[i].amount); }
    }

    // Taking the last one removes the slot, an infinite item stays, a gift stops at maxAmount;
    // the shortened save is what a second start reads (item 28, given at each start, counted up).
    [Fact]
    public void Inventory_LastOneRemoved_InfiniteKept_MaxAmountCap_AcrossAStart()
    {
        Save((0, 1), (4, 1), (3, 50), (7, 50));
        var ui = Hospital();
        var inv = Find<Inventory>();
        // The four saved slots come back in saved order, with item 28 added after them at start.
        Assert.Equal(new[] { 0, 4, 3, 7, 28 }, inv.inventoryList.Select(x => x.id));
        var w = ui.inventoryLayer.GetComponent<uiInventoryController>();
        // The first press takes the only item 0 and removes its slot. Item 4 then sits at index 0,
        // so the second press takes the infinite item, and its slot stays.
        for (int i = 0; i < 2; i++)
        {
            ui.InventoryPressed();
            w.itemButtonClick(0);
            Engine.Frame();
        }
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<GenericItem>().Length);
        // Items 3 and 7 are already at 50, so whatever the gift gives them stops at their
        // maxAmount.
        ui.giftWindowPressed();
        Engine.Frame();
        ui.giftWindow.GetComponent<uiGiftWindow>().openGift();

        Restart();
        Load("Menu", 2);
        // Item 0 is gone, item 4 is still 1, and item 28 reads 2 because it is given once more on
        // this start.
        Assert.Equal(new[] { (4, 1), (3, 50), (7, 50), (28, 2) }, Find<Inventory>().inventoryList.Select(x => (x.id, x.amount)));
    }

    // A gift not yet ready: the ruby button is refused without rubies (no ruby taken, no hour off).
    [Fact]
    public void GiftBox_RubyRefusedWithoutRubies()
    {
        // Saved one hour ago, so an unchanged wait shows 04:59:...; an hour taken off would show
        // 03:59.
        var saved = DateTime.Now.AddHours(-1).ToBinary().ToString();
        PlayerPrefs.SetString("giftLastSavedTime", saved);
        // value1 holds the rubies, which are zero here.
        PlayerPrefs.SetInt("value1", 0);
        var ui = Hospital();
        ui.giftWindowPressed();
        Engine.Frame();
        var g = ui.giftWindow.GetComponent<uiGiftWindow>();
        g.reduceTime();
        Engine.Frame();
        Assert.Contains("04:59:", g.mainWindow.transform.GetChild(2).GetComponent<Text>().text);
        Assert.Equal((0, saved), (GC.rubiesAmount, PlayerPrefs.GetString("giftLastSavedTime")));
    }

    // From the time server: a reward claimed on another day of the same month shows again and pays day 3's 500, staying at day 3.
    [Fact]
    public void DailyReward_ClaimedOnAnotherDay_LoginDayCap()
    {
        var now = DateTime.UtcNow;
        // The claim is on day 1, or on day 2 when today is the 1st, so it is always another day of
        // the current month.
        PlayerPrefs.SetString("lastTimeStamp_0", new DateTime(now.Year, now.Month, now.Day == 1 ? 2 : 1, 12, 0, 0).ToString("r"));
        PlayerPrefs.SetInt("isClosed_0", 1);
        PlayerPrefs.SetInt("loginDays_0", 3);
        Load("Menu");
        Play(1);
        // Polls up to 250 frames of 20 ms, about 5 s, while the real time-server reply arrives.
        for (int i = 0; i < 250 && !GC.isDailyRewardShowed; i++) { System.Threading.Thread.Sleep(20); Engine.Frame(); }
        Assert.True(GC.isDailyRewardShowed);
        Find<uiController>().DailyShow();
        // 2500 is the 2000 starting bits plus 500 for day 3, and the login day does not go past 3.
        Assert.Equal((2500, 3), (GC.bitsAmount, PlayerPrefs.GetInt("loginDays_0")));
    }

    // Item 0 of a category is owned from the start, except in category 3, where item 4 is.
    [Fact]
    public void Furniture_OwnedFromTheStart_Category3Differs()
    {
        Load("Menu");
        Load("LeftLivingRoom");
        Find<uiController>().furShopLayer.SetActive(true);
        Engine.Frame();
        var shop = Find<uiFurshopController>();
        // In category 1 item 0 is owned, so the buy button is hidden. In category 3 it is not
        // owned and item 4 is.
        shop.setCategory(1);
        Assert.False(shop.buyButton.gameObject.activeSelf);
        shop.setCategory(3);
        Assert.True(shop.buyButton.gameObject.activeSelf);
        shop.setItem(4);
        Assert.False(shop.buyButton.gameObject.activeSelf);
    }

    // The axe upgrade is refused when the bits are short of 150 x level.
    [Fact]
    public void Forest_AxeUpgradeRefusedWhenShort()
    {
        // value0 holds the bits. 149 is one short of 150 x level 1.
        PlayerPrefs.SetInt("value0", 149);
        Load("Menu");
        Load("TestMapForest");
        Find<forestWorkController>().axeUpgrade();
        // wWorkAxeLevel defaults to 1 when unset, so a refused upgrade leaves it reading 1.
        Assert.Equal((149, 1), (GC.bitsAmount, PlayerPrefs.GetInt("wWorkAxeLevel", 1)));
    }
}
