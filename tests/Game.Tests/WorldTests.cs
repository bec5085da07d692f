/*
 * Drives the world scenes end to end: doors and spawn points, wall and furniture customisation
 * with saving and reloading, wood cutting, toys, and the room tutorial. Physics and mouse events
 * are delivered with SendMessage instead of a simulation, while Tap turns a world point into a
 * mouse position for code that reads Input. Most tests start with Menu loaded so that the
 * gameController exists. They then check the live objects and the PlayerPrefs that survive a scene
 * reload.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Runs after GameTest's constructor, so these builders are registered once the host install
    /// has run.
    /// </summary>
    public WorldTests() => WorldScenes.Install();

    static gameController GC => Find<gameController>();

    /// <summary>
    /// Menu goes first so that the gameController is in place for the room.
    /// </summary>
    static void Room() { Load("Menu"); Load("LeftLivingRoom"); }

    // The mouse over a world point (the main camera's perspective), pressed for one frame.
    static void Tap(Vector3 p)
    {
        var cam = Camera.main;
        var c = cam.transform.position;
        // k is the number of world units per pixel at the point's depth: the visible height there
        // is 2·d·tan(fov/2). With fov 60°, Screen.height 600 and d=20, k = 2·0.577·20/600 ≈
        // 0.0385, so a point 3 units right of the camera lands about 78 px right of centre.
        float k = 2f * Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2f) / Screen.height * (p.z - c.z);
        Input.mousePosition = new Vector3((p.x - c.x) / k + Screen.width / 2f, (p.y - c.y) / k + Screen.height / 2f, 0f);
        Input.PressMouseButton(0);
        Engine.Frame();
    }

    /// <summary>
    /// Null when no pony has that id, which is how tests see that a pony has left the scene.
    /// </summary>
    static ponyController Pony(int id) => Object.FindObjectsOfType<ponyController>().FirstOrDefault(p => p.currentPonyState.idValue == id);

    /// <summary>
    /// Same sequence as Play: one frame so the fade object exists, then its animation event called
    /// by hand.
    /// </summary>
    static void Fade() { Engine.Frame(); Find<FadeOutController>().startTransition(); Engine.Frames(5); }

    // Picked up, carried off its seat onto a door (its body slipping off the door's trigger), released there.
    static void DropOnDoor(ponyController pc, string door)
    {
        var body = pc.armature.body;
        var d = GameObject.Find(door);
        body.SendMessage("OnMouseDown");
        // ?. because the pony may not be seated.
        pc.sitPoint?.SendMessage("OnTriggerExit2D", body.transform.Find("Sit Point Collider").GetComponent<Collider2D>());
        d.SendMessage("OnTriggerEnter2D", body.transform.Find("Door Collider").GetComponent<Collider2D>());
        // The body's own collider leaving must not undo the entry of the door collider on the line
        // above; the assert checks this.
        d.SendMessage("OnTriggerExit2D", body.GetComponent<Collider2D>());
        Assert.True(GC.transitionReady && pc.DTC == d); // another collider leaving does not take the pony off the door
        body.SendMessage("OnTriggerEnter2D", d.GetComponent<Collider2D>());
        body.SendMessage("OnMouseUp");
        // A frame after the release lets the drop take effect.
        Engine.Frame();
    }

    [Fact]
    public void J33_PonyThroughDoorAppearsAtSpawnPoint_CameraOnlyTransition()
    {
        Load("Menu");
        Play();
        // The Pet Door is pet-only and pony 1 is a patient, so it stays and its ponyLayer_1
        // remains 0.
        DropOnDoor(Pony(1), "Pet Door");
        Assert.NotNull(Pony(1));
        Assert.Equal(0, PlayerPrefs.GetInt("ponyLayer_1"));

        DropOnDoor(Pony(0), "Living Room Door");
        DropOnDoor(Pony(2), "Living Room Door");
        Assert.Null(Pony(0));
        // Pony 0 is gone and is saved with layer 3 and destination TestMapHospital, the name of
        // the room's spawn point at x=-4.
        Assert.Equal((3, "TestMapHospital"), (PlayerPrefs.GetInt("ponyLayer_0"), PlayerPrefs.GetString("ponyDestinationDSP0")));

        // Both ponies sent through the door, not only the last one, stand at its spawn point.
        GameObject.Find("Living Room Door").GetComponent<mapButtonVolume>().simpleSceneTransition("LeftLivingRoom");
        Fade();
        Assert.Equal("LeftLivingRoom", SceneManager.GetActiveScene().name);
        // Both ponies sent through are placed, not only the last one, and the camera follows to
        // x=-4.
        Assert.Equal((-4f, -4f), (Pony(0).transform.position.x, Pony(2).transform.position.x));
        Assert.Equal(-4f, Camera.main.transform.position.x);

        GameObject.Find("Hospital Door").GetComponent<mapButtonVolume>().cameraTransition();
        Fade();
        Assert.Equal("TestMapHospital", SceneManager.GetActiveScene().name);
        // The camera lands at 3, the hospital's DefaultSpawn, not at the LeftLivingRoom spawn at
        // x=14.
        Assert.Equal(3f, Camera.main.transform.position.x);
        Assert.Null(Pony(0));
        Assert.NotNull(Pony(1));

        // A pony sent to a spawn point this scene lacks comes back where it was saved.
        PlayerPrefs.SetInt("ponyDSPEnabled1", 1);
        PlayerPrefs.SetString("ponyDestinationDSP1", "Old Door");
        Load("TestMapHospital");
        // "Old Door" is not a spawn point here, so the pony falls back to its saved positionX_1.
        Assert.Equal(PlayerPrefs.GetFloat("positionX_1"), Pony(1).transform.position.x);
    }

    [Fact]
    public void J34_WallMaterialAndColour_ConfirmCancelReload()
    {
        Room();
        var ui = Find<uiController>();
        (string, Color) Look() { var m = Find<wallController>().currentWallMeshes[0].sharedMaterial; return (m.name, m.color); }
        ui.customPressed();
        ui.customWallPressed();
        // Selects the back wall: (3, 4) lies inside its collider, at the wall's z of 11.
        Tap(new Vector3(3f, 4f, 11f));
        var rc = Find<uiRoomCustom>();
        rc.nextMaterial();
        rc.colorPicker.GetComponent<CUIColorPicker>().Color = Color.red;
        Engine.Frame();
        Assert.Equal(("Wall 0", Color.red), Look());
        rc.confirmClick();
        // The confirmed change costs 200 bits, 2000 to 1800, and value0 stores the same balance.
        Assert.Equal((1800, 1800), (GC.bitsAmount, PlayerPrefs.GetInt("value0")));
        // Saved under the scene, wall index and prefix: material ID 0 and the red channel 1.
        Assert.Equal((0, 1f), (PlayerPrefs.GetInt("LeftLivingRoom_wall0_pWall_matID"), PlayerPrefs.GetFloat("LeftLivingRoom_wall0_pWall_colorR")));

        ui.customPressed();
        ui.customWallPressed();
        Tap(new Vector3(3f, 4f, 11f));
        // prevMaterial from ID 0 wraps to "Wall 2".
        rc.prevMaterial();
        rc.colorPicker.GetComponent<CUIColorPicker>().Color = Color.blue;
        Engine.Frame();
        Assert.Equal(("Wall 2", Color.blue), Look());
        // Cancel restores the confirmed look and charges nothing.
        rc.cancelClick();
        Assert.Equal(("Wall 0", Color.red), Look());
        Assert.Equal(1800, GC.bitsAmount);

        // The reload rebuilds the room from the saved material and colour.
        Load("LeftLivingRoom");
        Assert.Equal(("Wall 0", Color.red), Look());
    }

    [Fact]
    public void J35_FurnitureBuy_ArrangeOwnedVariant_SaveReload()
    {
        Room();
        var ui = Find<uiController>();
        ui.furShopLayer.SetActive(true);
        Engine.Frame();
        var shop = Find<uiFurshopController>();
        shop.setCategory(1);
        shop.nextItem();
        shop.nextItem();
        shop.buyFurniture();
        // After the two buy calls the balance is 1800 and the buy button is hidden.
        shop.buyFurniture();
        Assert.Equal(1800, GC.bitsAmount);
        Assert.False(shop.buyButton.gameObject.activeSelf);
        shop.closePressed();

        ui.customPressed();
        ui.customItemsPressed();
        var sofa = Find<genericFurnitureController>();
        Tap(sofa.transform.position);
        var fc = Find<uiFurnitureCustom>();
        // The tap selected the sofa, which shows the movement block.
        Assert.True(fc.movementBlock.activeSelf);
        fc.nextItem();
        fc.nextItem();
        Engine.Frame();
        // While editing, the sofa shows variant 2's highlighted icon.
        Assert.Same(GC.furnitureList[1].items[2].highlightedIcon, sofa.GetComponent<SpriteRenderer>().sprite);
        for (int i = 0; i < 20; i++) fc.moveLeft();
        fc.saveState();

        Load("LeftLivingRoom");
        sofa = Find<genericFurnitureController>();
        Assert.Equal((2, -9f), (sofa.selectedSprite, sofa.transform.position.x));
        // After the reload, variant 2 and x=-9 are restored, and the plain icon replaces the
        // highlighted one.
        Assert.Same(GC.furnitureList[1].items[2].icon, sofa.GetComponent<SpriteRenderer>().sprite);

        // Reopened on the saved variant (the second owned one): its icon, and the previous owned one before it.
        ui = Find<uiController>();
        ui.customPressed();
        ui.customItemsPressed();
        Tap(sofa.transform.position);
        fc = Find<uiFurnitureCustom>();
        Assert.Same(GC.furnitureList[1].items[2].GUIIcon, fc.GUIIcon.sprite);
        fc.prevItem();
        // prevItem goes from variant 2 to 0, the previous owned variant.
        Assert.Equal(0, sofa.selectedSprite);
    }

    [Fact]
    public void J36_WoodCutting_HitsUpgradeTutorialHome()
    {
        Load("Menu");
        Load("TestMapForest");
        var f = Find<forestWorkController>();
        // The tutorial is shown on the first forest visit.
        Assert.True(f.tutorialObject.activeSelf);
        for (int i = 0; i < 3; i++) f.doHit();
        Assert.Equal(2000, GC.bitsAmount);
        f.doHit();
        // Three hits pay nothing and the fourth pays 3 bits; the balance is also saved to value0.
        Assert.Equal((2003, 2003), (GC.bitsAmount, PlayerPrefs.GetInt("value0")));
        Assert.False(f.woodObject.activeSelf);
        Engine.Frames(2);
        // The split log hides, then comes back after two frames.
        Assert.True(f.woodObject.activeSelf);

        f.axeUpgrade();
        // The first upgrade costs 150 (2003 to 1853) and sets level 2.
        Assert.Equal((1853, 2), (GC.bitsAmount, PlayerPrefs.GetInt("wWorkAxeLevel")));
        f.nextWood();
        f.nextWood();
        // From the first wood, next, next, prev leaves the second wood, with strength 150.
        f.prevWood();
        for (int i = 0; i < 3; i++) f.doHit();
        Assert.Equal(1859, GC.bitsAmount);
        f.axeUpgrade();
        f.axeUpgrade();
        f.axeUpgrade();
        // Levels 3 and 4 cost 300 and 450; the third call at level 4 charges nothing.
        Assert.Equal((1859 - 300 - 450, 4), (GC.bitsAmount, PlayerPrefs.GetInt("wWorkAxeLevel")));
        Assert.False(f.buyButton.activeSelf);

        f.goHome();
        Fade();
        Assert.Equal("LeftLivingRoom", SceneManager.GetActiveScene().name);
        Load("TestMapForest");
        // The tutorial does not come back on a second visit.
        Assert.False(Find<forestWorkController>().tutorialObject.activeSelf);
    }

    [Fact]
    public void J37_Toys_TrampolineSlideLiftThrownBall()
    {
        Room();
        var ui = Find<uiController>();
        for (int i = 0; i < 2; i++)
        {
            // Two pets are created through the create-pony window; Pony(0) and Pony(1) are those
            // pets.
            ui.createPonyPressed();
            Engine.Frame();
            ui.createPonyLayer.GetComponent<uiCreatePonyWindow>().confirmPressed();
            Engine.Frame();
        }
        var pet = Pony(0);
        var body = pet.armature.body.GetComponent<Collider2D>();
        Find<trampolineController>().SendMessage("OnTriggerEnter2D", body);
        // The trampoline sets the body's upward velocity to 30.
        Assert.Equal(30f, body.GetComponent<Rigidbody2D>().velocity.y);

        var ai = pet.GetComponent<ponyAI>();
        Find<gorkaController>().SendMessage("OnCollisionEnter2D", new Collision2D(pet.gameObject));
        pet.SendMessage("OnCollisionExit2D", new Collision2D(Find<mapInfo>().FloorCollision));
        Engine.Frames(3);
        // Off the floor but still touching the slide, the pet stays Standing; once the slide
        // contact ends, it is Falling.
        Assert.Equal(ponyAI.AIStateList.Standing, ai.currentAIState);
        Find<gorkaController>().SendMessage("OnCollisionExit2D", new Collision2D(pet.gameObject));
        Engine.Frame();
        Assert.Equal(ponyAI.AIStateList.Falling, ai.currentAIState);

        // Two pets walk into the lift (body and mouth colliders); the doors stay open until the last one has left.
        var lift = Find<liftController>();
        // Each pony enters through two colliders, body and mouth, so the lift sees four entries.
        Collider2D[] Colliders(ponyController p) => new[] { p.armature.body.GetComponent<Collider2D>(), p.transform.Find("Armature/Body Layer/Head/mouth").GetComponent<Collider2D>() };
        foreach (var c in Colliders(pet).Concat(Colliders(Pony(1)))) lift.SendMessage("OnTriggerEnter2D", c);
        Engine.Frames(15);
        // After 15 frames both doors are open, between 1.2 and 1.35 from the centre.
        Assert.InRange(lift.leftDoor[0].transform.localPosition.x, -1.35f, -1.2f);
        Assert.InRange(lift.rightDoor[0].transform.localPosition.x, 1.2f, 1.35f);
        foreach (var c in Colliders(pet).Reverse()) lift.SendMessage("OnTriggerExit2D", c);
        Engine.Frames(15);
        Assert.InRange(lift.leftDoor[0].transform.localPosition.x, -1.35f, -1.2f);
        foreach (var c in Colliders(Pony(1)).Reverse()) lift.SendMessage("OnTriggerExit2D", c);
        Engine.Frames(15);
        // Only after the second pet's colliders leave do the doors close back near 0.
        Assert.InRange(lift.leftDoor[0].transform.localPosition.x, -0.01f, 0.1f);

        var ball = Find<MouseDrag>();
        ball.SendMessage("OnMouseDown");
        Tap(ball.transform.position + new Vector3(4f, 0f, 0f));
        ball.SendMessage("OnMouseDrag");
        Assert.Same(ball.gameObject, GC.draggableObject);
        ball.SendMessage("OnMouseUp");
        // Dragging 4 units right and releasing throws the ball with x velocity above 4 and clears
        // draggableObject.
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 4f);
        Assert.Null(GC.draggableObject);

        ui.customPressed();
        ui.customWallPressed();
        Tap(new Vector3(3f, 4f, 11f));
        var at = ball.transform.position;
        Tap(at + new Vector3(4f, 0f, 0f));
        ball.SendMessage("OnMouseDrag");
        // In wall-customising mode, a drag leaves the ball where it was.
        Assert.Equal(at, ball.transform.position);
    }

    [Fact]
    public void J38_TutorialOnce_Slides_OverlapBlocksDragging()
    {
        Room();
        var hint = Find<uiHintController>();
        var ui = Find<uiController>();
        var locale = Find<localeLoader>().locale;
        Assert.Equal(locale[10], hint.textRenderer.text);
        // Slide 0 hides ui.buttons.
        Assert.False(ui.buttons.activeSelf);
        ui.createPonyPressed();
        Engine.Frame();
        ui.createPonyLayer.GetComponent<uiCreatePonyWindow>().confirmPressed();
        Engine.Frame();
        var pdc = Pony(0).PDC;
        pdc.SendMessage("OnMouseDown");
        // While the tutorial shows, a pony cannot be picked up.
        Assert.Null(GC.draggablePony);

        hint.nextSlide();
        Assert.Equal(locale[12], hint.textRenderer.text);
        Assert.True(ui.buttons.activeSelf && !ui.zoomInButton.activeSelf); // the disabled slide skipped, the first one's hidden buttons back
        hint.nextSlide();
        // The next slide is disabled, so the tutorial closes and the buttons return.
        Assert.False(hint.gameObject.activeSelf);
        Assert.True(ui.buttons.activeSelf);
        pdc.SendMessage("OnMouseDown");
        Assert.Same(pdc.gameObject, GC.draggablePony);
        pdc.SendMessage("OnMouseUp");

        ui.mapButtonPressed();
        pdc.SendMessage("OnMouseDown");
        // With the map layer open, the overlap controller refuses dragging.
        Assert.Null(GC.draggablePony);

        Load("LeftLivingRoom");
        // The tutorial is shown only the first time, so it is missing after the reload.
        Assert.Null(Find<uiHintController>());
    }
}
