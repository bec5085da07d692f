/*
 * Registers scene builders that the test host runs when a scene loads, so the hospital, its three
 * treatment rooms and the cure items exist as the game's controllers expect. Install copies the
 * Scenes dictionary and then overwrites entries. Menu and TestMapHospital each run their saved
 * builder first and then add cure inventory entries or beds and the shop. Each room name maps to
 * its own builder. Uninstall depends on the copy that Install made. Cures, Beds and Rooms are read
 * by index in parallel: bed i leads to Rooms[i], and cure i is both inventory id 21 + i and shop
 * row i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host;

// The hospital's beds, door spawn points and cure shop, the three treatment rooms, and the cure items of the Inventory.
public static class HospitalScenes
{
    /// <summary>
    /// Seven cures, so inventory ids run from 21 (Antibiotic) to 27 (Zekorin). Index 0 is also the
    /// one shop item priced at 1500; all others cost 5.
    /// </summary>
    public static readonly string[] Cures = { "Antibiotic", "Aspirin", "Badjer Jeez", "Belkozin", "Molestin", "Vitamin", "Zekorin" };
    /// <summary>
    /// HospitalTests finds each seat by Beds[i] + "/Sit Point 1", so renaming a bed breaks those
    /// lookups.
    /// </summary>
    public static readonly string[] Beds = { "Checkup Bed", "Procedure Bed", "Operation Bed" };
    public static readonly string[] Rooms = { "Construction_CheckupRoom", "Construction_ProcedureRoom", "Construction_OperationRoom" };
    /// <summary>
    /// Snapshot of Scenes taken by Install. The wrappers call through it, and Uninstall restores
    /// from it.
    /// </summary>
    static Dictionary<string, Action> saved;

    public static void Install()
    {
        // The copy must be taken before any overwrite. Otherwise Scenes["Menu"] called from inside
        // the new Menu entry would be the wrapper itself and would recurse.
        saved = new Dictionary<string, Action>(Scenes);
        // The original Menu builder runs first because CureItems looks up the Inventory that
        // builder creates.
        Scenes["Menu"] = () => { saved["Menu"](); CureItems(); };
        Scenes["TestMapHospital"] = () => { saved["TestMapHospital"](); Hospital(); };
        Scenes[Rooms[0]] = CheckupRoom;
        Scenes[Rooms[1]] = ProcedureRoom;
        Scenes[Rooms[2]] = OperationRoom;
    }

    /// <summary>
    /// Clears first so the three room entries added by Install are dropped, then puts every saved
    /// entry back.
    /// </summary>
    public static void Uninstall() { Scenes.Clear(); foreach (var e in saved) Scenes[e.Key] = e.Value; }

    /// <summary>
    /// A UI button with both an Image and a Button component. It is created inactive when active is
    /// false, as the bed's Treat button is.
    /// </summary>
    static GameObject Button(string name, Transform parent, bool active = true) { var g = Obj(name, parent, active); g.AddComponent<Image>(); g.AddComponent<Button>(); return g; }
    static Text Txt(string name, Transform parent) => Obj(name, parent).AddComponent<Text>();
    static Image Img(string name, Transform parent) => Obj(name, parent).AddComponent<Image>();
    /// <summary>
    /// Fills an array by calling f once per index. For example, Many(3, f) returns { f(0), f(1),
    /// f(2) }.
    /// </summary>
    static T[] Many<T>(int n, Func<int, T> f) { var a = new T[n]; for (int i = 0; i < n; i++) a[i] = f(i); return a; }

    // Inventory items 21-27 (the ids uiController.CureEventShow gives) are the cures, category 100, each with its pill prefab.
    static void CureItems()
    {
        // Writes indexes 21 to 27, so inventoryContent needs at least 28 entries.
        var inv = UnityEngine.Object.FindObjectOfType<Inventory>();
        for (int i = 0; i < Cures.Length; i++)
        {
            var pill = Engine.CreatePrefab(Cures[i] + " Pill");
            var item = Add<GenericUIItem>(pill);
            item.name = Cures[i];
            item.itemType = GenericUIItem.itemTypes.Medicine;
            // For i = 2, "Badjer Jeez" goes into slot 23 with id 23, category 100 and a cap of 50.
            // The shop test relies on that cap.
            inv.inventoryContent[21 + i] = new Inventory.InventoryItem { id = 21 + i, name = Cures[i], category = 100, amount = 1, maxAmount = 50, icon = new Sprite(), uiSpawnPrefab = pill };
        }
    }

    static void Hospital()
    {
        // Beds stand at x = -12 + 8i, so at -12, -4 and 4, with y 2. Each room's spawn point below
        // shares the bed's x at y -2, so a patient coming back appears under the bed it left from.
        for (int i = 0; i < 3; i++)
        {
            var bed = Obj(Beds[i]);
            bed.transform.position = new Vector3(-12f + 8f * i, 2f, 10.3f);
            var dtc = Add<doorTransitionController>(bed);
            // The transition loads Rooms[i], which ties bed 0 to the checkup room, bed 1 to the
            // procedure room and bed 2 to the operation room.
            dtc.sceneName = Rooms[i]; dtc.fadeOutPrefab = FadePrefab();
            Obj("World Arrow", bed.transform, false); Obj("Arrow Icon", bed.transform, false);
            // The seat sits at the bed's origin. Its BoxCollider2D is what DragToBed's trigger
            // message refers to, and sitPointController finds it by this name.
            var sp = Obj("Sit Point 1", bed.transform);
            sp.transform.localPosition = Vector3.zero;
            sp.AddComponent<BoxCollider2D>();
            var spc = Add<sitPointController>(sp);
            spc.isBed = spc.isPatientOnly = true;
            // The single action button starts inactive. The tests expect seating a patient to
            // switch it on.
            spc.actionButtons = new[] { Button("Treat Button", sp.transform, false) };
            // Each bed gets its own Pony Transition prefab carrying ponyTransition and
            // ponyHealthStats.
            spc.ponyTransitionPrefab = Engine.CreatePrefab("Pony Transition");
            Add<ponyTransition>(spc.ponyTransitionPrefab); Add<ponyHealthStats>(spc.ponyTransitionPrefab);
            var dsp = Obj(Rooms[i] + " Spawn Point");
            dsp.transform.position = new Vector3(-12f + 8f * i, -2f, 10.3f);
            Add<doorSpawnPoint>(dsp).name = Rooms[i];
        }
        // Runs after the original hospital builder, which has to have created a uiController with
        // a cureShopLayer.
        CureShop(UnityEngine.Object.FindObjectOfType<uiController>().cureShopLayer);
    }

    // cureShopController on a window: one row per cure (icon, name, price, count).
    static void CureShop(GameObject window)
    {
        var shop = Add<cureShopController>(window);
        // Item i is Cures[i]. The cost is 1500 when i == 0 and 5 otherwise, so Antibiotic costs
        // 1500 and Aspirin costs 5.
        shop.itemList = Many(Cures.Length, i => new cureShopController.shopItem { icon = new Sprite(), name = Cures[i], cost = i == 0 ? 1500 : 5 });
        shop.uiItemList = Many(Cures.Length, i =>
        {
            var row = Obj("Row " + i, window.transform);
            // Child order is Icon 0, Name 1, Price 2, Count 3. The shop test reads child 1 for the
            // name and child 3 for the count.
            Img("Icon", row.transform); Txt("Name", row.transform); Txt("Price", row.transform); Txt("Count", row.transform);
            return row;
        });
    }

    // The patient lying in a room: layingPonyController's renderers, the mouth at "<root>/Head/Face/Mouth".
    static layingPonyController LayingPony(Transform parent)
    {
        var root = Obj("Laying Pony", parent);
        var lp = Add<layingPonyController>(root);
        // Every public SpriteRenderer field of layingPonyController gets a sprite object named
        // after the field. The third argument is false only for fields whose names start with
        // "hat" or "glasses".
        foreach (var f in typeof(layingPonyController).GetFields())
            if (f.FieldType == typeof(SpriteRenderer)) f.SetValue(lp, Sprite(f.Name, root.transform, !f.Name.StartsWith("hat") && !f.Name.StartsWith("glasses")).GetComponent<SpriteRenderer>());
        lp.operationRoomAccessoriesRoot = Obj("Accessories", root.transform);
        Obj("Oxygen Mask", lp.operationRoomAccessoriesRoot.transform);
        lp.soundEmitter = Audio("Sound Emitter", root.transform);
        // Head, Face and Mouth are nested so that the path "Laying Pony/Head/Face/Mouth" resolves
        // when the pony is at the root. The "Mouth" tag and the collider are what the pill drop is
        // checked against.
        var mouth = Obj("Mouth", Obj("Face", Obj("Head", root.transform).transform).transform);
        mouth.tag = "Mouth";
        mouth.AddComponent<BoxCollider2D>();
        return lp;
    }

    static void CheckupRoom()
    {
        MainCamera(); Ads();
        var room = Obj("Checkup Room");
        var canvas = Canvas("Canvas", room.transform).transform;
        var cc = Add<checkupController>(room);
        // Each of the three label objects takes child 0 of a fresh Label as its text and child 1
        // as its outline.
        foreach (var l in new[] { cc.bloodPressureLabel, cc.temperatureLabel, cc.pulseLabel })
        {
            var g = Label("Label", canvas);
            l.text = g.transform.GetChild(0).gameObject; l.outline = g.transform.GetChild(1).gameObject;
        }
        cc.checkupObject = Obj("Checkup", canvas);
        cc.thermometerButton = Button("Thermometer Button", cc.checkupObject.transform);
        cc.tonometerButton = Button("Tonometer Button", cc.checkupObject.transform);
        cc.stethoscopeButton = Button("Stethoscope Button", cc.checkupObject.transform);
        // The thermometre starts inactive. Its genericTool shows readings through the child
        // "Value" text.
        cc.thermometreTool = Obj("Thermometre", room.transform, false);
        Add<genericTool>(cc.thermometreTool).toolLabel = Txt("Value", cc.thermometreTool.transform).gameObject;
        (cc.tonometerTool = Obj("Tonometer", room.transform, false)).AddComponent<UnityEngine.Animations.ParentConstraint>();
        Obj("Tonometre Point", room.transform);
        cc.checkElements = new[] { Obj("Check Hint", canvas) };
        cc.fadeOutPrefab = FadePrefab();
        LayingPony(room.transform);

        // The diagnosis book is a separate inactive root object with its own canvas. It holds 3
        // state icons, 5 injury and 5 cure slots, and 2 solution texts.
        cc.bookObject = Obj("Diagnosis Layer", null, false);
        var book = cc.bookObject.transform;
        Canvas("Canvas", book);
        var sl = Add<uiSolutionLayerController>(cc.bookObject);
        sl.stateIcons = Many(3, i => new Sprite());
        sl.stateIconObjects = Many(3, i => Img("State " + i, book));
        sl.injuresImageList = Many(5, i => Img("Injure Icon " + i, book));
        sl.cureImageList = Many(5, i => Img("Cure Icon " + i, book));
        sl.injuresNameList = Many(5, i => Txt("Injure " + i, book));
        sl.cureNameList = Many(5, i => Txt("Cure " + i, book));
        sl.solutionList = Many(2, i => Txt("Text", Obj("Solution " + i, book).transform));
        sl.fadeOutPrefab = FadePrefab();
        Widgets(sl, book, "firstPage");
        Widgets(cc, cc.checkupObject.transform);
    }

    static void ProcedureRoom()
    {
        MainCamera(); Ads();
        var canvas = Canvas().transform;
        var prc = Add<procedureRoomController>(Obj("Procedure Room"));
        (prc.contentScroller = Obj("Content", canvas)).AddComponent<RectTransform>();
        // Eight inactive item buttons, each with Name and Amount texts and a livingRoomButton. The
        // procedure test picks one by the cure's index in itemsByCategory.
        prc.contentButtons = Many(8, i =>
        {
            var b = Button("Item " + i, prc.contentScroller.transform, false);
            b.AddComponent<RectTransform>();
            Txt("Name", b.transform); Txt("Amount", b.transform);
            Add<livingRoomButton>(b);
            return b;
        });
        prc.cureLabelList = Many(5, i => Txt("Cure " + i, canvas));
        prc.fadeOutPrefab = FadePrefab();
        CureShop(Obj("Cure Shop", canvas, false));
        // Built with no parent, so the mouth path from the root holds here too.
        LayingPony(null);
    }

    static void OperationRoom()
    {
        MainCamera(); Ads();
        var canvas = Canvas().transform;
        var orc = Add<operationRoomController>(Obj("Operation Room"));
        orc.closeButton = Button("Close", canvas).GetComponent<Button>();
        orc.operationButton = Button("Operation", canvas).GetComponent<Button>();
        orc.operationButtonS = Button("Kidney Operation", canvas).GetComponent<Button>();
        orc.boneGameTutorial = Obj("Bone Tutorial", canvas, false);
        (orc.pochkaGameTutorial = Obj("Pochka Tutorial", canvas, false)).AddComponent<RectTransform>();
        orc.fadeOutPrefab = FadePrefab();
        var pony = LayingPony(null).transform;
        // Each of the five parts holds an inactive Bone: child 0 is "Bone Base" and children 1 to
        // 8 are Slots 0 to 7 with boneIndex 0 to 7. The bone test reads GetChild(1 + k) for that
        // reason.
        var parts = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            var part = Sprite("Part " + i, pony);
            var lpp = Add<layingPonyPartController>(part);
            lpp.limbID = i; lpp.boneObject = Obj("Bone", part.transform, false);
            Sprite("Bone Base", lpp.boneObject.transform);
            for (int k = 0; k < 8; k++)
            {
                var slot = Sprite("Slot " + k, lpp.boneObject.transform);
                slot.AddComponent<BoxCollider2D>();
                Add<genericBoneFragment>(slot).boneIndex = k;
                Obj("Fixed", slot.transform, false);
            }
            lpp.meatObject = Obj("Meat", part.transform, false);
            parts[i] = part;
        }
        // Two inactive kidneys. Each has an inactive "Stones" object under its Stone Layer, plus a
        // Kidney sprite.
        var kidneys = Many(2, i =>
        {
            var k = Obj("Kidney " + i, pony, false);
            Obj("Stones", Sprite("Stone Layer", k.transform).transform, false);
            Sprite("Kidney", k.transform);
            return k;
        });
        var a = new operationRoomController.animalComponents { bodyComponents = parts, pochkaList = kidneys, hiddenLayer = Obj("Hidden Layer", pony) };
        // All three entries share one animalComponents value, so every index resolves to the same
        // parts and kidneys.
        orc.animalParts = new[] { a, a, a };

        // Bone UI prefab: a boneMiniGameController under Game/Controller, four draggable chunks
        // with isStatic false, and 5 limbs of 8 sprites each to match the 5 parts of 8 slots.
        var bone = Engine.CreatePrefab("Bone UI");
        var bmg = Add<boneMiniGameController>(Obj("Controller", Obj("Game", bone.transform).transform));
        bmg.confirmButton = Button("Confirm", bone.transform, false);
        Obj("Page", Obj("Tutorial", bone.transform).transform, false);
        bmg.boneChunkList = Many(4, i =>
        {
            var c = Img("Chunk " + i, bmg.transform).gameObject;
            c.AddComponent<RectTransform>();
            c.AddComponent<BoxCollider2D>();
            Add<genericBoneFragment>(c).isStatic = false;
            return c;
        });
        bmg.boneSpriteList = Many(5, i => new boneMiniGameController.limbChunks { name = "Limb " + i, chunks = Many(8, k => new Sprite()) });
        orc.boneUIPrefab = bone;

        // The kidney game's prefab. Stones spawn under "Stone Spawn", and the "Stone Collision"
        // collider is the stripe the test reports a stone entering before it presses Hit.
        var pochka = Engine.CreatePrefab("Pochka UI");
        pochka.AddComponent<AudioSource>();
        Add<audioController>(pochka);
        var pmg = Add<pochkaMiniGame>(pochka);
        var stone = Engine.CreatePrefab("Stone");
        stone.AddComponent<BoxCollider2D>();
        var psc = Add<pochkaStoneController>(stone);
        psc.deathSounds = new[] { Clip("Crack", 0.5f) };
        psc.particlePrefab = Engine.CreatePrefab("Stone Particle");
        Obj("Particles", psc.particlePrefab.transform);
        pmg.stonePrefab = stone;
        pmg.stoneSpawnPosition = Obj("Stone Spawn", pochka.transform);
        Obj("Stone Collision", pochka.transform).AddComponent<BoxCollider2D>();
        pmg.hitButton = Button("Hit", pochka.transform);
        pmg.confirmButton = Button("Confirm", pochka.transform, false);
        (pmg.stripeObject = Obj("Stripe", pochka.transform)).AddComponent<Animator>().enabled = false;
        orc.pochkaUIPrefab = pochka;
    }
}
