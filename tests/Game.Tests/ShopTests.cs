/*
 * xUnit tests that drive the shop, inventory, feeding, gift, daily-reward, rate-us and ad features
 * through the game's own scripts inside the host engine. Each test loads scenes by name, and
 * ShopScenes fills in the objects those scenes would hold. The tests then call the scripts'
 * handlers directly and advance time with Engine.Frame or Engine.Frames. Results are checked
 * through gameController's money fields, Inventory, component state and the PlayerPrefs keys the
 * scripts save under. Hospital and HospitalAt share the way into the hospital. SaveInventory
 * writes a save that the scene reads on load, so it must run before Hospital.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test registers the shop builders again.
    /// </summary>
    public ShopTests() => ShopScenes.Install();

    /// <summary>
    /// Looked up on each use, so it follows whichever gameController the loaded scene has.
    /// </summary>
    static gameController GC => Find<gameController>();
    /// <summary>
    /// The number of visible buttons, which is how many slots the current page shows.
    /// </summary>
    static int Active(Button[] b) => b.Count(x => x.gameObject.activeSelf);

    // Menu (with the inventory's spawn prefabs and the rate-us timer's delay), Play, and the HUD's windows in the hospital.
    internal static uiController Hospital(int rateDelay = 300, System.Action<Inventory> inspector = null)
    {
        SceneManager.LoadScene("Menu");
        // The prefabs and the optional inspector change are applied before any frame runs, so the
        // scene's scripts already see them.
        ShopScenes.Items(Find<Inventory>());
        inspector?.Invoke(Find<Inventory>());
        // The rate-us event is timerController's first event. Its delay defaults to 300, and J31
        // passes 10 so the window shows within 200 frames.
        Find<timerController>().events[0].delay = rateDelay;
        Engine.Frames(10);
        Play();
        var ui = Find<uiController>();
        ShopScenes.Windows(ui);
        // One frame lets the newly added window components run before the test acts.
        Engine.Frame();
        return ui;
    }

    // A save holding the 20 items of categories 0 and 1 (3 of each) and item 2.
    static void SaveInventory()
    {
        // The filter i % 4 < 2 keeps 0, 1, 4, 5, … 36, 37, which is 20 IDs. Appending 2 makes a
        // 21st, so slots 0-20 are saved, each with amount 3.
        var ids = Enumerable.Range(0, 40).Where(i => i % 4 < 2).Append(2).ToArray();
        PlayerPrefs.SetInt("inv_slot_count", ids.Length);
        for (int i = 0; i < ids.Length; i++) { PlayerPrefs.SetInt("inv_slot_" + i, ids[i]); PlayerPrefs.SetInt("inv_slot_amount_" + i, 3); }
    }

    // The HUD's inventory button, then a tap on slot `button` of category group `group`.
    static void Take(uiController ui, int group, int button)
    {
        // The inventory is opened before a group is chosen. The frame after the tap lets the
        // spawned item start.
        ui.InventoryPressed();
        var w = ui.inventoryLayer.GetComponent<uiInventoryController>();
        w.setCategoryGroup(group);
        w.itemButtonClick(button);
        Engine.Frame();
    }

    [Fact]
    public void J25_InventoryPagesCategoriesAndSpawn()
    {
        SaveInventory();
        // Slots 18 and 19 now hold IDs 3 and 6 instead of 36 and 37. With slot 20's ID 2, the
        // asserts below expect these three in group 1, leaving exactly 18 in group 0.
        PlayerPrefs.SetInt("inv_slot_18", 3);
        PlayerPrefs.SetInt("inv_slot_19", 6);
        var ui = Hospital();
        ui.InventoryPressed();
        var w = ui.inventoryLayer.GetComponent<uiInventoryController>();
        Assert.Equal(18, Active(w.buttons));
        // Child 0 of a slot is its Text, which shows the amount of 3 saved for every slot.
        Assert.Equal("3", w.buttons[0].transform.GetChild(0).GetComponent<Text>().text);
        // Exactly one full page: no empty page after it.
        w.nextPage();
        Assert.Equal(18, Active(w.buttons));
        w.setCategoryGroup(1);
        Assert.Equal(3, Active(w.buttons));
        // By the asserts, button 1 of group 1 is slot 19 (ID 6). Tapping it closes the inventory,
        // spawns one item and saves the amount as 3 − 1 = 2.
        w.itemButtonClick(1);
        Engine.Frame();
        Assert.False(ui.inventoryLayer.activeSelf);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GenericItem>());
        Assert.Equal((6, 2), (PlayerPrefs.GetInt("inv_slot_19"), PlayerPrefs.GetInt("inv_slot_amount_19")));
    }

    [Fact]
    public void J26_FeedingFoodCureAndBottle()
    {
        SaveInventory();
        // Slot 20 becomes ID 22, which Items turns into the Aspirin medicine (Cures[22 - 21]).
        PlayerPrefs.SetInt("inv_slot_20", 22);
        var ui = Hospital();
        var pc = UnityEngine.Object.FindObjectsOfType<ponyController>()[0];
        // This BoxCollider2D is handed to the items as the other collider in their trigger
        // messages.
        var mouth = pc.transform.Find("Armature/Body Layer/Head/Face/Jaw/Mouth Collider").gameObject.AddComponent<BoxCollider2D>();
        GameObject Feed(int group, int button)
        {
            Take(ui, group, button);
            var item = UnityEngine.Object.FindObjectOfType<GenericItem>().gameObject;
            item.SendMessage("OnTriggerEnter2D", mouth);
            // Trigger messages are sent by hand, one stay message per frame for up to 400 frames.
            // The loop ends once the item is destroyed, which Unity's null comparison reports, so
            // a null result means eating finished.
            for (int i = 0; i < 400 && item != null; i++) { item.SendMessage("OnTriggerStay2D", mouth); Engine.Frame(); }
            return item;
        }
        // Starting both values at 10 makes one food item's effect easy to measure, because each
        // value ends between 84 and 85.
        pc.currentPonyState.foodValue = pc.currentPonyState.moodValue = 10f;
        Assert.True(Feed(0, 0) == null);
        Assert.InRange(pc.currentPonyState.foodValue, 84f, 85f);
        Assert.InRange(pc.currentPonyState.moodValue, 84f, 85f);

        // Group 1 button 0 is the cure in slot 20, and its two doses become the Aspirin cure
        // amount.
        Assert.True(Feed(1, 0) == null);
        Assert.Equal(2, pc.healthStats.cureList.Single(c => c.cureName == "Aspirin").cureAmount);

        // The mount is added to a pony that already exists. One frame lets the new bottle start
        // before it is used.
        ShopScenes.BottleMount(pc);
        var bottle = ShopScenes.Bottle();
        Engine.Frame();
        pc.currentPonyState.waterValue = 50f;
        // Touching the mouth and then releasing the bottle starts drinking, which enables the
        // mask.
        bottle.SendMessage("OnTriggerEnter2D", mouth);
        bottle.SendMessage("OnMouseUp");
        var mask = pc.transform.Find("Body/Body Layer/Head/Head Layer/Mouth Base/Mouth/Mouth Mask").GetComponent<SpriteMask>();
        Assert.True(mask.enabled);
        // After 120 frames, water has risen from 50 to about 55, the mask is off again and the
        // bottle has no owner.
        Engine.Frames(120);
        Assert.InRange(pc.currentPonyState.waterValue, 54.5f, 55.1f);
        Assert.False(mask.enabled);
        Assert.Null(bottle.owner);
    }

    [Fact]
    public void J27_FoodShopBuysAndLeaves()
    {
        Load("Menu");
        Load("Construction_FoodShop");
        var s = Find<foodShopController>();
        // Item 0 costs 30, so 2000 bits become 1970 and its bought count (child 3) reads 1.
        s.buttonPress(0);
        Assert.Equal(1970, GC.bitsAmount);
        Assert.Equal("1970", s.moneyLabel[0].text);
        Assert.Equal("1", s.uiItemList[0].transform.GetChild(3).GetComponent<Text>().text);
        // Item 2 costs 5000, more than the 1970 held, so nothing is bought and its count stays 0.
        s.buttonPress(2);
        // Fifty-one presses of the 1-bit item end at a count of 50 and bits of 1970 − 50 = 1920,
        // so the 51st press buys nothing.
        for (int i = 0; i < 51; i++) s.buttonPress(1);
        Assert.Equal((1920, 50), (GC.bitsAmount, s.itemCount[1]));
        Assert.Equal(0, s.itemCount[2]);
        var inv = Find<Inventory>();
        Assert.Equal(50, inv.FindItem("Item 5").amount);
        // The saved slot holds ID 5, found at Item 5's index in inventoryList.
        Assert.Equal(5, PlayerPrefs.GetInt("inv_slot_" + inv.inventoryList.FindIndex(x => x.name == "Item 5")));

        // Close, one frame, then finishing the fade by hand leads to TestMapStreet.
        s.closeButton();
        Engine.Frame();
        Find<FadeOutController>().startTransition();
        Assert.Equal("TestMapStreet", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J28_HatShopCategoriesPreviewAndBuy()
    {
        // Hat 0 is priced in rubies (price icon 1). Buying it leaves bits at 2000 and rubies at
        // 50, down from the 150 set in value1.
        PlayerPrefs.SetInt("value1", 150);
        Load("Menu");
        Load("Construction_HatShop");
        var s = Find<hatShopController>();
        s.selectCategory(0);
        Assert.Same(GC.hatList[0].icon, s.hatSprite.sprite);
        Assert.Same(s.hatPriceIconList[1], s.hatPriceIcon.sprite);
        s.buyHat();
        Assert.Equal((2000, 50), (GC.bitsAmount, GC.rubiesAmount));
        // Hat 1 is priced in bits (icon 0) and costs 100, so bits go from 2000 to 1900. Both hats
        // are then saved with state 1, and the buy button hides.
        s.selectHat(1);
        Assert.Same(s.hatPriceIconList[0], s.hatPriceIcon.sprite);
        s.buyHat();
        Assert.Equal((1900, 50), (GC.bitsAmount, GC.rubiesAmount));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("hatState_0"), PlayerPrefs.GetInt("hatState_1")));
        Assert.False(s.buyHatButton.activeSelf);
        // One page on, slot 0 shows hat 3. Buying it changes nothing: the money stays the same and
        // hatState_3 stays 0.
        s.nextPage();
        s.selectHat(0);
        Assert.Same(GC.hatList[3].icon, s.hatSprite.sprite);
        s.buyHat();
        Assert.Equal((1900, 50, 0), (GC.bitsAmount, GC.rubiesAmount, PlayerPrefs.GetInt("hatState_3")));

        // In category 1, slot 2 shows the shirt base layer and its purchase is saved as
        // clothState_2. Category 2 is glasses. Together the two purchases cost 300, taking bits
        // from 1900 to 1600.
        s.selectCategory(1);
        s.selectHat(2);
        Assert.True(s.shirtBaseLayer.activeSelf);
        s.buyHat();
        s.selectCategory(2);
        s.selectHat(1);
        Assert.Same(GC.glassesList[1].icon, s.glassSprite.sprite);
        s.buyHat();
        Assert.Equal((1600, 1, 1), (GC.bitsAmount, PlayerPrefs.GetInt("clothState_2"), PlayerPrefs.GetInt("glassesState_1")));

        s.exitClick();
        Engine.Frame();
        Find<FadeOutController>().startTransition();
        Assert.Equal("TestMapStreet", SceneManager.GetActiveScene().name);
    }

    // After paging, buy takes the slot of the item the player previewed, and a new category starts at its first page.
    [Fact]
    public void HatShop_PagingBuysOnlyWhatWasPreviewed()
    {
        Load("Menu");
        Load("Construction_HatShop");
        var s = Find<hatShopController>();
        s.selectCategory(0);
        // Hat 1 is previewed, then the page turns. The buy that follows changes nothing: bits stay
        // 2000, and neither hatState_4 (slot 1 of the new page) nor hatState_1 is set.
        s.selectHat(1);
        s.nextPage();
        s.buyHat();
        Assert.Equal((2000, 0, 0), (GC.bitsAmount, PlayerPrefs.GetInt("hatState_4"), PlayerPrefs.GetInt("hatState_1")));
        // Three more pages are turned first. Switching category must still start at page one: next
        // shown, previous hidden, and one page on, slot 0 is glasses 3.
        for (int i = 0; i < 3; i++) s.nextPage();
        s.selectCategory(2);
        Assert.True(s.nextPageButton.activeSelf);
        Assert.False(s.previousPageButton.activeSelf);
        s.nextPage();
        s.selectHat(0);
        Assert.Same(GC.glassesList[3].icon, s.glassSprite.sprite);
    }

    [Fact]
    public void J29_GiftBoxEverySixHoursRubyTakesAnHour()
    {
        var ui = Hospital();
        var inv = Find<Inventory>();
        // On the first open there is no cooldown, so the ruby button stays hidden and the gift
        // opens.
        ui.giftWindowPressed();
        var g = ui.giftWindow.GetComponent<uiGiftWindow>();
        Engine.Frame();
        Assert.False(g.rubyButton.activeSelf);
        g.openGift();
        Assert.True(g.receivedGiftWindow.activeSelf);
        // The reward line ends in 'x' followed by a count; "…x4" gives 4. It must equal the
        // amounts added to items 3 and 7, the two giftList entries.
        int n = int.Parse(g.receivedGiftWindow.transform.GetChild(2).GetComponent<Text>().text.Split('x').Last());
        Assert.Equal(n, inv.FindItem("Item 3").amount + inv.FindItem("Item 7").amount);
        // Opening saves giftLastSavedTime, which starts the six-hour wait checked below.
        Assert.True(PlayerPrefs.HasKey("giftLastSavedTime"));

        // Opening again at once shows the ruby button and a countdown under six hours, and the
        // gift refuses to open.
        ui.giftWindow.SetActive(false);
        ui.giftWindowPressed();
        Engine.Frames(2);
        Assert.True(g.rubyButton.activeSelf);
        var timer = g.mainWindow.transform.GetChild(2).GetComponent<Text>();
        Assert.Contains("05:59:", timer.text);
        g.openGift();
        Assert.False(g.receivedGiftWindow.activeSelf);
        // Each reduceTime takes an hour off for one ruby, so 05:59 becomes 04:59 and the ruby
        // label reads 19.
        g.reduceTime();
        Engine.Frame();
        Assert.Contains("04:59:", timer.text);
        Assert.Equal("19", ui.labels[1].text.GetComponent<Text>().text);
        for (int i = 0; i < 5; i++) g.reduceTime();
        Engine.Frame();
        // Six reductions cover the whole wait, so this seventh call spends nothing. That leaves 20
        // − 6 = 14 rubies, and the gift opens.
        g.reduceTime();
        Assert.Equal(14, GC.rubiesAmount);
        g.openGift();
        Assert.True(g.receivedGiftWindow.activeSelf);
    }

    // Frames in real time until the time server's answer has been handled (at most 5 s).
    static void WaitFor(Func<bool> done)
    {
        // Sleeps 20 ms between frames because the answer arrives in real time, not in engine
        // frames. 250 rounds is the 5 s limit, and a final frame runs even after a time-out.
        for (int i = 0; i < 250 && !done(); i++) { Thread.Sleep(20); Engine.Frame(); }
        Engine.Frame();
    }

    // timeController compares the server's hour (read back as local time) with each event's [minTime, maxTime] hours, both ends included.
    static timeController.timeEvents Window(int from, int to) => new timeController.timeEvents(new DateTime(1980, 1, 1, from, 0, 0), new DateTime(1980, 1, 1, to, 0, 0), true, false);

    // Menu, Play, and the hospital's time controller set to the given event hours before it starts.
    static uiController HospitalAt(params timeController.timeEvents[] hours)
    {
        Find<MenuController>().playTriggered();
        Engine.Frame();
        // The fade is finished by hand, so the hospital scene is active when its timeController
        // and uiController are found.
        Find<FadeOutController>().startTransition();
        Find<timeController>().timeEventsList = hours;
        var ui = Find<uiController>();
        ShopScenes.Windows(ui);
        return ui;
    }

    [Fact]
    public void J30_DailyRewardAndCureEventFromTheTimeServer()
    {
        Load("Menu");
        int h = DateTime.Now.Hour;
        // Events 0 and 1 use the current hour, and event 2 uses the next one, so the pony event is
        // out of range and stays incomplete. At hour 23 the next hour wraps to 0.
        var ui = HospitalAt(Window(h, h), Window(h, h), Window((h + 1) % 24, (h + 1) % 24));
        WaitFor(() => GC.isDailyRewardShowed && GC.isDailyCureEventCompleted);
        Assert.True(ui.dailyRewardLayer.activeSelf);
        Assert.True(ui.cureEventLayer.activeSelf);
        Assert.False(GC.isDailyPonyEventCompleted);
        var day = ui.dailyRewardLayer.GetComponent<uiDailyReward>();
        Assert.Equal("Today", day.slots[0].sprite.name);

        // Claiming both gives 2100 bits, also saved as value0, sets loginDays_0 to 2 and
        // isClosed_0 to 1, and brings each cure item 21-27 to 10.
        ui.DailyShow();
        ui.CureEventShow();
        Engine.Frame();
        Assert.False(ui.dailyRewardLayer.activeSelf || ui.cureEventLayer.activeSelf);
        Assert.Equal((2100, 2100, 2, 1), (GC.bitsAmount, PlayerPrefs.GetInt("value0"), PlayerPrefs.GetInt("loginDays_0"), PlayerPrefs.GetInt("isClosed_0")));
        var inv = Find<Inventory>();
        Assert.All(Enumerable.Range(21, 7), i => Assert.Equal(10, inv.FindItem("Item " + i).amount));

        // Already claimed today: only the pony event, now in its hours, fires.
        Load("Menu", 2);
        var again = HospitalAt(Window(h, h), Window(h, h), Window(h, h));
        WaitFor(() => GC.isDailyPonyEventCompleted);
        Assert.True(GC.isDailyPonyEventCompleted);
        Assert.False(again.dailyRewardLayer.activeSelf || again.cureEventLayer.activeSelf);
        Assert.Equal(2100, GC.bitsAmount);

        // Offline (no Date header comes back): the check ends quietly.
        Host.timeServer.offline = true;
        try
        {
            // The block must not produce any error entry containing "timeController". Offline is
            // reset in finally so that later tests get time answers again.
            Assert.DoesNotContain("timeController", Errors(() =>
            {
                Load("Menu", 2);
                HospitalAt(Window(0, 23), Window(0, 23), Window(0, 23));
                // Half a second of real-time frames gives the failed request time to finish.
                for (int i = 0; i < 25; i++) { Thread.Sleep(20); Engine.Frame(); }
            }));
        }
        finally { Host.timeServer.offline = false; }
    }

    [Fact]
    public void J31_RateUsTimerLaterAndRate()
    {
        // With the delay at 10, the window appears within 200 frames. laterClick hides it, and the
        // timer brings it back within 220 frames.
        var ui = Hospital(10);
        Assert.False(ui.rateusWindow.activeSelf);
        Engine.Frames(200);
        Assert.True(ui.rateusWindow.activeSelf);
        var r = ui.rateusWindow.GetComponent<uiRateusWindow>();
        r.laterClick();
        Assert.False(ui.rateusWindow.activeSelf);
        Engine.Frames(220);
        Assert.True(ui.rateusWindow.activeSelf);
        // rateClick opens the store link and saves rateEventCompleted, after which the window does
        // not return within 400 frames.
        r.rateClick();
        Assert.Equal("market://details?id=com.SelroVio.PonyPetHospital", Application.lastOpenedURL);
        Assert.Equal(1, PlayerPrefs.GetInt("rateEventCompleted"));
        Engine.Frames(400);
        Assert.False(ui.rateusWindow.activeSelf);
    }

    [Fact]
    public void J32_AdsBannerInterstitialAndRewardedVideo()
    {
        // The asserts expect no banner in Menu, a banner after Play, none in the food shop with
        // one interstitial asked, and a banner again in the hat shop with none asked. Each count
        // is read from the adController found after that load.
        Load("Menu");
        Assert.False(Find<adController>().bannerShown);
        Play();
        Assert.Equal((true, 0), (Find<adController>().bannerShown, Find<adController>().interstitialsAsked));
        Load("Construction_FoodShop");
        Assert.Equal((false, 1), (Find<adController>().bannerShown, Find<adController>().interstitialsAsked));
        Load("Construction_HatShop");
        Assert.Equal((true, 0), (Find<adController>().bannerShown, Find<adController>().interstitialsAsked));
        Load("TestMapHospital");
        var ui = Find<uiController>();
        ShopScenes.Windows(ui);
        Engine.Frame();
        var ads = Find<adController>();
        Assert.Equal(1, ads.interstitialsAsked);
        // Three rewarded-video requests come from the HUD button, the ad button and the rate-us
        // window, and the last one is reported as rewarded.
        ui.rewardButtonClick();
        Find<uiADButton>().onPressed();
        ui.rateusWindow.GetComponent<uiRateusWindow>().showRewardedAds();
        Assert.Equal((3, true), (ads.videosAsked, ads.lastVideoRewarded));
    }
}
