/*
 * Builds the objects the game's scripts expect to find in their scenes and inspector: item
 * prefabs, the HUD windows' contents, the pony's bottle mount and the two shop scenes. Install
 * registers FoodShop and HatShop in Host's Scenes table under the construction scene names, so
 * loading those names runs the builders. Items, Windows and BottleMount fill objects of a scene
 * that is already loaded. FoodShop and HatShop build their scene from nothing, after Shop adds the
 * ads object and the main camera. Child order matters, because the tests read many of these
 * objects back through GetChild.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

// What the host builds for the items-and-money jobs: item prefabs, the HUD's windows, the food and hat shop scenes.
public static class ShopScenes
{
    /// <summary>
    /// Seven medicine names. Items maps inventory index i in 21..27 to Cures[i - 21], so index 22
    /// gets "Aspirin".
    /// </summary>
    public static readonly string[] Cures = { "Antibiotic", "Aspirin", "Badjer Jeez", "Belkozin", "Molestin", "Vitamin", "Zekorin" };

    /// <summary>
    /// ShopTests' constructor calls this, so every test there can load either shop scene by name.
    /// </summary>
    public static void Install()
    {
        Scenes["Construction_FoodShop"] = FoodShop;
        Scenes["Construction_HatShop"] = HatShop;
    }

    // A food (3 bites) or a medicine (2 doses) with its "Sprite" child.
    static GameObject Item(string name, GenericItem.itemTypes type, int frames)
    {
        // Each call makes a new prefab, so every medicine gets its own prefab, while Items builds
        // the food prefab once and shares it.
        var p = Engine.CreatePrefab(name);
        Sprite("Sprite", p.transform);
        var it = Add<GenericItem>(p);
        it.name = name;
        it.itemType = type;
        // Only the array length matters here: frames = 3 gives three blank placeholder sprites,
        // one per stage.
        it.frames = Enumerable.Range(0, frames).Select(_ => new Sprite()).ToArray();
        return p;
    }

    // The inventory's spawn prefabs as the inspector gives them: items 21-27 are the cures, the rest food.
    public static void Items(Inventory inv)
    {
        // A single Apple prefab that every slot outside 21..27 shares.
        var food = Item("Apple", GenericItem.itemTypes.Food, 3);
        for (int i = 0; i < inv.inventoryContent.Count; i++)
        {
            // The element is read, set and written back. If it is a value type, changing only the
            // read copy would leave the list unchanged.
            var it = inv.inventoryContent[i];
            // Indexes 21 through 27, both included, get a medicine; i = 21 gives Cures[0]. A list
            // of 21 or fewer entries gets only food.
            it.gameSpawnPrefab = i >= 21 && i <= 27 ? Item(Cures[i - 21], GenericItem.itemTypes.Medicine, 2) : food;
            inv.inventoryContent[i] = it;
        }
    }

    /// <summary>
    /// Makes an object with one child per listed type, named after the parent plus an index.
    /// Panel("Main", t, typeof(Image), typeof(Text)) gives "Main 0" with an Image and "Main 1" with
    /// a Text, in that order.
    /// </summary>
    static GameObject Panel(string name, Transform parent, params System.Type[] kids)
    {
        var g = Obj(name, parent);
        for (int i = 0; i < kids.Length; i++) Obj(name + " " + i, g.transform).AddComponent(kids[i]);
        return g;
    }

    // The windows the HUD's layers hold: inventory, gift box, daily reward, rate-us (with its ad button).
    // (Each is filled while its layer is off, as a scene holds it filled before it is first shown.)
    public static void Windows(uiController ui)
    {
        var layers = new[] { ui.inventoryLayer, ui.giftWindow, ui.dailyRewardLayer, ui.rateusWindow };
        // Records each layer's own active flag, in the same order as layers, so the loop at the
        // end restores every layer to exactly what it was.
        var on = layers.Select(l => l.activeSelf).ToArray();
        foreach (var l in layers) l.SetActive(false);
        var w = Add<uiInventoryController>(ui.inventoryLayer);
        // Eighteen slots. Each has a Text as child 0, which the tests read for the amount, and an
        // Image and a Button on the slot itself. Only the Button is stored.
        w.buttons = Enumerable.Range(0, 18).Select(i => Panel("Slot " + i, ui.inventoryLayer.transform, typeof(Text))).Select(g => { g.AddComponent<Image>(); return g.AddComponent<Button>(); }).ToArray();
        // Group 0 covers categories 0 and 1, and group 1 covers categories 2 and 3.
        w.categoryGroupList = new[] { new uiInventoryController.categoryGroup { value = new[] { 0, 1 } }, new uiInventoryController.categoryGroup { value = new[] { 2, 3 } } };

        var g = Add<uiGiftWindow>(ui.giftWindow);
        g.giftList = new[] { new uiGiftWindow.giftItem { inventoryID = 3, maxAmount = 3 }, new uiGiftWindow.giftItem { inventoryID = 7, maxAmount = 3 } };
        // Child 2 of each window is its Text. The tests read the main window's child 2 as the
        // countdown and the received window's child 2 as the reward line.
        g.mainWindow = Panel("Main", ui.giftWindow.transform, typeof(Image), typeof(Image), typeof(Text));
        g.receivedGiftWindow = Panel("Received", ui.giftWindow.transform, typeof(Image), typeof(Image), typeof(Text));
        g.normalSprite = new Sprite(); g.blackSprite = new Sprite();
        g.giftAnimation = new RuntimeAnimatorController("Gift");
        g.timerSLT = Add<setLocaleText>(Obj("Timer Text", ui.giftWindow.transform));
        g.rewardSLT = Add<setLocaleText>(Obj("Reward Text", ui.giftWindow.transform));
        g.timerSLT.directlySet = g.rewardSLT.directlySet = false;
        g.timerSLT.stringID = 123; g.rewardSLT.stringID = 125;
        // The ruby button is created with false, and J29 expects it to stay hidden until a gift is
        // waiting out its cooldown.
        g.rubyButton = Obj("Ruby Button", ui.giftWindow.transform, false);

        var d = Add<uiDailyReward>(ui.dailyRewardLayer);
        d.textFields = Enumerable.Range(0, 9).Select(i => Obj("Text " + i, ui.dailyRewardLayer.transform).AddComponent<Text>()).ToArray();
        d.slots = Enumerable.Range(0, 3).Select(i => Obj("Day " + i, ui.dailyRewardLayer.transform).AddComponent<Image>()).ToArray();
        // Named sprites, so J30 can check that slot 0 shows the one named "Today".
        d.slotSpriteList = new[] { new Sprite("Normal"), new Sprite("Today") };

        Add<uiRateusWindow>(ui.rateusWindow);
        // Runs only after every window has its components, putting each layer back as it was
        // found.
        for (int i = 0; i < layers.Length; i++) layers[i].SetActive(on[i]);
        // The video button hangs off the HUD's buttons object, so it sits outside the off-and-on
        // cycle of the layers.
        Add<uiADButton>(Obj("Video Button", ui.buttons.transform));
    }

    // The pony's bottle socket and mouth mask, where bottleController looks for them.
    public static void BottleMount(ponyController pc)
    {
        var b = pc.transform;
        // Walks the five-level path, reusing any child that already exists and creating the rest.
        // A pony that holds part of the path gets it extended, not duplicated. J26 reads the mask
        // from this exact path.
        foreach (var n in new[] { "Body", "Body Layer", "Head", "Head Layer", "Mouth Base" }) b = b.Find(n) ?? Obj(n, b).transform;
        Obj("Bottle Mount Point", b);
        // The mask lives under a Mouth child and starts disabled. J26 expects drinking to enable
        // it and the end of drinking to disable it.
        Obj("Mouth Mask", Obj("Mouth", b).transform).AddComponent<SpriteMask>().enabled = false;
    }

    public static bottleController Bottle()
    {
        // A null parent puts the bottle at the scene root. The Rigidbody2D is added first, so it
        // is already there when bottleController is attached.
        var g = Sprite("Bottle", null);
        g.AddComponent<Rigidbody2D>();
        return Add<bottleController>(g);
    }

    static void Shop()
    {
        // Both shop scenes begin with the ads object and a main camera, which J32's banner checks
        // rely on.
        Ads();
        MainCamera();
    }

    public static void FoodShop()
    {
        Shop();
        var canvas = Canvas();
        var s = Add<foodShopController>(Obj("Food Shop"));
        // Label and shadow pairs. J27 checks the money label at index 0.
        s.moneyLabel = new[] { Obj("Bits", canvas.transform).AddComponent<Text>(), Obj("Bits Shadow", canvas.transform).AddComponent<Text>() };
        s.rubyLabel = new[] { Obj("Rubies", canvas.transform).AddComponent<Text>(), Obj("Rubies Shadow", canvas.transform).AddComponent<Text>() };
        s.fadeOutPrefab = FadePrefab();
        s.buySound = Clip("Buy", 1f);
        // Costs of 30, 1 and 5000. Starting from 2000 bits, buying item 0 leaves 1970.
        s.itemList = new[] { ("Item 4", 30), ("Item 5", 1), ("Item 6", 5000) }.Select(x => new foodShopController.shopItem { icon = new Sprite(), name = x.Item1, cost = x.Item2 }).ToArray();
        // Each entry has an Image and three Texts as children 0-3. J27 reads child 3 as the number
        // of that item bought.
        s.uiItemList = Enumerable.Range(0, 3).Select(i => Panel("Food " + i, canvas.transform, typeof(Image), typeof(Text), typeof(Text), typeof(Text))).ToArray();
    }

    public static void HatShop()
    {
        Shop();
        var canvas = Canvas("Foreground Canvas");
        var s = Add<hatShopController>(Obj("Hat Shop"));
        var pony = Obj("Pony Preview");
        // Local helper that adds a sprite child to the preview pony and returns its SpriteRenderer
        // for a layer field.
        SpriteRenderer R(string n) => Sprite(n, pony.transform).GetComponent<SpriteRenderer>();
        s.mainHairLayer = R("Hair"); s.secondHairLayer = R("Hair Back"); s.mainBodyLayer = R("Body"); s.mainEyesLayer = R("Eyes");
        s.hatSprite = R("Hat"); s.glassSprite = R("Glasses");
        // Reflection fills every public GameObject field whose name starts with "shirt" or "legs".
        // A field added with either prefix is covered without any change here.
        foreach (var f in typeof(hatShopController).GetFields())
            if (f.FieldType == typeof(GameObject) && (f.Name.StartsWith("shirt") || f.Name.StartsWith("legs"))) f.SetValue(s, Sprite(f.Name, pony.transform));
        s.fadeOutPrefab = FadePrefab();
        s.buySound = Clip("Buy", 1f);
        s.hatPrice = Panel("Price", canvas.transform, typeof(Image), typeof(Text), typeof(Text));
        s.hatPriceIconList = new[] { new Sprite("Bits"), new Sprite("Rubies") };
        // Each hat slot is a Panel with one Image child, plus a RectTransform and an Image on the
        // slot itself. The slot's own Image is the one stored.
        s.hatSlots = Enumerable.Range(0, 3).Select(i => { var h = Panel("Hat Slot " + i, canvas.transform, typeof(Image)); h.AddComponent<RectTransform>(); return h.AddComponent<Image>(); }).ToArray();
        // Widgets receives the canvas and the field names buyHatButton and nextPageButton, and J28
        // and the paging test read both of these fields.
        Widgets(s, canvas.transform, "buyHatButton", "nextPageButton");
    }
}
