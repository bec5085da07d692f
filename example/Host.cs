/*
 * Builds in code every scene this host can load and the prefabs its scripts instantiate. Install
 * sends scene loads to the builders in Scenes, so loading "Menu" runs Menu and "TestMapHospital"
 * runs Hospital. Each builder composes the helpers below, which create GameObjects, attach the
 * game's components and wire their references to one another. Components are attached through Add,
 * which first gives every serialized field a non-null default; the helpers then overwrite the
 * fields they care about, so the order is always Add first, specific assignments after. Widgets
 * then fills the UI fields still left null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The host's part: builds in code the objects the scenes hold and fills their fields as Unity's inspector would.
public static class Host
{
    /// <summary>
    /// Scene name to builder. The dictionary is public and mutable, so a caller can replace or wrap
    /// a builder before the scene loads.
    /// </summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> { ["Menu"] = Menu, ["TestMapHospital"] = Hospital };

    // Points the engine's scene loading at Scenes and web requests at the time server stand-in.
    public static void Install()
    {
        // A scene name with no entry builds nothing and raises no error.
        Engine.SceneBuilder = n => { if (Scenes.TryGetValue(n, out var b)) b(); };
        // The null check means a second Install keeps the first server and proxy, so only one
        // loopback listener is started. HttpClient.DefaultProxy is process-wide, so every
        // HttpClient left on the default proxy sends its requests to that server. The assignment
        // inside the call both stores the server and reads its address.
        if (timeServer == null) HttpClient.DefaultProxy = new WebProxy((timeServer = new internetTimeServer()).address);
    }

    // The internet time server stand-in that timeController's web request reaches (as its proxy).
    public static internetTimeServer timeServer;

    /// <summary>
    /// The 120-second default is what Globals gives the gameController clips; other callers pass
    /// short lengths.
    /// </summary>
    public static AudioClip Clip(string name, float length = 120f) => new AudioClip(name, length);

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        // Set after parenting, so an object created active under an inactive parent is still
        // inactive in the hierarchy.
        g.SetActive(active);
        return g;
    }

    // A child with a SpriteRenderer showing a blank sprite.
    public static GameObject Sprite(string name, Transform parent, bool active = true)
    {
        var g = Obj(name, parent, active);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite();
        return g;
    }

    // AddComponent, then Unity's serializer defaults: no null arrays, lists, strings or serializable structs/classes.
    public static T Add<T>(GameObject g) where T : Component
    {
        // Defaults runs after AddComponent and keeps non-null values, so fields set by the
        // component's own initializers survive.
        var c = g.AddComponent<T>();
        Defaults(c, 0);
        return c;
    }

    /// <summary>
    /// Walks the declared, serialized instance fields of each class from the component's type up
    /// to, but not including, the first engine type or object. Public or [SerializeField] fields
    /// qualify; [NonSerialized] and readonly ones do not.
    /// </summary>
    static void Defaults(object o, int depth)
    {
        for (var t = o.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                    f.SetValue(o, Fill(f.FieldType, f.GetValue(o), depth));
    }

    /// <summary>
    /// Returns the value to store for a field of type t: the given value, or a fresh default where
    /// it was null. depth counts nested levels below the component.
    /// </summary>
    static object Fill(Type t, object v, int depth)
    {
        // Only a null string is replaced: null becomes "", and any other string is kept.
        if (t == typeof(string)) return v ?? "";
        // Past depth 6 nothing more is created, which stops endless nesting for a class that
        // contains itself. Engine object references, primitives, enums and delegates stay as they
        // are, so an unassigned reference stays null.
        if (depth > 6 || typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || typeof(Delegate).IsAssignableFrom(t)) return v;
        if (t.IsArray)
        {
            // A null array becomes an empty array of the element type. Elements of an existing
            // array are each filled one level deeper, so string[] { null, "a" } becomes { "", "a"
            // }.
            var a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
            for (int i = 0; i < a.Length; i++) a.SetValue(Fill(t.GetElementType(), a.GetValue(i), depth + 1), i);
            return a;
        }
        // A null List<T> becomes an empty list; the elements of an existing list are not visited.
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return v ?? Activator.CreateInstance(t);
        // Left untouched: any type whose namespace starts with "System", any type that is not a
        // value type, [Serializable] or UnityEvent, and any class without a public parameterless
        // constructor.
        if ((t.Namespace ?? "").StartsWith("System") || !(t.IsValueType || t.IsSerializable || t == typeof(UnityEvent)) || (!t.IsValueType && t.GetConstructor(Type.EmptyTypes) == null)) return v;
        // Value types arrive already boxed, so only a null class is created here.
        v = v ?? Activator.CreateInstance(t);
        // Recursion works for structs too: the boxed copy gets its fields set, and the caller
        // stores that copy back. Engine types such as Vector3 or UnityEvent are created but not
        // walked.
        if (t.Assembly != typeof(GameObject).Assembly) Defaults(v, depth + 1);
        return v;
    }

    // Fills the null GameObject / Button / Image / Text fields of c with children of parent, inactive unless named in active.
    public static void Widgets(Component c, Transform parent, params string[] active)
    {
        // Only public instance fields, inherited ones included; private [SerializeField] widgets
        // are not filled.
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // A field that already holds an object is skipped, so a caller can assign some widgets
            // first.
            if (f.GetValue(c) as UnityEngine.Object != null) continue;
            // Names must match field names exactly; every other widget is created inactive.
            bool on = Array.IndexOf(active, f.Name) >= 0;
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, Obj(f.Name, parent, on));
            else if (f.FieldType == typeof(Button) || f.FieldType == typeof(Image) || f.FieldType == typeof(Text))
            {
                var g = Obj(f.Name, parent, on);
                // Button fields get an Image on the same object as well. Fields of any other type
                // stay null.
                if (f.FieldType == typeof(Button)) { g.AddComponent<Image>(); f.SetValue(c, g.AddComponent<Button>()); }
                else f.SetValue(c, g.AddComponent(f.FieldType));
            }
        }
    }

    // A UI label with "Text" and "Shadow" children holding Texts (settings window, HUD).
    public static GameObject Label(string name, Transform parent)
    {
        var g = Obj(name, parent);
        // Order matters: GameUI reads child 0 as the text and child 1 as the shadow.
        Obj("Text", g.transform).AddComponent<Text>();
        Obj("Shadow", g.transform).AddComponent<Text>();
        return g;
    }

    public static Canvas Canvas(string name = "Canvas", Transform parent = null) => Obj(name, parent).AddComponent<Canvas>();

    public static adController Ads() => Add<adController>(Obj("Ad Controller"));

    // "Music Controller" etc.: an AudioSource beside the game's audioController.
    public static audioController Audio(string name, Transform parent)
    {
        var g = Obj(name, parent);
        g.AddComponent<AudioSource>();
        var a = Add<audioController>(g);
        a.buttonSound = Clip("Button", 0.2f);
        a.doorTransitionSound = Clip("Door", 1f);
        a.bedTransitionSound = Clip("Bed", 1f);
        return a;
    }

    // What the Menu scene holds and keeps (DontDestroyOnLoad is done by the game): gameController with its audio
    // children, lists and prefabs, localeLoader, the injure/cure lists, Inventory, timerController.
    public static gameController Globals()
    {
        var g = Obj("Game Controller");
        var gc = Add<gameController>(g);
        // The three audio children hang under Game Controller, so they share its lifetime.
        gc.MAC = Audio("Music Controller", g.transform);
        gc.SAC = Audio("Audio Controller", g.transform);
        gc.AAC = Audio("Ambient Controller", g.transform);
        var gs = Add<audioList>(Obj("Generic Game Sounds", g.transform));
        gs.usage = "Generic Game Sounds";
        gs.clips = new[] { Clip("Grab Start", 0.5f), Clip("Grab Loop", 1f), Clip("Grab End", 0.5f) };
        // Every public AudioClip field of gameController gets a 120-second clip named after the
        // field; Menu reads gc.menuMusic from this object.
        foreach (var f in typeof(gameController).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(gc, Clip(f.Name));
        gc.PatientPrefabs = new GameObject[3];
        gc.PetPrefabs = new GameObject[3];
        // The patient flag makes only the three Patient prefabs get a cloud.
        for (int i = 0; i < 3; i++) { gc.PatientPrefabs[i] = Pony("Patient " + i, true); gc.PetPrefabs[i] = Pony("Pet " + i, false); }
        gc.hairList = new gameController.hairProfile[6];
        for (int i = 0; i < gc.hairList.Length; i++)
        {
            // offset and uiOffset share one array, as do scale and uiScale.
            var zeros = new[] { Vector2.zero, Vector2.zero };
            var ones = new[] { Vector2.one, Vector2.one };
            // Even indices (0, 2, 4) have a second layer.
            gc.hairList[i] = new gameController.hairProfile { name = "Hair " + i, hasSecondLayer = i % 2 == 0, mainLayer = new Sprite(), secondLayer = new Sprite(), offset = zeros, uiOffset = zeros, scale = ones, uiScale = ones };
        }
        gc.hatList = new gameController.hatProfile[11];
        // Every third hat, indices 0, 3, 6 and 9, costs rubies: 4 of the 11.
        for (int i = 0; i < 11; i++) gc.hatList[i] = new gameController.hatProfile { name = "Hat " + i, cost = 100, isRubies = i % 3 == 0, platformerScale = Vector3.one, uiScale = Vector3.one, icon = new Sprite() };
        gc.clothList = new gameController.clothProfile[3];
        for (int i = 0; i < 3; i++) gc.clothList[i] = Cloth("Cloth " + i);
        gc.patientCloth = Cloth("Patient Cloth");
        gc.glassesList = new gameController.glassesProfile[4];
        for (int i = 0; i < 4; i++) gc.glassesList[i] = new gameController.glassesProfile { name = "Glasses " + i, cost = 100, platformerScale = Vector3.one, uiScale = Vector3.one, icon = new Sprite(), guiIcon = new Sprite() };
        gc.patientClothColors = new Color[] { Color.white, new Color(0.6f, 0.8f, 1f), new Color(1f, 0.7f, 0.8f), new Color(0.7f, 1f, 0.7f) };
        gc.presetButtons = new Color[10];
        // Preset i runs from red to green: i = 3 gives (0.3, 0.7, 0.5, 1).
        for (int i = 0; i < 10; i++) gc.presetButtons[i] = new Color(i / 10f, 1f - i / 10f, 0.5f, 1f);
        gc.furnitureList = new gameController.FurnitureCategory[4];
        for (int c = 0; c < 4; c++)
        {
            var items = new gameController.FurnitureProfile[6];
            // IDs restart at 0 in each category, and price is 100 × ID, so item 0 of each category
            // costs 0 and item 5 costs 500.
            for (int i = 0; i < 6; i++) items[i] = new gameController.FurnitureProfile { name = "Furniture " + c + "." + i, ID = i, price = 100 * i, icon = new Sprite(), highlightedIcon = new Sprite(), GUIIcon = new Sprite() };
            gc.furnitureList[c] = new gameController.FurnitureCategory { name = "Category " + c, categoryID = c, items = items };
        }
        gc.locales = Locales();
        // Pony Lists, Inventory and Timer Controller are separate roots, not children of Game
        // Controller.
        var lists = Obj("Pony Lists");
        Add<ponyInjuresList>(lists);
        Add<ponyCureList>(lists);
        Inventory();
        var tc = Add<timerController>(Obj("Timer Controller"));
        var ev = new UnityEvent();
        ev.AddListener(gc.showRateWindow);
        // One repeating event with delay 300 that calls gc.showRateWindow.
        tc.events = new[] { new timerController.timerEvent { delay = 300, repeat = true, function = ev } };
        return gc;
    }

    /// <summary>
    /// Every cloth has pants and costs 200.
    /// </summary>
    static gameController.clothProfile Cloth(string name) => new gameController.clothProfile { name = name, hasPants = true, cost = 200, icon = new Sprite(), shirtBodySprite = new Sprite(), shirtHandSprite = new Sprite(), legsBodySprite = new Sprite(), legsFootSprite = new Sprite() };

    public static localeLoader Locales()
    {
        var g = Obj("Locale Loader");
        var l = Add<localeLoader>(g);
        // Both locale components sit on the loader's own object.
        l.enUSLocale = Add<locale_enUS>(g);
        l.ruRULocale = Add<locale_ruRU>(g);
        return l;
    }

    // inventoryContent: one item per id the code uses (id = index), each with a distinct name.
    public static Inventory Inventory(int count = 40)
    {
        var inv = Add<Inventory>(Obj("Inventory"));
        for (int i = 0; i < count; i++)
            inv.inventoryContent.Add(new Inventory.InventoryItem { id = i, name = "Item " + i, category = i % 4, amount = 1, maxAmount = 50, icon = new Sprite() });
        return inv;
    }

    // A fade prefab (its animation event is FadeOutController.startTransition, fired by the host).
    public static GameObject FadePrefab()
    {
        var p = Engine.CreatePrefab("Fade Out");
        p.AddComponent<Image>();
        Add<FadeOutController>(p);
        return p;
    }

    public static GameObject SettingsWindowPrefab()
    {
        var p = Engine.CreatePrefab("Settings Window");
        var s = Add<settingsMenuController>(p);
        foreach (var f in typeof(settingsMenuController).GetFields())
            if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Label")) f.SetValue(s, Label(f.Name, p.transform));
        s.enLangIcon = Obj("EN", p.transform).AddComponent<Image>();
        s.ruLangIcon = Obj("RU", p.transform).AddComponent<Image>();
        // The confirm window is its own prefab and is not parented to the settings window.
        var cw = Engine.CreatePrefab("Confirm Window");
        Add<uiConfirmWindow>(cw);
        s.confirmWindowPrefab = cw;
        return p;
    }

    public static void Menu()
    {
        var gc = Globals();
        Ads();
        var canvas = Canvas();
        var m = Add<MenuController>(Obj("Menu Controller"));
        m.fadeOutPrefab = FadePrefab();
        m.settingWindowPrefab = SettingsWindowPrefab();
        m.menuMusicClip = gc.menuMusic;
        m.buttonsLayer = Obj("Buttons", canvas.transform);
        // Six buttons under buttonsLayer; no listeners are attached here.
        foreach (var b in new[] { "Play", "Settings", "Exit", "Privacy", "Social", "Achievements" }) Obj(b, m.buttonsLayer.transform).AddComponent<Button>();
        m.enLangIcon = Obj("EN", m.buttonsLayer.transform).AddComponent<Image>();
        m.ruLangIcon = Obj("RU", m.buttonsLayer.transform).AddComponent<Image>();
    }

    // "Main Camera": Camera, cameraController, cameraRaycaster.
    public static Camera MainCamera(float x = 0f)
    {
        var g = Obj("Main Camera");
        g.tag = "MainCamera";
        // x sets only the horizontal start.
        g.transform.position = new Vector3(x, 0f, -10f);
        var cam = g.AddComponent<Camera>();
        cam.fieldOfView = 60f;
        Add<cameraController>(g);
        Add<cameraRaycaster>(g);
        return cam;
    }

    // mapInfo with its four collisions around [minX, maxX] x [floor, ceiling].
    public static mapInfo Map(float minX, float maxX, float floor, float ceiling)
    {
        var g = Obj("Map Info");
        var m = Add<mapInfo>(g);
        // Walls sit at depth 10.3, the same depth Hospital gives its benches.
        GameObject Wall(string n, float x, float y) { var w = Obj(n, g.transform); w.transform.position = new Vector3(x, y, 10.3f); return w; }
        m.LeftCollision = Wall("Left Collision", minX, 0f);
        m.RightCollision = Wall("Right Collision", maxX, 0f);
        m.FloorCollision = Wall("Floor Collision", 0f, floor);
        m.CeilingCollision = Wall("Ceiling Collision", 0f, ceiling);
        // Example, with Hospital's Map(-20, 20, -4, 12): camera bounds -15 to 15, object bounds
        // -19 to 19.
        m.minCameraBound = minX + 5f; m.maxCameraBound = maxX - 5f;
        m.minObjectBound = minX + 1f; m.maxObjectBound = maxX - 1f;
        return m;
    }

    // A bench ("<name>/Sit Point <i>"), each sit point with a sitPointController, a collider and a "Sprite" child.
    public static benchController Bench(string name, Vector3 pos, int seats, bool patientOnly = true)
    {
        var g = Obj(name);
        g.transform.position = pos;
        var b = Add<benchController>(g);
        b.sitPoints = new GameObject[seats];
        for (int i = 0; i < seats; i++)
        {
            // Seats are numbered from 1 and spaced 1.5 apart locally: two seats sit at local x 0
            // and 1.5.
            var s = Obj("Sit Point " + (i + 1), g.transform);
            s.transform.localPosition = new Vector3(1.5f * i, 0f, 0f);
            s.AddComponent<BoxCollider2D>();
            Add<sitPointController>(s).isPatientOnly = patientOnly;
            // The seat's sprite exists but is disabled.
            Sprite("Sprite", s.transform).GetComponent<SpriteRenderer>().enabled = false;
            b.sitPoints[i] = s;
        }
        return b;
    }

    // "Game UI/Canvas" with the HUD's uiController and the pony selector bar (uiSelectPonyModule).
    public static uiController GameUI()
    {
        var root = Obj("Game UI");
        var canvas = Canvas("Canvas", root.transform);
        var ui = Add<uiController>(root);
        ui.labels = new[] { new uiController.StateLabel(), new uiController.StateLabel() };
        // text and outline take the Label's "Text" and "Shadow" children by index.
        foreach (var l in ui.labels) { var g = Label("Label", canvas.transform); l.text = g.transform.GetChild(0).gameObject; l.outline = g.transform.GetChild(1).gameObject; }
        var sc = Obj("Second Camera", root.transform, false);
        sc.AddComponent<Camera>();
        ui.secondCamera = sc;
        // labels and secondCamera are already set, so Widgets skips them. It creates
        // ponySelectorLayer active, and the selector module below is attached to that object, so
        // it needs this call first.
        Widgets(ui, canvas.transform, "zoomInButton", "zoomOutButton", "buttons", "ponySelectorLayer", "mainCustomButton", "createPonyButton");
        ui.customButtons = new[] { Obj("Custom Walls", canvas.transform, false).AddComponent<Button>(), Obj("Custom Items", canvas.transform, false).AddComponent<Button>() };
        var sel = Add<uiSelectPonyModule>(ui.ponySelectorLayer);
        sel.selectPonyButtons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var b = Obj("Pony Button " + i, ui.ponySelectorLayer.transform, false);
            // Each of the three pony buttons is inactive and holds nine Image children in this
            // fixed order.
            foreach (var n in new[] { "Frame", "Pointer", "Head", "Eye L", "Eye R", "Shell", "Hair", "Mark", "Dead" }) Obj(n, b.transform).AddComponent<Image>();
            sel.selectPonyButtons[i] = b;
        }
        sel.arrowButtons = new[] { Obj("Prev", ui.ponySelectorLayer.transform), Obj("Next", ui.ponySelectorLayer.transform) };
        sel.iconGraphics = new uiSelectPonyModule.selectorGraphics[3];
        // Icon 1 has no hair sprite and flipped eye layers; icons 0 and 2 have hair.
        for (int i = 0; i < 3; i++) sel.iconGraphics[i] = new uiSelectPonyModule.selectorGraphics { face = new Sprite(), eyes = new Sprite(), backeyes = new Sprite(), hair = i == 1 ? null : new Sprite(), flipEyeLayers = i == 1 };
        sel.normalSprite = new Sprite(); sel.selectedSprite = new Sprite(); sel.petSprite = new Sprite(); sel.patientSprite = new Sprite();
        return ui;
    }

    public static void Hospital()
    {
        // Unlike Menu, this builds no Globals, Inventory or locales.
        Ads();
        MainCamera();
        Map(-20f, 20f, -4f, 12f);
        // The benches hold three seats: world x -6 and -4.5, and 4.
        Bench("Hospital Bench 1", new Vector3(-6f, 0f, 10.3f), 2);
        Bench("Hospital Bench 2", new Vector3(4f, 0f, 10.3f), 1);
        Add<timeController>(Obj("Time Controller"));
        GameUI();
    }

    // A patient or pet prefab with the children and components the pony scripts look up.
    public static GameObject Pony(string name, bool patient)
    {
        var root = Engine.CreatePrefab(name);
        // Each prefab root is scaled to 0.22 on all axes.
        root.transform.localScale = new Vector3(0.22f, 0.22f, 0.22f);
        root.AddComponent<Animator>();
        var pc = Add<ponyController>(root);
        var ai = Add<ponyAI>(root);
        pc.healthStats = Add<ponyHealthStats>(root);
        // Controller and AI reference each other.
        pc.AIController = ai; ai.PC = pc;
        var arm = Obj("Armature", root.transform);
        var psc = Add<ponySortingController>(arm);
        var pmh = Add<ponyMovementHelper>(arm);
        var body = Sprite("Body Layer", arm.transform);
        // The body is tagged "Player" on layer 9. Its Rigidbody2D must exist before the legs are
        // made, because Limb hinges them to it.
        body.tag = "Player"; body.layer = 9;
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        var head = Limb("Head", body);
        var t = head.transform;
        // Eyes are head sprites, each with its own Animator.
        GameObject Eye(string n) { var e = Sprite(n, t); e.AddComponent<Animator>(); return e; }
        pc.armature = new ponyController.ponyRagdoll
        {
            hair = Sprite("Hair", t), hairBack = Sprite("Hair Back", t), head = head, leftEar = Sprite("Left Ear", t), rightEar = Sprite("Right Ear", t),
            leftEye = Eye("Left Eye"), leftEyeBlink = Eye("Left Eye Blink"), rightEye = Eye("Right Eye"), rightEyeBlink = Eye("Right Eye Blink"),
            body = body, leftHand = Limb("Left Hand", body), rightHand = Limb("Right Hand", body), leftLeg = Limb("Left Leg", body, true), rightLeg = Limb("Right Leg", body, true)
        };
        // Hat and glasses start inactive.
        pc.hatSprite = Sprite("Hat", t, false).GetComponent<SpriteRenderer>();
        pc.glassesSprite = Sprite("Glasses", t, false).GetComponent<SpriteRenderer>();
        var mouth = Sprite("Mouth", t);
        // Face/Jaw/Mouth Collider under the head is tagged "Mouth"; the lowercase "mouth" below it
        // is a separate trigger.
        Obj("Mouth Collider", Obj("Jaw", Obj("Face", t).transform).transform).tag = "Mouth";
        Obj("mouth", t).AddComponent<BoxCollider2D>().isTrigger = true;
        var bar = Add<ponyBarController>(Obj("Pony Bar", Add<ponyBarRotator>(Obj("Bar Rotator", t)).transform));
        // These lists exist here from their initializers or from Add, which replaces a null List
        // with an empty one. The five warning slots start inactive.
        for (int i = 0; i < 5; i++) { bar.warningSlotInstances.Add(Sprite("Warning " + i, bar.transform, false)); bar.warningSlotSprites.Add(new Sprite()); }
        Obj("Sit Point Collider", body.transform).AddComponent<BoxCollider2D>();
        var door = Obj("Door Collider", body.transform);
        door.tag = "Player";
        door.AddComponent<BoxCollider2D>();
        var cloth = Add<ponyClothController>(root);
        cloth.isLaying = false; cloth.PC = pc;
        cloth.shirtBaseLayer = Sprite("Shirt", body.transform); cloth.shirtLeftLayer = Sprite("Shirt Left", body.transform); cloth.shirtRightLayer = Sprite("Shirt Right", body.transform);
        cloth.legsBaseLayer = Sprite("Pants", body.transform); cloth.legsLeftLayer = Sprite("Pants Left", body.transform); cloth.legsRightLayer = Sprite("Pants Right", body.transform);
        cloth.pampers = Sprite("Pampers", body.transform);
        var pdc = Add<ponyDragController>(body);
        pc.PDC = pdc;
        // The body is both the dragged object and the object holding the drag controller.
        pdc.PC = pc; pdc.PSC = psc; pdc.PMH = pmh; pdc.draggableObject = body;
        pdc.draggingEffect = Obj("Dragging Effect", body.transform).AddComponent<ParticleSystem>();
        var joint = Obj("Draggable Joint", arm.transform, false);
        joint.AddComponent<Rigidbody2D>();
        joint.AddComponent<LineRenderer>().enabled = false;
        pdc.draggableJoint = joint;
        pmh.PC = pc;
        // Movement helper and drag controller share one arrow object.
        pmh.arrowObject = pdc.arrowObject = Sprite("Arrow", arm.transform);
        pmh.bedObjects = new[] { "Checkup Bed", "Procedure Bed", "Operation Bed" };
        var snd = Obj("Sound Emitter", root.transform);
        snd.AddComponent<AudioSource>();
        pc.soundEmitter = Add<audioController>(snd);
        // Clip names take the prefab name, so "Patient 0" gets a one-second "Patient 0 Idle".
        AudioClip[] Sounds(string n) => new[] { Clip(name + " " + n, 1f) };
        pc.soundList = new ponyController.animalSounds { idleSounds = Sounds("Idle"), grabSounds = Sounds("Grab"), bumpSounds = Sounds("Bump"), chewSounds = Sounds("Chew"), sleepSounds = Sounds("Sleep") };
        pc.animationList = new[] { new ponyController.ponyAnimation { name = "Ragdoll" }, new ponyController.ponyAnimation { name = "Sit" }, new ponyController.ponyAnimation { name = "Sleeping" } };
        pc.followButton = Obj("Follow Button", root.transform);
        pc.followButton.AddComponent<Button>();
        // The death timer starts inactive, with an icon and a TextMesh timer.
        pc.deathTimerObject = Obj("Death Timer", root.transform, false);
        Sprite("Icon", pc.deathTimerObject.transform);
        var timer = Obj("Timer", pc.deathTimerObject.transform);
        timer.AddComponent<MeshRenderer>(); timer.AddComponent<TextMesh>();
        var dialer = Add<ponyDialer>(root);
        dialer.quoteCloud = Obj("Quote Cloud", root.transform, false);
        Obj("Text", Sprite("Bubble", dialer.quoteCloud.transform).transform).AddComponent<TextMesh>();
        var emote = Add<ponyEmoteController>(root);
        emote.mouthAnimator = mouth.AddComponent<Animator>();
        emote.leftEye = pc.armature.leftEyeBlink; emote.rightEye = pc.armature.rightEyeBlink;
        // emoteList is non-null here because Add creates serializable classes left null.
        emote.emoteList.emotes = new ponyEmoteController.ponyEmote[4];
        var emotes = new[] { "MOUTH_IDLE_HAPPY", "MOUTH_IDLE_SAD", "MOUTH_IDLE_EATFOOD", "MOUTH_IDLE_EATFOODEND" };
        // Only the first emote uses a coloured texture.
        for (int i = 0; i < 4; i++) emote.emoteList.emotes[i] = new ponyEmoteController.ponyEmote { name = emotes[i], coloredTexture = i == 0 };
        var eyes = Add<ponyEyesController>(root);
        eyes.leftEyeBack = pc.armature.leftEye.GetComponent<SpriteRenderer>(); eyes.rightEyeBack = pc.armature.rightEye.GetComponent<SpriteRenderer>();
        eyes.leftEyeFront = pc.armature.leftEyeBlink.GetComponent<SpriteRenderer>(); eyes.rightEyeFront = pc.armature.rightEyeBlink.GetComponent<SpriteRenderer>();
        eyes.referenceCenterL = Obj("Eye Center L", t).transform; eyes.referencePointL = Obj("Eye Point L", eyes.referenceCenterL).transform;
        eyes.referenceCenterR = Obj("Eye Center R", t).transform; eyes.referencePointR = Obj("Eye Point R", eyes.referenceCenterR).transform;
        if (patient)
        {
            var cloud = Add<ponyCloudController>(Obj("Cloud", root.transform));
            cloud.PC = pc;
            cloud.locationIcon = Sprite("Location Icon", cloud.transform).GetComponent<SpriteRenderer>();
            cloud.checkupIcon = new Sprite(); cloud.procedureIcon = new Sprite(); cloud.operationIcon = new Sprite();
        }
        // This has to come last. The true argument includes inactive renderers, so hat, glasses,
        // warning slots and a patient's location icon are all collected; a sprite added after this
        // call would be missed.
        psc.ponyRenderers = root.GetComponentsInChildren<SpriteRenderer>(true);
        return root;
    }

    // An armature part: SpriteRenderer and Rigidbody2D (legs hinged to the body).
    static GameObject Limb(string name, GameObject body, bool hinge = false)
    {
        var g = Sprite(name, body.transform);
        g.AddComponent<Rigidbody2D>();
        // The hinge needs body's Rigidbody2D, which Pony adds before making any limb. Head and
        // hands get no hinge.
        if (hinge) g.AddComponent<HingeJoint2D>().connectedBody = body.GetComponent<Rigidbody2D>();
        return g;
    }
}
