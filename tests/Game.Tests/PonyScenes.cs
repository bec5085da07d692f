using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

// What the host builds for the pony jobs: the HUD's pony windows, the hospital's beds and a door, a living room with
// toilet and bed, the barbershop chair, the custom screen with its laying pony, an item for the laying pony.
public static class PonyScenes
{
    public static void Install()
    {
        Scenes["Menu"] = () => { Menu(); Items(Object.FindObjectOfType<Inventory>()); Prefabs(Object.FindObjectOfType<gameController>()); };
        Scenes["TestMapHospital"] = () => { Hospital(); Beds(); Door(); PonyUI(); };
        Scenes["LeftLivingRoom"] = () => { Room(); Bench("Toilet", new Vector3(-8f, 0f, 10.3f), 1, false).sitPoints[0].GetComponent<sitPointController>().isToilet = true; Bench("Bed", new Vector3(8f, 0f, 10.3f), 1, false).sitPoints[0].GetComponent<sitPointController>().isBed = true; };
        Scenes["TestMapBarbershop"] = Barbershop;
        Scenes["Construction_CustomScreen"] = CustomScreen;
    }

    // Every inventory item's custom-screen prefab: a one-bite food.
    static void Items(Inventory inv)
    {
        var p = Engine.CreatePrefab("Apple UI");
        Sprite("Sprite", p.transform);
        var it = Add<GenericUIItem>(p);
        it.itemType = GenericUIItem.itemTypes.Food;
        it.frames = new[] { new Sprite() };
        for (int i = 0; i < inv.inventoryContent.Count; i++) { var c = inv.inventoryContent[i]; c.uiSpawnPrefab = p; inv.inventoryContent[i] = c; }
    }

    // The pony prefabs' mouth colliders and mouth animations (one per emote).
    static void Prefabs(gameController gc)
    {
        foreach (var p in gc.PatientPrefabs.Concat(gc.PetPrefabs))
        {
            p.GetComponentsInChildren<Transform>(true).First(t => t.name == "Mouth Collider").gameObject.AddComponent<BoxCollider2D>();
            var e = p.GetComponent<ponyEmoteController>().emoteList.emotes;
            for (int i = 0; i < e.Length; i++) e[i].animation = new RuntimeAnimatorController(e[i].name);
        }
    }

    // A food lying in the room (one bite).
    public static GenericItem Food()
    {
        var g = Obj("Carrot");
        Sprite("Sprite", g.transform);
        var it = Add<GenericItem>(g);
        it.itemType = GenericItem.itemTypes.Food;
        it.frames = new[] { new Sprite() };
        return it;
    }

    static void Room() { Ads(); MainCamera(); Map(-20f, 20f, -4f, 12f); GameUI(); PonyUI(); }

    // The patient beds the arrow points at, each with an action button on its seat; a door to the living room.
    static void Beds()
    {
        float x = -14f;
        foreach (var n in new[] { "Checkup Bed", "Procedure Bed", "Operation Bed" })
        {
            var s = Bench(n, new Vector3(x += 4f, 0f, 10.3f), 1).sitPoints[0];
            s.GetComponent<sitPointController>().actionButtons = new[] { Obj("Action", s.transform, false) };
            Obj("World Arrow", s.transform.parent, false); Obj("Arrow Icon", s.transform.parent, false);
        }
    }

    static void Door()
    {
        var d = Obj("Door Left Room");
        d.tag = "Door";
        d.AddComponent<BoxCollider2D>();
        Add<doorController>(d);
        var t = Add<doorTransitionController>(d);
        t.sceneName = "LeftLivingRoom"; t.fadeOutPrefab = FadePrefab();
    }

    static GameObject[] Buttons(Transform parent, int n) => Enumerable.Range(0, n).Select(i =>
    {
        var b = Obj("Button " + i, parent, false);
        Obj("Background", b.transform).AddComponent<Image>(); Obj("Icon", b.transform, false).AddComponent<Image>();
        return b;
    }).ToArray();

    static Text[] Texts(string n, Transform parent, int count) => Enumerable.Range(0, count).Select(i => Obj(n + i, parent, false).AddComponent<Text>()).ToArray();
    static Image[] Images(string n, Transform parent, int count) => Enumerable.Range(0, count).Select(i => Obj(n + i, parent, false).AddComponent<Image>()).ToArray();

    // The HUD's pony windows (follow panel, wardrobe, create pony, status window) and the overlap guard.
    static void PonyUI()
    {
        var ui = Object.FindObjectOfType<uiController>();
        var canvas = Object.FindObjectOfType<Canvas>().transform;
        var tut = Add<uiTutorialSelector>(Obj("Tutorial", canvas));
        tut.tutorialList = new[] { new uiTutorialSelector.tutorialEntry { name = "Pony", location = new string[0], prefab = Obj("Tutorial Slides", canvas, false) } };
        tut.buttonImage = Obj("Tutorial Button", canvas, false).AddComponent<Image>();
        Add<uiOverlapController>(Obj("Overlap Controller", canvas)).tutorialController = tut;

        var f = Add<uiFollowPony>(ui.followPonyWindow);
        Widgets(f, f.transform, "background");
        f.hiddenObjects = new[] { ui.buttons };
        f.injureLabelList = Texts("Injure", f.healthStatsWindow.transform, 4); f.injureIconList = Images("Injure Icon", f.healthStatsWindow.transform, 4);
        f.cureLabelList = Texts("Cure", f.healthStatsWindow.transform, 4); f.cureIconList = Images("Cure Icon", f.healthStatsWindow.transform, 4);
        f.ponyTransitionPrefab = Engine.CreatePrefab("Pony Transition");
        Add<ponyTransition>(f.ponyTransitionPrefab); Add<ponyHealthStats>(f.ponyTransitionPrefab);
        f.fadeOutPrefab = FadePrefab();

        foreach (var w in new MonoBehaviour[] { Add<uiHatSelectionWindow>(ui.hatSelectionWindow), Add<uiClothSelectionWindow>(ui.clothSelectionWindow), Add<uiGlassSelectionWindow>(ui.glassesSelectionWindow) })
        {
            dynamic d = w;
            d.buttons = Buttons(w.transform, 12);
            d.normalBackground = new Sprite(); d.selectedBackground = new Sprite(); d.emptySprite = new Sprite();
            d.buttons[0].transform.GetChild(1).GetComponent<Image>().sprite = d.emptySprite;
        }

        var c = Add<uiCreatePonyWindow>(ui.createPonyLayer);
        c.animalPartsList = Enumerable.Range(0, 3).Select(i => new uiCreatePonyWindow.animalParts { hairPart = i == 1 ? null : Sprite("Hair " + i, c.transform).GetComponent<SpriteRenderer>(), bodyPart = Sprite("Body " + i, c.transform).GetComponent<SpriteRenderer>(), eyesPart = Sprite("Eyes " + i, c.transform).GetComponent<SpriteRenderer>() }).ToArray();
        c.animalButtons = Enumerable.Range(0, 3).Select(i => new uiCreatePonyWindow.animalSelector { hair = Obj("Hair Icon", c.transform).AddComponent<Image>(), body = Obj("Body Icon", c.transform).AddComponent<Image>(), eyes = Obj("Eyes Icon", c.transform).AddComponent<Image>(), background = Obj("Animal " + i, c.transform).AddComponent<Image>() }).ToArray();
        c.selectedIcon = new Sprite(); c.normalIcon = new Sprite();
        c.animalsToRendering = Enumerable.Range(0, 3).Select(i => Obj("Preview " + i, c.transform)).ToArray();
        c.animalPrefabs = Object.FindObjectOfType<gameController>().PetPrefabs;
        c.confirmButton = Obj("Confirm", c.transform);

        var s = Add<uiStatusWindowController>(Obj("Status Window", canvas, false));
        s.transform.SetSiblingIndex(1);
        Widgets(s, s.transform, "waterBar", "foodBar", "sleepBar", "toiletBar", "moodBar", "healthBar", "expBar", "ponyNameLabel", "ponyLevelLabel");
        foreach (var b in new[] { s.waterBar, s.foodBar, s.sleepBar, s.toiletBar, s.moodBar, s.healthBar, s.expBar }) b.AddComponent<Image>();
        s.ponyNameLabel.AddComponent<Text>(); s.ponyLevelLabel.AddComponent<Text>();
        s.barShader = Shader.Find("Bar");
        s.injureLabelList = Texts("Injure", s.transform, 4).Select(t => t.gameObject).ToArray();
        s.icon = new uiStatusWindowController.PonyIcon { baseHeadSprite = Obj("Head", s.transform).AddComponent<Image>(), baseBodySprite = Images("Body", s.transform, 2), baseEyeLSprite = Obj("Eye L", s.transform).AddComponent<Image>(), baseEyeRSprite = Obj("Eye R", s.transform).AddComponent<Image>() };
    }

    // The barbershop: a chair whose colour button opens the custom pony layer (customRoomController) over the HUD.
    static void Barbershop()
    {
        Room();
        var ui = Object.FindObjectOfType<uiController>();
        var layer = Obj("Custom Pony Layer", Object.FindObjectOfType<Canvas>().transform, false);
        var m = Add<uiMirrorGUI>(Obj("Panel", layer.transform));
        m.mainFlipPanel = m.gameObject;
        var c = Add<customRoomController>(layer);
        Widgets(c, layer.transform, "hairSelectorObject");
        for (int i = 0; i < 4; i++) Obj("Hair " + i, c.hairSelectorObject.transform).AddComponent<Text>();
        c.mainGUILayer = ui.buttons;
        c.CCP = Add<CUIColorPicker>(Obj("Color Picker", layer.transform));
        Obj("Picked", c.CCP.transform).AddComponent<Image>();
        var seat = Bench("Barber Chair", new Vector3(2f, 0f, 10.3f), 1, false).sitPoints[0].GetComponent<sitPointController>();
        seat.isBarbershop = true; seat.mainGUILayer = ui.buttons; seat.customGUILayer = layer;
        seat.actionButtons = new[] { Obj("Color Button", seat.transform, false) };
    }

    // Construction_CustomScreen: the item list, show/hide buttons and the laying pony (its mouth collider 3 levels down).
    static void CustomScreen()
    {
        Ads(); MainCamera();
        var canvas = Canvas();
        var l = Add<livingRoomController>(Obj("Living Room Controller"));
        l.contentScroller = Obj("Content", canvas.transform);
        l.contentScroller.AddComponent<RectTransform>();
        l.contentButtons = Enumerable.Range(0, 6).Select(i => { var b = Obj("Item " + i, l.contentScroller.transform, false); b.AddComponent<RectTransform>(); b.AddComponent<Image>(); Add<livingRoomButton>(b); return b; }).ToArray();
        l.fadeOutPrefab = FadePrefab();
        l.hatButtonSprites = new[] { new Sprite(), new Sprite() }; l.clothButtonSprites = new[] { new Sprite(), new Sprite() }; l.glassButtonSprites = new[] { new Sprite(), new Sprite() };
        Widgets(l, canvas.transform, "hatButton", "clothButton", "glassButton");
        var pony = Obj("Laying Pony");
        var lp = Add<layingPonyController>(pony);
        var head = Obj("Head", pony.transform);
        foreach (var f in typeof(layingPonyController).GetFields().Where(x => x.FieldType == typeof(SpriteRenderer))) f.SetValue(lp, Sprite(f.Name, head.transform).GetComponent<SpriteRenderer>());
        lp.operationRoomAccessoriesRoot = Obj("Operation Accessories", pony.transform);
        var snd = Obj("Sound Emitter", pony.transform);
        snd.AddComponent<AudioSource>();
        lp.soundEmitter = Add<audioController>(snd);
        var mouth = Obj("Mouth Collider", Obj("Jaw", head.transform).transform);
        mouth.tag = "Mouth";
        mouth.AddComponent<BoxCollider2D>();
    }
}
