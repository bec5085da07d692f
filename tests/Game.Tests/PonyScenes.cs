/*
 * Replaces five Host scene builders with richer ones for the pony tests. The menu adds an item
 * prefab plus mouth colliders and emote animations on every pony prefab. The hospital adds beds, a
 * door and the pony windows. The living room adds a toilet seat and a bed seat. The barbershop
 * adds a chair that opens a custom layer. The custom screen adds a living room controller and a
 * laying pony. Controllers and tests find many of these objects by name or child index, such as
 * "Mouth Collider", "Sit Point 1" and children 0 and 1 of the wardrobe buttons, so renaming or
 * reordering them breaks those lookups.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

// What the host builds for the pony tests on top of Host's scenes.
public static class PonyScenes
{
    public static void Install()
    {
        // Host's Menu runs first, so Prefabs can find the Inventory and gameController it looks
        // up.
        Scenes["Menu"] = () => { Menu(); Prefabs(); };
        Scenes["TestMapHospital"] = () => { Hospital(); Beds(); PonyUI(); };
        // Single-seat benches at x = −8 and x = 8 are flagged as the toilet and the bed.
        Scenes["LeftLivingRoom"] = () => { Room(); Seat("Toilet", -8f).isToilet = true; Seat("Bed", 8f).isBed = true; };
        Scenes["TestMapBarbershop"] = Barbershop;
        Scenes["Construction_CustomScreen"] = CustomScreen;
    }

    static Image Img(string n, Transform p) => Obj(n, p).AddComponent<Image>();
    static SpriteRenderer SR(string n, Transform p) => Sprite(n, p).GetComponent<SpriteRenderer>();
    /// <summary>
    /// Returns count images named n0, n1 and so on, all inactive.
    /// </summary>
    static Image[] Imgs(string n, Transform p, int count) => Enumerable.Range(0, count).Select(i => { var g = Img(n + i, p); g.gameObject.SetActive(false); return g; }).ToArray();
    /// <summary>
    /// Builds a one-seat bench at depth 10.3 and returns its first sit point's controller.
    /// </summary>
    static sitPointController Seat(string name, float x) => Bench(name, new Vector3(x, 0f, 10.3f), 1, false).sitPoints[0].GetComponent<sitPointController>();
    static void Room() { Ads(); MainCamera(); Map(-20f, 20f, -4f, 12f); GameUI(); PonyUI(); }

    // Items' custom-screen prefab (a food); pony mouth colliders; one mouth animation per emote.
    static void Prefabs()
    {
        var inv = Object.FindObjectOfType<Inventory>();
        var gc = Object.FindObjectOfType<gameController>();
        // One prefab is shared by every inventory entry.
        var p = Engine.CreatePrefab("Apple UI");
        Sprite("Sprite", p.transform);
        var it = Add<GenericUIItem>(p);
        it.itemType = GenericUIItem.itemTypes.Food; it.frames = new[] { new Sprite() };
        // Every entry's uiSpawnPrefab is set, and each entry is read and stored back by index.
        for (int i = 0; i < inv.inventoryContent.Count; i++) { var c = inv.inventoryContent[i]; c.uiSpawnPrefab = p; inv.inventoryContent[i] = c; }
        foreach (var pony in gc.PatientPrefabs.Concat(gc.PetPrefabs))
        {
            // The search includes inactive children, so a hidden mouth collider still gets its
            // BoxCollider2D; First throws if a prefab has none.
            pony.GetComponentsInChildren<Transform>(true).First(t => t.name == "Mouth Collider").gameObject.AddComponent<BoxCollider2D>();
            var e = pony.GetComponent<ponyEmoteController>().emoteList.emotes;
            // Each animator controller is named after its emote, and the tests read these names
            // back as the mouth animation.
            for (int i = 0; i < e.Length; i++) e[i].animation = new RuntimeAnimatorController(e[i].name);
        }
    }

    // A food lying in the room (one bite).
    public static GenericItem Food()
    {
        // A food item with a single frame.
        var it = Add<GenericItem>(Obj("Carrot"));
        Sprite("Sprite", it.transform);
        it.itemType = GenericItem.itemTypes.Food; it.frames = new[] { new Sprite() };
        return it;
    }

    // The beds the patient arrow points at (action button on each seat), a door to the living room.
    static void Beds()
    {
        // x starts at −14 and grows by 4 before each use, placing the beds at −10, −6 and −2.
        float x = -14f;
        foreach (var n in new[] { "Checkup Bed", "Procedure Bed", "Operation Bed" })
        {
            var s = Bench(n, new Vector3(x += 4f, 0f, 10.3f), 1).sitPoints[0];
            // Each seat gets one hidden action button, and each bench gets hidden arrow objects.
            s.GetComponent<sitPointController>().actionButtons = new[] { Obj("Action", s.transform, false) };
            Obj("World Arrow", s.transform.parent, false); Obj("Arrow Icon", s.transform.parent, false);
        }
        var d = Obj("Door Left Room");
        // The Door tag and the collider let a dragged pony touching it be sent to LeftLivingRoom
        // through the fade prefab.
        d.tag = "Door";
        d.AddComponent<BoxCollider2D>();
        Add<doorController>(d);
        var t = Add<doorTransitionController>(d);
        t.sceneName = "LeftLivingRoom"; t.fadeOutPrefab = FadePrefab();
    }

    // HUD pony windows (follow, wardrobe, create, status window as the canvas's child 1), overlap guard.
    static void PonyUI()
    {
        var ui = Object.FindObjectOfType<uiController>();
        var canvas = Object.FindObjectOfType<Canvas>().transform;
        // The tutorial has one entry with an empty location list, and the overlap controller is
        // handed this tutorial.
        var tut = Add<uiTutorialSelector>(Obj("Tutorial", canvas));
        tut.tutorialList = new[] { new uiTutorialSelector.tutorialEntry { location = new string[0], prefab = Obj("Slides", canvas, false) } };
        tut.buttonImage = Img("Tutorial Button", canvas);
        Add<uiOverlapController>(Obj("Overlap Controller", canvas)).tutorialController = tut;

        var f = Add<uiFollowPony>(ui.followPonyWindow);
        Widgets(f, f.transform, "background");
        var h = f.healthStatsWindow.transform;
        // Following a pony hides the HUD's button group.
        f.hiddenObjects = new[] { ui.buttons };
        // Four hidden rows each for injury and cure labels and icons; Text is added onto the image
        // objects.
        f.injureLabelList = Imgs("Injure", h, 4).Select(i => i.gameObject.AddComponent<Text>()).ToArray(); f.injureIconList = Imgs("Injure Icon", h, 4);
        f.cureLabelList = Imgs("Cure", h, 4).Select(i => i.gameObject.AddComponent<Text>()).ToArray(); f.cureIconList = Imgs("Cure Icon", h, 4);
        // The transition prefab carries both ponyTransition and ponyHealthStats.
        f.ponyTransitionPrefab = Engine.CreatePrefab("Pony Transition");
        Add<ponyTransition>(f.ponyTransitionPrefab); Add<ponyHealthStats>(f.ponyTransitionPrefab);
        f.fadeOutPrefab = FadePrefab();

        // dynamic lets one loop fill identically named fields on three window types. Each window
        // gets twelve hidden buttons, each with Background at child 0 and a hidden Icon at child
        // 1, and button 0's icon is the empty sprite used for "wear nothing".
        foreach (dynamic w in new MonoBehaviour[] { Add<uiHatSelectionWindow>(ui.hatSelectionWindow), Add<uiClothSelectionWindow>(ui.clothSelectionWindow), Add<uiGlassSelectionWindow>(ui.glassesSelectionWindow) })
        {
            Transform t = w.transform;
            w.buttons = Enumerable.Range(0, 12).Select(i => { var b = Obj("Button " + i, t, false); Img("Background", b.transform); Imgs("Icon", b.transform, 1); return b; }).ToArray();
            w.normalBackground = new Sprite(); w.selectedBackground = new Sprite(); w.emptySprite = new Sprite();
            ((GameObject)w.buttons[0]).transform.GetChild(1).GetComponent<Image>().sprite = w.emptySprite;
        }

        var c = Add<uiCreatePonyWindow>(ui.createPonyLayer);
        var ct = c.transform;
        // Three animals, each with body and eyes renderers; the one at index 1 has no hair part.
        c.animalPartsList = Enumerable.Range(0, 3).Select(i => new uiCreatePonyWindow.animalParts { hairPart = i == 1 ? null : SR("Hair", ct), bodyPart = SR("Body", ct), eyesPart = SR("Eyes", ct) }).ToArray();
        c.animalButtons = Enumerable.Range(0, 3).Select(i => new uiCreatePonyWindow.animalSelector { hair = Img("Hair", ct), body = Img("Body", ct), eyes = Img("Eyes", ct), background = Img("Animal " + i, ct) }).ToArray();
        c.selectedIcon = new Sprite(); c.normalIcon = new Sprite();
        // Each animal gets a preview object, and the prefabs are gameController's PetPrefabs, so
        // selecting animal 2 creates a copy of PetPrefabs[2].
        c.animalsToRendering = Enumerable.Range(0, 3).Select(i => Obj("Preview " + i, ct)).ToArray();
        c.animalPrefabs = Object.FindObjectOfType<gameController>().PetPrefabs;
        Widgets(c, ct, "confirmButton");

        // The status window is hidden and placed as canvas child 1.
        var s = Add<uiStatusWindowController>(Obj("Status Window", canvas, false));
        s.transform.SetSiblingIndex(1);
        Widgets(s, s.transform);
        // Reflection visits the window's public fields: each GameObject gets an Image if its
        // object name ends with "Bar", otherwise a Text, because bars are read through an Image
        // material and the rest as text.
        foreach (var g in typeof(uiStatusWindowController).GetFields().Select(x => x.GetValue(s) as GameObject).Where(g => g != null)) g.AddComponent(g.name.EndsWith("Bar") ? typeof(Image) : typeof(Text));
        s.barShader = Shader.Find("Bar");
        // Four injury label objects, each holding a Text.
        s.injureLabelList = Imgs("Injure", s.transform, 4).Select(i => i.gameObject.AddComponent<Text>().gameObject).ToArray();
        s.icon = new uiStatusWindowController.PonyIcon { baseHeadSprite = Img("Head", s.transform), baseBodySprite = Imgs("Body", s.transform, 2), baseEyeLSprite = Img("Eye L", s.transform), baseEyeRSprite = Img("Eye R", s.transform) };
    }

    // A chair whose colour button opens the custom pony layer (customRoomController) over the HUD.
    static void Barbershop()
    {
        Room();
        var ui = Object.FindObjectOfType<uiController>();
        // The custom pony layer starts hidden under the canvas.
        var layer = Obj("Custom Pony Layer", Object.FindObjectOfType<Canvas>().transform, false);
        var m = Add<uiMirrorGUI>(Obj("Panel", layer.transform));
        m.mainFlipPanel = m.gameObject;
        var c = Add<customRoomController>(layer);
        c.mainGUILayer = ui.buttons;
        Widgets(c, layer.transform, "hairSelectorObject");
        // Four hair entries with Text under the hair selector.
        for (int i = 0; i < 4; i++) Obj("Hair " + i, c.hairSelectorObject.transform).AddComponent<Text>();
        c.CCP = Add<CUIColorPicker>(Obj("Color Picker", layer.transform));
        Img("Picked", c.CCP.transform);
        var seat = Seat("Barber Chair", 2f);
        // The chair at x = 2 is flagged as a barbershop, swaps the HUD buttons for the custom
        // layer, and has a hidden colour button.
        seat.isBarbershop = true; seat.mainGUILayer = ui.buttons; seat.customGUILayer = layer;
        seat.actionButtons = new[] { Obj("Color Button", seat.transform, false) };
    }

    // Item list, show/hide buttons, the laying pony (mouth collider 3 levels down).
    static void CustomScreen()
    {
        Ads(); MainCamera();
        // This screen builds its own canvas, with no HUD.
        var canvas = Canvas().transform;
        var l = Add<livingRoomController>(Obj("Living Room Controller"));
        l.contentScroller = Obj("Content", canvas);
        l.contentScroller.AddComponent<RectTransform>();
        // Six hidden item buttons under the scroller, each with RectTransform, Image and
        // livingRoomButton.
        l.contentButtons = Enumerable.Range(0, 6).Select(i => { var b = Obj("Item " + i, l.contentScroller.transform, false); b.AddComponent<RectTransform>(); b.AddComponent<Image>(); Add<livingRoomButton>(b); return b; }).ToArray();
        l.fadeOutPrefab = FadePrefab();
        Sprite[] Two() => new[] { new Sprite(), new Sprite() };
        // Two sprites each for the hat, cloth and glasses buttons.
        l.hatButtonSprites = Two(); l.clothButtonSprites = Two(); l.glassButtonSprites = Two();
        Widgets(l, canvas, "hatButton", "clothButton", "glassButton");
        var pony = Obj("Laying Pony");
        var lp = Add<layingPonyController>(pony);
        var head = Obj("Head", pony.transform).transform;
        // Every public SpriteRenderer field of layingPonyController gets a renderer under Head,
        // named after the field.
        foreach (var f in typeof(layingPonyController).GetFields().Where(x => x.FieldType == typeof(SpriteRenderer))) f.SetValue(lp, SR(f.Name, head));
        lp.operationRoomAccessoriesRoot = Obj("Operation Accessories", pony.transform);
        lp.soundEmitter = Audio("Sound Emitter", pony.transform);
        var eyes = Add<ponyEyesController>(pony);
        // The eye backs carry PositionConstraint components, and each reference point is a child
        // of its centre, whose rotation the tests read.
        eyes.layingPony = true;
        eyes.leftEyeBack = SR("Eye L", head); eyes.rightEyeBack = SR("Eye R", head);
        eyes.leftEyeBack.gameObject.AddComponent<UnityEngine.Animations.PositionConstraint>();
        eyes.rightEyeBack.gameObject.AddComponent<UnityEngine.Animations.PositionConstraint>();
        eyes.referenceCenterL = Obj("Eye Center L", head).transform; eyes.referencePointL = Obj("Eye Point L", eyes.referenceCenterL).transform;
        eyes.referenceCenterR = Obj("Eye Center R", head).transform; eyes.referencePointR = Obj("Eye Point R", eyes.referenceCenterR).transform;
        var mouth = Obj("Mouth Collider", Obj("Jaw", head).transform);
        // The eating check matches this "Mouth" tag.
        mouth.tag = "Mouth";
        mouth.AddComponent<BoxCollider2D>();
    }
}

// Pony tests run on PonyScenes; Host's own scene list is given back after each test.
public abstract class PonyTest : GameTest, System.IDisposable
{
    /// <summary>
    /// The field initializer runs before the constructor body calls Install, so it copies Host's
    /// scene builders as they were.
    /// </summary>
    readonly System.Collections.Generic.Dictionary<string, System.Action> scenes = new System.Collections.Generic.Dictionary<string, System.Action>(Host.Scenes);
    protected PonyTest() => PonyScenes.Install();
    /// <summary>
    /// Clearing and re-adding restores the exact earlier scene list, so the pony builders do not
    /// carry into later tests; the inherited Dispose runs after that.
    /// </summary>
    void System.IDisposable.Dispose() { Host.Scenes.Clear(); foreach (var s in scenes) Host.Scenes[s.Key] = s.Value; Dispose(); }

    protected static gameController GC => Find<gameController>();
    /// <summary>
    /// First throws if no pony carries that id.
    /// </summary>
    protected static ponyController Pony(int id) => UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == id);
    /// <summary>
    /// The body is the first child of the pony's first child; drag messages and camera checks aim
    /// at it.
    /// </summary>
    protected static GameObject Body(ponyController p) => p.transform.GetChild(0).GetChild(0).gameObject;
    /// <summary>
    /// Returns a bench's first sit point, found by path.
    /// </summary>
    protected static sitPointController Seat(string path) => GameObject.Find(path + "/Sit Point 1").GetComponent<sitPointController>();
}
