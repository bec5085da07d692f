/*
 * Registers builder delegates under three scene names in Host's Scenes table: the hospital
 * (Host.Hospital plus doors, spawn points and beds), the living room and the forest. Room and
 * Forest first call Ads and MainCamera. They then fill each controller's serialized fields with
 * generated objects, sprites and materials, so the game's own scripts can run against them. Doors,
 * spawn points, the sofa and the ball all sit on the z=10.3 plane, and the back wall sits behind
 * them at z=11.
 */
using UnityEngine;
using UnityEngine.UI;
using static Host;

// Rooms and world: the hospital with doors, a living room (walls, furniture, toys, tutorial, shops), the forest.
public static class WorldScenes
{
    public static void Install()
    {
        // The Living Room Door at x=16 is patient-only with a non-camera map volume; the Pet Door
        // at x=-16 gets no volume because cameraOnly stays null. Spawn points are named after
        // scenes, plus DefaultSpawn at x=3.
        Scenes["TestMapHospital"] = () => { Host.Hospital(); Door("Living Room Door", "LeftLivingRoom", 16f, patientOnly: true, cameraOnly: false); Door("Pet Door", "RightLivingRoom", -16f, petOnly: true); Spawn("LeftLivingRoom", 14f); Spawn("DefaultSpawn", 3f); Beds(); };
        Scenes["LeftLivingRoom"] = Room;
        Scenes["TestMapForest"] = Forest;
    }

    // The beds that a patient's arrow points at, each with its arrows.
    static void Beds()
    {
        // Each bed gets its own World Arrow and Arrow Icon children.
        foreach (var n in new[] { "Checkup Bed", "Procedure Bed", "Operation Bed" })
        {
            var b = Obj(n);
            Obj("World Arrow", b.transform, false);
            Obj("Arrow Icon", b.transform, false);
        }
    }

    /// <summary>
    /// cameraOnly is tri-state: null adds no mapButtonVolume, while true or false adds one and
    /// copies the value into isCameraOnly.
    /// </summary>
    static GameObject Door(string name, string scene, float x, bool patientOnly = false, bool petOnly = false, bool? cameraOnly = null)
    {
        var g = Obj(name);
        g.tag = "Door";
        g.transform.position = new Vector3(x, 0f, 10.3f);
        // A trigger, so the OnTriggerEnter2D/OnTriggerExit2D messages that DropOnDoor sends reach
        // the door.
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        var d = Add<doorController>(g);
        d.isPatientOnly = patientOnly; d.isPetOnly = petOnly;
        var t = Add<doorTransitionController>(g);
        // The transition target scene and its fade prefab; FadePrefab is called again for each
        // door.
        t.sceneName = scene; t.fadeOutPrefab = FadePrefab();
        if (cameraOnly != null) Add<mapButtonVolume>(g).isCameraOnly = cameraOnly.Value;
        return g;
    }

    static void Spawn(string name, float x)
    {
        var g = Obj(name + " Spawn Point");
        g.transform.position = new Vector3(x, 0f, 10.3f);
        Add<doorSpawnPoint>(g).name = name;
    }

    /// <summary>
    /// Three materials named "n 0", "n 1", "n 2" with IDs 0 to 2. Stepping back from ID 0 therefore
    /// wraps to "Wall 2", as J34 expects.
    /// </summary>
    static mapInfo.wallMaterial[] Mats(string n) => new[] { Mat(n, 0), Mat(n, 1), Mat(n, 2) };
    static mapInfo.wallMaterial Mat(string n, int id) => new mapInfo.wallMaterial { ID = id, material = new Material((Shader)null) { name = n + " " + id } };

    static void Room()
    {
        Ads();
        MainCamera();
        var map = Map(-10f, 10f, -4f, 8f);
        map.wallMaterials = Mats("Wall"); map.floorMaterials = Mats("Floor"); map.ceilingMaterials = Mats("Ceiling");
        // A chained assignment, so selected, floor and ceiling icon lists share one three-sprite
        // array.
        map.selectedMaterialIconList = map.floorMaterialIconList = map.ceilingMaterialIconList = new[] { new Sprite(), new Sprite(), new Sprite() };
        var wall = Obj("Back Wall");
        wall.transform.position = new Vector3(0f, 2f, 11f);
        wall.tag = "Wall";
        // A 20×12 box centred at (0, 2) spans x -10..10 and y -4..8, so the tap at (3, 4, 11) used
        // by J34 and J37 lands on the wall.
        wall.AddComponent<BoxCollider2D>().size = new Vector2(20f, 12f);
        var wc = Add<wallController>(wall);
        wc.currentWall.wallPrefix = "Wall";
        // A single mesh, whose sharedMaterial J34 reads to check material and colour.
        wc.currentWallMeshes = new[] { Obj("Mesh", wall.transform).AddComponent<MeshRenderer>() };
        var sofa = Sprite("Sofa", null);
        sofa.tag = "Custom Object";
        sofa.transform.position = new Vector3(4f, -3f, 10.3f);
        sofa.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        // Category 1 matches shop.setCategory(1) and furnitureList[1] in J35.
        Add<genericFurnitureController>(sofa).categoryID = 1;
        Door("Hospital Door", "TestMapHospital", -9f, cameraOnly: true);
        // J33 expects ponies arriving from the hospital at x=-4, this TestMapHospital spawn point.
        Spawn("TestMapHospital", -4f); Spawn("DefaultSpawn", 2f);
        Toys();

        var ui = GameUI();
        var canvas = GameObject.Find("Game UI/Canvas").transform;
        Obj("Wall Mode Panel", Obj("Custom Buttons Group", canvas).transform, false);
        var rc = Add<uiRoomCustom>(ui.customLayer);
        Widgets(rc, ui.customLayer.transform, "colorPicker", "confirmButton");
        // colorPicker is one of the names passed to Widgets just above and is read right after
        // that call; costTextParent on 175 is used the same way.
        rc.colorPicker.AddComponent<CUIColorPicker>();
        Obj("Picked", rc.colorPicker.transform).AddComponent<Image>();
        for (int i = 0; i < 2; i++) Obj("Cost " + i, rc.costTextParent.transform).AddComponent<Text>();
        ui.customFurLayer.SetActive(true);
        var fc = Add<uiFurnitureCustom>(ui.customFurLayer);
        Widgets(fc, ui.customFurLayer.transform);
        fc.UIC = ui;
        Widgets(Add<uiFurshopController>(ui.furShopLayer), ui.furShopLayer.transform, "itemPrice", "buyButton");
        var cp = Add<uiCreatePonyWindow>(ui.createPonyLayer);
        cp.animalPartsList = new uiCreatePonyWindow.animalParts[3];
        cp.animalButtons = new uiCreatePonyWindow.animalSelector[3];
        // Three animal slots, each with its own Image as background; the pet prefabs come from the
        // gameController found in the scene.
        for (int i = 0; i < 3; i++) cp.animalButtons[i].background = Obj("Animal " + i, ui.createPonyLayer.transform).AddComponent<Image>();
        // Needs a gameController in place when the room is built; WorldTests.Room loads Menu
        // first.
        cp.animalPrefabs = Object.FindObjectOfType<gameController>().PetPrefabs;
        Widgets(cp, ui.createPonyLayer.transform, "confirmButton");

        // This hint object is also the Room tutorial's prefab on 196.
        var hint = Obj("Room Tutorial", canvas, false);
        hint.AddComponent<RectTransform>();
        var hc = Add<uiHintController>(hint);
        Widgets(hc, hint.transform, "textRenderer");
        hc.hintSlides = new uiHintController.hintSlide[4];
        // Text IDs run 10..13, and slides 1 and 3 are disabled. Slide 2 hides zoomInButton and the
        // others hide ui.buttons. In J38, slide 0 shows locale[10]; nextSlide skips 1 to show
        // locale[12], then skips 3 and closes.
        for (int i = 0; i < 4; i++) hc.hintSlides[i] = new uiHintController.hintSlide { ID = i, textID = 10 + i, isDisabled = i % 2 == 1, objectsToHide = new[] { i == 2 ? ui.zoomInButton : ui.buttons }, objectsToShow = new GameObject[0] };
        var sel = Add<uiTutorialSelector>(Obj("Tutorial Selector", canvas));
        sel.buttonImage = Obj("Tutorial Button", canvas, false).AddComponent<Image>();
        // A single tutorial for LeftLivingRoom with showFirstTime set; J38 expects it on the first
        // visit only.
        sel.tutorialList = new[] { new uiTutorialSelector.tutorialEntry { name = "Room", location = new[] { "LeftLivingRoom" }, showFirstTime = true, prefab = hint, icon = new Sprite() } };
        var oc = Add<uiOverlapController>(Obj("Overlap Controller", canvas));
        oc.tutorialController = sel;
        // The overlap controller watches the map and furniture-shop layers; with the map open, J38
        // expects dragging to be refused.
        oc.GUIModules = new[] { ui.mapLayer, ui.furShopLayer };
    }

    static void Toys()
    {
        Add<trampolineController>(Obj("Trampoline"));
        Add<gorkaController>(Obj("Slide"));
        var lift = Add<liftController>(Obj("Lift"));
        // Each lift side has one door child; with doorSpeed 0.1, J37 allows 15 frames for the
        // doors to move.
        lift.leftDoor = new[] { Obj("Left Door", lift.transform) };
        lift.rightDoor = new[] { Obj("Right Door", lift.transform) };
        lift.doorSpeed = 0.1f;
        var ball = Sprite("Ball", null);
        ball.transform.position = new Vector3(-3f, -3f, 10.3f);
        ball.AddComponent<Rigidbody2D>();
        // A Rigidbody2D plus MouseDrag, so a drag release can give it a velocity.
        Add<MouseDrag>(ball);
    }

    static GameObject Particle(string name)
    {
        // Both particle prefabs are built the same way, with a ParticleSystem and a
        // woodChunksController.
        var p = Engine.CreatePrefab(name);
        p.AddComponent<ParticleSystem>();
        Add<woodChunksController>(p);
        return p;
    }

    static void Forest()
    {
        Ads();
        MainCamera();
        var canvas = Canvas("Foreground Canvas").transform;
        var f = Add<forestWorkController>(Obj("Forest Work"));
        f.fadeOutPrefab = FadePrefab();
        f.breakingChunksParticle = Particle("Chunks");
        f.breakingWoodParticle = Particle("Split Wood");
        f.axeObject = Sprite("Axe", null);
        f.axeObject.AddComponent<Animator>();
        f.woodObject = Sprite("Log", null);
        Obj("Hit Point", f.woodObject.transform);
        Widgets(f, canvas, "buyButton", "circleObject", "prevWoodButton", "nextWoodButton", "currentAxeIcon", "currentAxeIconBorder");
        // A local helper that adds a Text on its own canvas child; the labels come in text and
        // shadow pairs.
        Text T(string n) => Obj(n, canvas).AddComponent<Text>();
        f.currentBitsLabels = new[] { T("Bits"), T("Bits Shadow") };
        f.currentRubiesLabels = new[] { T("Rubies"), T("Rubies Shadow") };
        f.upgradeCostLabels = new[] { T("Cost"), T("Cost Shadow") };
        f.bitsIconList = new[] { Obj("Bits Icon", canvas).AddComponent<Image>(), Obj("Cost Icon", canvas).AddComponent<Image>() };
        // Four axe sprites; J36 stops charging for upgrades at axe level 4.
        f.axeIconList = new[] { new Sprite("Axe 1"), new Sprite("Axe 2"), new Sprite("Axe 3"), new Sprite("Axe 4") };
        // Three kinds of wood with strengths 100, 150 and 200; nextWood and prevWood step through
        // this list.
        f.woodList = new[] { new forestWorkController.woodParams { color = new Color(0.6f, 0.4f, 0.2f), strength = 100 }, new forestWorkController.woodParams { color = Color.gray, strength = 150 }, new forestWorkController.woodParams { color = Color.black, strength = 200 } };
    }
}
