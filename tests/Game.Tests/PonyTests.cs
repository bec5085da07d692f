using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PonyTests : GameTest, IDisposable
{
    readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(Host.Scenes);
    public PonyTests() => PonyScenes.Install();
    void IDisposable.Dispose() { foreach (var k in Host.Scenes.Keys.ToArray()) if (scenes.ContainsKey(k)) Host.Scenes[k] = scenes[k]; else Host.Scenes.Remove(k); Dispose(); }

    static gameController GC => Find<gameController>();
    static ponyController Pony(int id) => UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == id);
    static GameObject Body(ponyController p) => p.transform.GetChild(0).GetChild(0).gameObject;
    static sitPointController Seat(string path) => GameObject.Find(path).GetComponent<sitPointController>();
    static Collider2D SitCollider(ponyController p) => Body(p).transform.Find("Sit Point Collider").GetComponent<Collider2D>();

    // Mouse down on the pony, the drag, the seat's trigger (null: it leaves its seat), mouse up.
    static void Drag(ponyController p, sitPointController to, sitPointController from = null, GameObject door = null)
    {
        if (door != null) Body(p).SendMessage("OnTriggerEnter2D", door.GetComponent<Collider2D>());
        Body(p).SendMessage("OnMouseDown");
        p.SendMessage("OnCollisionExit2D", new Collision2D(Find<mapInfo>().FloorCollision));
        Engine.Frame();
        Input.mousePosition = new Vector3(900, 500, 0);
        Body(p).SendMessage("OnMouseDrag");
        Engine.Frame();
        if (from != null) from.SendMessage("OnTriggerExit2D", SitCollider(p));
        if (to != null) to.SendMessage("OnTriggerEnter2D", SitCollider(p));
        Body(p).SendMessage("OnMouseUp");
        Engine.Frame();
    }

    // The fade's animation event after a frame.
    static void Fade()
    {
        Engine.Frame();
        Find<FadeOutController>().startTransition();
        Engine.Frames(10);
    }

    // The create-pony window: HUD button, animal, Confirm.
    static ponyController CreatePet(int animal = 0)
    {
        Find<uiController>().createPonyPressed();
        var w = Find<uiCreatePonyWindow>();
        w.selectAnimal(animal);
        w.confirmPressed();
        Engine.Frames(2);
        return GC.poniesList.Last().GetComponent<ponyController>();
    }

    // Quit, the given save values, a second start.
    static void SecondStart(params (string key, object value)[] saved)
    {
        Application.Quit();
        foreach (var (k, v) in saved) if (v is float f) PlayerPrefs.SetFloat(k, f); else PlayerPrefs.SetInt(k, (int)v);
        PlayerPrefs.Save();
        Restart();
        Load("Menu");
        Play();
    }

    static void Own(params string[] items)
    {
        foreach (var k in items) PlayerPrefs.SetInt(k, 1);
        PlayerPrefs.Save();
        Restart();
    }

    // A checkup saved for pony id with its injuries (ponyInjuresList indices), then a second start.
    static void Checked(params (int id, int[] injures)[] ponies)
    {
        foreach (var (id, injures) in ponies)
        {
            PlayerPrefs.SetInt($"ponyBloodPressureH_{id}", 130); PlayerPrefs.SetInt($"ponyBloodPressureL_{id}", 90);
            PlayerPrefs.SetInt($"ponyBodyPulse_{id}", 70); PlayerPrefs.SetFloat($"ponyBodyTemperature_{id}", 38f);
            PlayerPrefs.SetInt($"ponyInjuresCount_{id}", injures.Length);
            for (int i = 0; i < injures.Length; i++) PlayerPrefs.SetInt($"pony_{id}_injure_{i}", injures[i]);
        }
        Application.Quit();
        Restart();
        Load("Menu");
        Play();
    }

    [Fact]
    public void J10_DragPonyToSeatsToiletAndBed()
    {
        Load("Menu");
        Play();
        var p = Pony(0);
        Body(p).SendMessage("OnMouseDown");
        Engine.Frame();
        Assert.Equal(ponyAI.AIStateList.Picking, p.AIController.currentAIState);
        Assert.True(GameObject.Find("Checkup Bed/World Arrow") != null);
        Body(p).SendMessage("OnMouseUp");
        var bed = Seat("Checkup Bed/Sit Point 1");
        Drag(p, bed, Seat("Hospital Bench 1/Sit Point 1"));
        Assert.True(p.isSitDown);
        Assert.Same(Body(p), bed.usedBy);
        Assert.Same(bed.gameObject, p.sitPoint);
        Assert.True(bed.actionButtons[0].activeSelf);
        Assert.Equal(ponyAI.AIStateList.SittingOnChair, p.AIController.currentAIState);

        Drag(p, null, bed);
        Assert.False(p.isSitDown);
        Assert.Null(bed.usedBy);
        Assert.False(bed.actionButtons[0].activeSelf);
        Assert.Equal(ponyAI.AIStateList.Falling, p.AIController.currentAIState);
        p.SendMessage("OnCollisionEnter2D", new Collision2D(Find<mapInfo>().FloorCollision));
        Engine.Frames(2);
        Assert.Equal(ponyAI.AIStateList.Standing, p.AIController.currentAIState);

        SceneManager.LoadScene("LeftLivingRoom");
        Engine.Frames(5);
        var pet = CreatePet();
        Engine.Frames(20);
        var toilet = Seat("Toilet/Sit Point 1");
        Drag(pet, toilet);
        Assert.True(pet.isSitDown && pet.isOnToilet);
        float t = pet.currentPonyState.toiletValue;
        Engine.Frames(4);
        Assert.Equal(t + 4 * (2.5f - 0.0025f), pet.currentPonyState.toiletValue, 0.001);
        float s = pet.currentPonyState.sleepValue;
        Assert.True(s < 100f);
        Drag(pet, Seat("Bed/Sit Point 1"), toilet);
        Assert.False(pet.isOnToilet);
        Assert.Same(Body(pet), Seat("Bed/Sit Point 1").usedBy);
        Assert.True(pet.currentPonyState.sleepValue > s, $"{s} -> {pet.currentPonyState.sleepValue}");
    }

    [Fact]
    public void J11_NeedsFallWarningsCloudAndQuotes()
    {
        Load("Menu");
        Play();
        Checked((0, new[] { 5 }), (1, new[] { 0 }));
        var pet = CreatePet();
        var food = pet.currentPonyState.foodValue;
        Engine.Frames(10);
        Assert.Equal(food - 10 * 0.0025f, pet.currentPonyState.foodValue, 0.001);
        Assert.Equal(100f, Pony(2).currentPonyState.foodValue);
        var bar = pet.GetComponentInChildren<ponyBarController>();
        Assert.Equal(new[] { true, false, false, false, false }, bar.warningSlotInstances.Select(w => w.activeSelf));
        Assert.Same(bar.warningSlotSprites[3], bar.warningSlotInstances[0].GetComponent<SpriteRenderer>().sprite);

        var clouds = new[] { 0, 1, 2 }.Select(i => Pony(i).GetComponentInChildren<ponyCloudController>()).ToArray();
        Assert.Equal(new[] { clouds[0].operationIcon, clouds[1].procedureIcon, clouds[2].checkupIcon }, clouds.Select(c => c.locationIcon.sprite));

        var dialer = Pony(2).GetComponent<ponyDialer>();
        var said = new HashSet<string>();
        for (int i = 0; i < 200; i++) { dialer.showQuote(); said.Add(dialer.quoteCloud.GetComponentInChildren<TextMesh>().text.Replace("\n", "")); }
        Assert.Equal(Enumerable.Range(11, 6).Select(i => GC.locales.locale[i]).OrderBy(q => q), said.OrderBy(q => q));
        Assert.True(dialer.quoteCloud.activeSelf);
        Engine.Frames(130);
        Assert.False(dialer.quoteCloud.activeSelf);
    }

    [Fact]
    public void J17_PonyPanelNeedsInjuresCuresFollowClose()
    {
        Load("Menu");
        Play();
        Checked((0, new[] { 0, 5 }));
        var p = Pony(0);
        var ui = Find<uiController>();
        var cam = Find<cameraController>();
        p.followPonyPressed();
        Engine.Frames(2);
        var w = Find<uiFollowPony>();
        Assert.Same(p, w.PC);
        Assert.Equal(("10", "0"), (w.healthValueText.text, w.toiletValueText.text));
        Assert.True(GC.isPonyFollow && ui.followPonyBackground.activeSelf && !ui.buttons.activeSelf);
        Assert.Equal(Body(p).transform.position.x, cam.transform.position.x);
        w.statsPressed();
        Assert.True(w.healthStatsWindow.activeSelf);
        Assert.Equal(new[] { "Cold", "Broken Leg" }, w.injureLabelList.Where(l => l.gameObject.activeSelf).Select(l => l.text));
        Assert.Equal(new[] { "Antibiotic x6", "Operation" }, w.cureLabelList.Where(l => l.gameObject.activeSelf).Select(l => l.text));
        w.closePressed();
        Engine.Frame();
        Assert.False(w.gameObject.activeSelf || cam.customFollowMode || GC.isPonyFollow || ui.followPonyBackground.activeSelf);
        Assert.True(ui.buttons.activeSelf);

        Pony(1).onStatsPressed();
        Assert.True(w.gameObject.activeSelf && w.healthStatsWindow.activeSelf && !w.background.activeSelf);
        Assert.Same(Pony(1), w.PC);
        Assert.DoesNotContain(w.injureLabelList, l => l.gameObject.activeSelf);
        w.closeDiagnosisPressed();
        Assert.False(w.gameObject.activeSelf);
        Assert.True(w.background.activeSelf);
    }

    [Fact]
    public void J18_WardrobeListsOwnedItemsAndDressesPony()
    {
        Own("hatState_2", "hatState_5", "clothState_1", "glassesState_3");
        Load("Menu");
        Play();
        var p = Pony(0);
        p.followPonyPressed();
        var w = Find<uiFollowPony>();
        var ui = Find<uiController>();
        w.hatPressed();
        var hats = ui.hatSelectionWindow.GetComponent<uiHatSelectionWindow>();
        Image Icon(GameObject b) => b.transform.GetChild(1).GetComponent<Image>();
        Assert.Equal(new[] { hats.emptySprite, GC.hatList[2].icon, GC.hatList[5].icon }, hats.buttons.Where(b => b.activeSelf).Select(b => Icon(b).sprite));
        hats.buttonClick(Icon(hats.buttons[2]));
        Assert.Equal(5, PlayerPrefs.GetInt("currentHat_0"));
        Assert.Same(hats.selectedBackground, hats.buttons[2].transform.GetChild(0).GetComponent<Image>().sprite);
        Engine.Frame();
        Assert.True(p.hatSprite.gameObject.activeSelf);
        Assert.Same(GC.hatList[5].icon, p.hatSprite.sprite);
        hats.closeClick();

        w.clothPressed();
        var cloth = ui.clothSelectionWindow.GetComponent<uiClothSelectionWindow>();
        Assert.Equal(2, cloth.buttons.Count(b => b.activeSelf));
        cloth.buttonClick(Icon(cloth.buttons[1]));
        Assert.Equal(1, PlayerPrefs.GetInt("currentCloth_0"));
        w.glassesPressed();
        var glasses = ui.glassesSelectionWindow.GetComponent<uiGlassSelectionWindow>();
        Assert.Same(GC.glassesList[3].guiIcon, Icon(glasses.buttons[1]).sprite);
        glasses.buttonClick(Icon(glasses.buttons[1]));
        Assert.Equal(3, PlayerPrefs.GetInt("currentGlasses_0"));
        glasses.buttonClick(Icon(glasses.buttons[0]));
        Assert.Equal(-1, PlayerPrefs.GetInt("currentGlasses_0"));
    }

    [Fact]
    public void J19_CustomScreenShowHideFeedAndBack()
    {
        Own("hatState_2");
        Load("Menu");
        Play();
        SecondStart(("foodValue_0", 40f));
        var p = Pony(0);
        p.followPonyPressed();
        var w = Find<uiFollowPony>();
        w.hatPressed();
        var hats = Find<uiHatSelectionWindow>();
        hats.buttonClick(hats.buttons[1].transform.GetChild(1).GetComponent<Image>());
        w.customPressed();
        Fade();
        Assert.Equal("Construction_CustomScreen", SceneManager.GetActiveScene().name);
        var l = Find<livingRoomController>();
        var lp = Find<layingPonyController>();
        Assert.Equal((0, 2, 40f), (lp.PT.currentPonyState.idValue, lp.PT.currentPonyState.currentHat, lp.PT.currentPonyState.foodValue));
        Assert.True(lp.hatSprite.gameObject.activeSelf);
        l.showHat();
        Engine.Frame();
        Assert.False(lp.hatSprite.gameObject.activeSelf);
        Assert.Same(l.hatButtonSprites[1], l.hatButton.sprite);

        var item = l.contentButtons[0];
        Assert.True(item.activeSelf);
        l.spawnObject(item.GetComponent<livingRoomButton>());
        Assert.Equal(1, Find<Inventory>().inventoryList.Single().amount);
        Engine.Frame();
        GC.uiObjectInstance.SendMessage("OnTriggerStay2D", GameObject.Find("Mouth Collider").GetComponent<Collider2D>());
        Engine.Frame();
        Assert.Equal(50f, lp.PT.currentPonyState.foodValue);
        Assert.True(lp.isEating && !GC.uiObjectHandler && GC.uiObjectInstance == null);

        l.goBack();
        Fade();
        Assert.Equal("TestMapHospital", SceneManager.GetActiveScene().name);
        Assert.Equal((50f, -1, 2), (Pony(0).currentPonyState.foodValue, Pony(0).currentPonyState.currentHat, Pony(0).currentPonyState.lastSelectedHat));
        Assert.Equal(100f, Pony(1).currentPonyState.foodValue);
    }

    [Fact]
    public void J20_BarbershopHairAndColoursSaved()
    {
        Load("Menu");
        Play();
        SceneManager.LoadScene("TestMapBarbershop");
        Engine.Frames(5);
        var pet = CreatePet();
        var chair = Seat("Barber Chair/Sit Point 1");
        Drag(pet, chair);
        Assert.True(chair.actionButtons[0].activeSelf);
        chair.colorButtonPressed();
        var c = Find<customRoomController>();
        Assert.True(Find<cameraController>().isLocked && !Find<uiController>().buttons.activeSelf);
        c.setMode(1);
        c.nextHair();
        c.nextHair();
        c.prevHair();
        Assert.Equal("2/6", c.hairSelectorObject.transform.GetChild(3).GetComponent<Text>().text);
        Assert.Same(GC.hairList[1].mainLayer, pet.armature.hair.GetComponent<SpriteRenderer>().sprite);
        c.randomColor();
        Engine.Frame();
        Assert.Equal(c.hairColor, (Color32)pet.armature.hair.GetComponent<SpriteRenderer>().color);
        c.CCP.Color = new Color(1f, 0f, 0f);
        c.changeColor();
        c.setMode(0);
        c.CCP.Color = new Color(0f, 0f, 1f);
        c.changeColor();
        c.confirmClick();
        var id = pet.currentPonyState.idValue;
        Assert.Equal((1, 255, 0, 255), (PlayerPrefs.GetInt($"currentHair_{id}"), PlayerPrefs.GetInt($"ponyHairColor_r_{id}"), PlayerPrefs.GetInt($"ponyHairColor_b_{id}"), PlayerPrefs.GetInt($"ponyEyesColor_b_{id}")));
        Assert.False(Find<cameraController>().isLocked || c.gameObject.activeSelf);
        Assert.True(Find<uiController>().buttons.activeSelf);
    }

    [Fact]
    public void J21_CreatePonyForBits()
    {
        Load("Menu");
        Play();
        var ui = Find<uiController>();
        ui.createPonyPressed();
        var w = Find<uiCreatePonyWindow>();
        w.selectAnimal(2);
        Assert.Equal(new[] { false, false, true }, w.animalsToRendering.Select(a => a.activeSelf));
        Assert.Same(w.selectedIcon, w.animalButtons[2].background.sprite);
        w.randomColor();
        Assert.Equal((Color)w.bodyColor, w.animalPartsList[2].bodyPart.color);
        Engine.Frame();
        Assert.True(w.confirmButton.activeSelf);
        w.confirmPressed();
        Engine.Frame();
        var pet = GC.poniesList.Last().GetComponent<ponyController>();
        Assert.False(w.gameObject.activeSelf);
        Assert.Equal((1000, "1000"), (GC.bitsAmount, ui.labels[0].text.GetComponent<Text>().text));
        Assert.Equal(("Pet 2(Clone)", false, 2, 3), (pet.name, pet.currentPonyState.isPatient, pet.currentPonyState.animalType, pet.currentPonyState.idValue));
        Assert.Equal((0, 2, 4), (PlayerPrefs.GetInt("isPatient_3"), PlayerPrefs.GetInt("animalType_3"), PlayerPrefs.GetInt("poniesNum")));
        Assert.Equal((w.bodyColor.r, w.eyesColor.g, w.hairColor.b), ((byte)PlayerPrefs.GetInt("ponyBodyColor_r_3"), (byte)PlayerPrefs.GetInt("ponyEyesColor_g_3"), (byte)PlayerPrefs.GetInt("ponyHairColor_b_3")));
        CreatePet();
        Assert.Equal(0, GC.bitsAmount);
        ui.createPonyPressed();
        Engine.Frame();
        Assert.False(w.confirmButton.activeSelf);
    }

    [Fact]
    public void J22_SelectorPagesAndFocusAfterPonyLeft()
    {
        Load("Menu");
        Play();
        var pets = new[] { CreatePet(), CreatePet() };
        var sel = Find<uiSelectPonyModule>();
        Assert.Equal(new[] { false, true }, sel.arrowButtons.Select(a => a.activeSelf));
        Drag(Pony(1), null, Seat("Hospital Bench 1/Sit Point 2"), GameObject.Find("Door Left Room"));
        Assert.Equal(3, PlayerPrefs.GetInt("ponyLayer_1"));
        Engine.Frame();
        Color Head(int b) => sel.selectPonyButtons[b].transform.GetChild(2).GetComponent<Image>().color;
        Assert.Equal(new Color[] { Pony(0).currentPonyState.ponyBodyColor, Pony(2).currentPonyState.ponyBodyColor, pets[0].currentPonyState.ponyBodyColor }, new[] { Head(0), Head(1), Head(2) });
        sel.onIconClick(1);
        Engine.Frame();
        Assert.Equal(Pony(2).transform.position.x, Find<cameraController>().transform.position.x);
        sel.nextPage();
        Assert.Equal(new[] { true, false, false }, sel.selectPonyButtons.Select(b => b.activeSelf));
        Assert.Equal((Color)pets[1].currentPonyState.ponyBodyColor, Head(0));
        Assert.Same(sel.petSprite, sel.selectPonyButtons[0].transform.GetChild(7).GetComponent<Image>().sprite);
        Assert.Equal(new[] { true, false }, sel.arrowButtons.Select(a => a.activeSelf));
        sel.prevPage();
        Assert.Equal(3, sel.selectPonyButtons.Count(b => b.activeSelf));
    }

    [Fact]
    public void J23_StatusWindowShowsNeedsAndLevel()
    {
        Load("Menu");
        Play();
        Checked((0, new[] { 1 }));
        Find<uiController>().statsButtonPressed();
        Engine.Frame();
        var s = Find<uiStatusWindowController>();
        Assert.Equal((1f, 0f), (s.foodBar.GetComponent<Image>().material.GetFloat("_MaxX"), s.toiletBar.GetComponent<Image>().material.GetFloat("_MaxX")));
        Assert.Equal(("Pony", "1", "Headache"), (s.ponyNameLabel.GetComponent<Text>().text, s.ponyLevelLabel.GetComponent<Text>().text, s.injureLabelList[0].GetComponent<Text>().text));
        Assert.Equal((Color)Pony(0).currentPonyState.ponyEyesColor, s.icon.baseEyeLSprite.color);
        s.closeButton();
        Assert.False(s.gameObject.activeSelf);
    }

    [Fact]
    public void J24_LoadedPetWearsItsLookAndEmotes()
    {
        Load("Menu");
        Play();
        var id = CreatePet().currentPonyState.idValue;
        SecondStart(($"currentHat_{id}", 4), ($"currentCloth_{id}", 2), ($"currentGlasses_{id}", 1), ($"currentHair_{id}", 3), ($"ponyBodyColor_g_{id}", 7), ($"moodValue_{id}", 20f));
        var pet = Pony(id);
        var cloth = pet.GetComponent<ponyClothController>();
        var emote = pet.GetComponent<ponyEmoteController>();
        RuntimeAnimatorController Mouth() => emote.mouthAnimator.runtimeAnimatorController;
        Assert.Equal((GC.hatList[4].icon, GC.glassesList[1].icon, GC.hairList[3].mainLayer), (pet.hatSprite.sprite, pet.glassesSprite.sprite, pet.armature.hair.GetComponent<SpriteRenderer>().sprite));
        Assert.True(pet.hatSprite.gameObject.activeSelf && pet.glassesSprite.gameObject.activeSelf && cloth.legsBaseLayer.activeSelf && !cloth.pampers.activeSelf);
        Assert.Same(GC.clothList[2].shirtBodySprite, cloth.shirtBaseLayer.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(7, ((Color32)pet.armature.body.GetComponent<SpriteRenderer>().color).g);
        Assert.Equal("MOUTH_IDLE_SAD", Mouth().name);

        var food = PonyScenes.Food();
        var mouth = Body(pet).GetComponentsInChildren<Collider2D>().First(c => c.CompareTag("Mouth"));
        food.SendMessage("OnTriggerEnter2D", mouth);
        Engine.Frames(3);
        food.SendMessage("OnTriggerStay2D", mouth);
        Engine.Frame();
        Assert.Equal("MOUTH_IDLE_EATFOOD", Mouth().name);
        Engine.Frames(45);
        Assert.Equal("MOUTH_IDLE_EATFOODEND", Mouth().name);
        Engine.Frames(25);
        Assert.Equal("MOUTH_IDLE_HAPPY", Mouth().name);
    }
}

