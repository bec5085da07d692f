/*
 * End-to-end pony journeys on the PonyScenes maps: seats, needs, warnings and clouds, quotes, the
 * follow panel, the wardrobe, the custom screen, the barbershop, buying pets, the selector and the
 * status window. Start writes a save and enters the hospital through Menu and Play. With second
 * set, a full first session and Quit run before the values are written. Drag replays pick-up,
 * drag, the triggers and the drop with SendMessage, and returns the AI state while the pony is
 * held. Checked builds the PlayerPrefs entries a finished checkup leaves for a pony, and Fade
 * stands for the fade animation's event that finishes a scene change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using AI = ponyAI.AIStateList;

public class PonyTests : PonyTest
{
    /// <summary>
    /// Child 1 of a wardrobe button is its icon image.
    /// </summary>
    static Image Icon(GameObject button) => button.transform.GetChild(1).GetComponent<Image>();
    static int Pref(string key) => PlayerPrefs.GetInt(key);

    // Mouse down (the pony leaves the floor), a drag, the seat/door triggers, mouse up; the AI state while held.
    static AI Drag(ponyController p, sitPointController to, sitPointController from = null, GameObject door = null)
    {
        // The pony's sit-point collider is what seats' triggers receive.
        var sit = Body(p).transform.Find("Sit Point Collider").GetComponent<Collider2D>();
        Body(p).SendMessage("OnMouseDown");
        // The pony counts as lifted once it leaves the floor collision; the frame lets the AI
        // react.
        p.SendMessage("OnCollisionExit2D", new Collision2D(Find<mapInfo>().FloorCollision)); Engine.Frame();
        Input.mousePosition = new Vector3(900, 500, 0);
        Body(p).SendMessage("OnMouseDrag"); Engine.Frame();
        // The state is read after the drag frame and before any trigger or the drop.
        var held = p.AIController.currentAIState;
        // The door trigger goes first, then leaving the old seat, then entering the new one, all
        // before mouse up decides where the pony ends.
        if (door != null) Body(p).SendMessage("OnTriggerEnter2D", door.GetComponent<Collider2D>());
        if (from != null) from.SendMessage("OnTriggerExit2D", sit);
        if (to != null) to.SendMessage("OnTriggerEnter2D", sit);
        Body(p).SendMessage("OnMouseUp"); Engine.Frame();
        return held;
    }

    // The fade's animation event.
    static void Fade()
    {
        Engine.Frame();
        // startTransition is called by hand, and ten frames let the scene switch finish.
        Find<FadeOutController>().startTransition(); Engine.Frames(10);
    }

    // HUD's create-pony button, then Confirm.
    static ponyController CreatePet()
    {
        Find<uiController>().createPonyPressed();
        Find<uiCreatePonyWindow>().confirmPressed(); Engine.Frames(2);
        // The newly bought pet is the last entry in poniesList.
        return GC.poniesList.Last().GetComponent<ponyController>();
    }

    // Menu, Play on a save holding the given values (second: a first start and Quit before).
    static void Start(bool second, params (string key, object value)[] saved)
    {
        // Start(false) followed by Quit leaves a completed session's save, and the given keys are
        // then written over it.
        if (second) { Start(false); Application.Quit(); }
        // Floats go through SetFloat and anything else is cast to int; any other type throws
        // InvalidCastException.
        foreach (var (k, v) in saved) if (v is float f) PlayerPrefs.SetFloat(k, f); else PlayerPrefs.SetInt(k, (int)v);
        PlayerPrefs.Save();
        Restart();
        Load("Menu");
        Play();
    }

    // What a checkup saves for pony id with its injuries (ponyInjuresList indices).
    static (string, object)[] Checked(int id, params int[] inj) => new[] { "BloodPressureH", "BloodPressureL", "BodyPulse" }.Select(k => ($"pony{k}_{id}", (object)90))
        .Append(($"ponyBodyTemperature_{id}", 38f)).Append(($"ponyInjuresCount_{id}", inj.Length)).Concat(inj.Select((x, i) => ($"pony_{id}_injure_{i}", (object)x))).ToArray();

    [Fact]
    public void J10_DragPonyToSeatsToiletAndBed()
    {
        Start(false);
        var p = Pony(0);
        var bed = Seat("Checkup Bed");
        // Pony 0 moves from bench seat 1 to the checkup bed; it must be Picking while held, then
        // seated with the bed's action button shown.
        Assert.Equal(AI.Picking, Drag(p, bed, Seat("Hospital Bench 1")));
        Assert.True(p.isSitDown && bed.usedBy == Body(p) && bed.actionButtons[0].activeSelf);

        // Dropped with no target after leaving the bed, it frees the seat, hides the button and
        // falls until it touches the floor.
        Drag(p, null, bed);
        Assert.False(p.isSitDown || bed.usedBy != null || bed.actionButtons[0].activeSelf);
        Assert.Equal(AI.Falling, p.AIController.currentAIState);
        p.SendMessage("OnCollisionEnter2D", new Collision2D(Find<mapInfo>().FloorCollision)); Engine.Frames(2);
        Assert.Equal(AI.Standing, p.AIController.currentAIState);
        // Lifted without leaving the floor, then let go by a tap on the pony bar: standing again.
        Body(p).SendMessage("OnMouseDown"); Engine.Frame();
        Assert.Equal(AI.Picking, p.AIController.currentAIState);
        // A tap on the selector icon lets go of a pony that was picked up but never lifted.
        Find<uiSelectPonyModule>().onIconClick(0); Engine.Frames(2);
        Assert.Equal(AI.Standing, p.AIController.currentAIState);

        SceneManager.LoadScene("LeftLivingRoom"); Engine.Frames(5);
        var pet = CreatePet(); Engine.Frames(20);
        Drag(pet, Seat("Toilet"));
        Assert.True(pet.isSitDown && pet.isOnToilet);
        float toilet = pet.currentPonyState.toiletValue, sleep = pet.currentPonyState.sleepValue; Engine.Frames(4);
        // On the toilet, the expected net rise per frame is (150 − 0.15) × Time.deltaTime, so four
        // frames add four times that.
        Assert.Equal(toilet + 4 * (150f - 0.15f) * Time.deltaTime, pet.currentPonyState.toiletValue, 0.001);
        Drag(pet, Seat("Bed"), Seat("Toilet"));
        // Moving to the bed clears isOnToilet, seats the pet on the bed and raises sleep.
        Assert.True(!pet.isOnToilet && Seat("Bed").usedBy == Body(pet) && pet.currentPonyState.sleepValue > sleep);
    }

    [Fact]
    public void J11_NeedsFallWarningsCloudAndQuotes()
    {
        // Pony 0 is checked with injury 5 and pony 1 with injury 0; pony 2 is not checked.
        Start(true, Checked(0, 5).Concat(Checked(1, 0)).ToArray());
        var pet = CreatePet();
        var food = pet.currentPonyState.foodValue; Engine.Frames(10);
        // Food falls by 0.15 × Time.deltaTime per frame; over ten frames that is ten times as
        // much.
        Assert.Equal(food - 10 * 0.15f * Time.deltaTime, pet.currentPonyState.foodValue, 0.001);
        var bar = pet.GetComponentInChildren<ponyBarController>();
        // A new pet's only low need is toilet (0), so slot 0 holds toilet sprite 3; slots fill
        // from the first one, not one per need.
        Assert.Equal(new[] { true, false, false, false, false }, bar.warningSlotInstances.Select(w => w.activeSelf));
        Assert.Same(bar.warningSlotSprites[3], bar.warningSlotInstances[0].GetComponent<SpriteRenderer>().sprite); // toilet (0 on a new pony)

        var clouds = new[] { 0, 1, 2 }.Select(i => Pony(i).GetComponentInChildren<ponyCloudController>()).ToArray();
        // Injury 5 leads to the operation icon, injury 0 to the procedure icon, and an unchecked
        // pony to the checkup icon.
        Assert.Equal(new[] { clouds[0].operationIcon, clouds[1].procedureIcon, clouds[2].checkupIcon }, clouds.Select(c => c.locationIcon.sprite));

        var dialer = Pony(2).GetComponent<ponyDialer>();
        var said = new HashSet<string>();
        // Over 200 random picks, every quote from locale entries 11 through 16 must appear; line
        // breaks inserted for the cloud are removed before comparing.
        for (int i = 0; i < 200; i++) { dialer.showQuote(); said.Add(dialer.quoteCloud.GetComponentInChildren<TextMesh>().text.Replace("\n", "")); }
        Assert.Equal(Enumerable.Range(11, 6).Select(i => GC.locales.locale[i]).OrderBy(q => q), said.OrderBy(q => q));
        // The quote cloud is visible right after showing and hidden again within 130 frames.
        Assert.True(dialer.quoteCloud.activeSelf); Engine.Frames(130);
        Assert.False(dialer.quoteCloud.activeSelf);
        // Quotes whose length ends just at a line break are shown whole.
        foreach (var n in new[] { 35, 46, 47 })
        {
            // Array.Fill writes the same n-letter string into entries 11 through 16, so every pick
            // shows it.
            Array.Fill(GC.locales.locale, new string('a', n), 11, 6);
            dialer.showQuote();
            Assert.Equal(new string('a', n), dialer.quoteCloud.GetComponentInChildren<TextMesh>().text.Replace("\n", ""));
        }
    }

    [Fact]
    public void J17_PonyPanelNeedsInjuresCuresFollowClose()
    {
        Start(true, Checked(0, 0, 5));
        var (p, ui, cam) = (Pony(0), Find<uiController>(), Find<cameraController>());
        p.followPonyPressed(); Engine.Frames(2);
        var w = Find<uiFollowPony>();
        // The follow window is bound to pony 0 and shows health 10 and toilet 0.
        Assert.Equal((p, "10", "0"), (w.PC, w.healthValueText.text, w.toiletValueText.text));
        Assert.True(GC.isPonyFollow && ui.followPonyBackground.activeSelf && !ui.buttons.activeSelf);
        // The camera centres on the pony's body.
        Assert.Equal(Body(p).transform.position.x, cam.transform.position.x);
        w.statsPressed();
        Assert.True(w.healthStatsWindow.activeSelf);
        // Injuries 0 and 5 list as Cold and Broken Leg, with the cures Antibiotic x6 and
        // Operation; only active labels count.
        Assert.Equal(new[] { "Cold", "Broken Leg", "Antibiotic x6", "Operation" }, w.injureLabelList.Concat(w.cureLabelList).Where(l => l.gameObject.activeSelf).Select(l => l.text));
        w.closePressed(); Engine.Frame();
        // Closing ends follow mode on the camera, the game and the HUD background, and brings the
        // HUD buttons back.
        Assert.False(w.gameObject.activeSelf || cam.customFollowMode || GC.isPonyFollow || ui.followPonyBackground.activeSelf);
        Assert.True(ui.buttons.activeSelf);

        Pony(1).onStatsPressed();
        // Pony 1 is unchecked here: its stats open the diagnosis panel without the follow
        // background and without injury rows.
        Assert.True(w.gameObject.activeSelf && w.healthStatsWindow.activeSelf && !w.background.activeSelf && !w.injureLabelList[0].gameObject.activeSelf);
        w.closeDiagnosisPressed();
        Assert.True(!w.gameObject.activeSelf && w.background.activeSelf);
    }

    [Fact]
    public void J18_WardrobeListsOwnedItemsAndDressesPony()
    {
        Start(false, ("hatState_2", 1), ("hatState_5", 1), ("clothState_1", 1), ("glassesState_3", 1));
        var p = Pony(0);
        p.followPonyPressed();
        var w = Find<uiFollowPony>();
        w.hatPressed();
        var hats = Find<uiHatSelectionWindow>();
        // Active buttons are the empty choice followed by the owned hats in index order, so button
        // 2 is hat 5.
        Assert.Equal(new[] { hats.emptySprite, GC.hatList[2].icon, GC.hatList[5].icon }, hats.buttons.Where(b => b.activeSelf).Select(b => Icon(b).sprite));
        hats.buttonClick(Icon(hats.buttons[2])); Engine.Frame();
        Assert.True(p.hatSprite.gameObject.activeSelf && p.hatSprite.sprite == GC.hatList[5].icon);
        hats.closeClick();
        w.clothPressed();
        var cloth = Find<uiClothSelectionWindow>();
        cloth.buttonClick(Icon(cloth.buttons[1]));
        w.glassesPressed();
        var glasses = Find<uiGlassSelectionWindow>();
        glasses.buttonClick(Icon(glasses.buttons[1]));
        // Cloth button 1 is cloth 1 and glasses button 1 is glasses 3; two cloth buttons are
        // active: empty and the one owned cloth.
        Assert.Equal((5, 1, 3, 2), (Pref("currentHat_0"), Pref("currentCloth_0"), Pref("currentGlasses_0"), cloth.buttons.Count(b => b.activeSelf)));
    }

    [Fact]
    public void J19_CustomScreenShowHideFeedAndBack()
    {
        Start(true, ("foodValue_0", 40f), ("currentHat_0", 2));
        Pony(0).followPonyPressed();
        Find<uiFollowPony>().customPressed();
        Fade();
        var (l, lp) = (Find<livingRoomController>(), Find<layingPonyController>());
        var st = lp.PT.currentPonyState;
        // The laying pony copies pony 0's id, hat and food value.
        Assert.Equal((0, 2, 40f, true), (st.idValue, st.currentHat, st.foodValue, lp.hatSprite.gameObject.activeSelf));
        // showHat toggles the worn hat off.
        l.showHat(); Engine.Frame();
        Assert.False(lp.hatSprite.gameObject.activeSelf);

        l.spawnObject(l.contentButtons[0].GetComponent<livingRoomButton>());
        // Spawning from item button 0 leaves a single inventory entry with amount 1, and the
        // spawned object becomes GC.uiObjectInstance.
        Assert.Equal(1, Find<Inventory>().inventoryList.Single().amount); Engine.Frame();
        // The held item right below the left eye: that eye looks straight down.
        var eyes = Find<ponyEyesController>();
        // Putting the left eye 3 units straight above the item makes the left eye's centre point
        // down, at 180 degrees.
        eyes.leftEyeBack.transform.position = GC.uiObjectInstance.transform.position + new Vector3(0, 3, 0);
        eyes.rightEyeBack.transform.position = GC.uiObjectInstance.transform.position + new Vector3(2, 3, 0); Engine.Frame();
        Assert.Equal(180f, eyes.referenceCenterL.eulerAngles.z, 0.01);
        GC.uiObjectInstance.SendMessage("OnTriggerStay2D", GameObject.Find("Mouth Collider").GetComponent<Collider2D>()); Engine.Frame();
        // One bite takes food from 40 to 50, sets isEating, and clears the held item.
        Assert.Equal(50f, lp.PT.currentPonyState.foodValue);
        Assert.True(lp.isEating && !GC.uiObjectHandler && GC.uiObjectInstance == null);

        l.goBack();
        Fade();
        st = Pony(0).currentPonyState;
        // Back in the hospital, the food of 50 is kept, the hat hidden earlier saves currentHat as
        // -1 with lastSelectedHat 2, and pony 1's food reads 100.
        Assert.Equal(("TestMapHospital", 50f, -1, 2, 100f), (SceneManager.GetActiveScene().name, st.foodValue, st.currentHat, st.lastSelectedHat, Pony(1).currentPonyState.foodValue));
    }

    [Fact]
    public void J20_BarbershopHairAndColoursSaved()
    {
        Start(false);
        SceneManager.LoadScene("TestMapBarbershop"); Engine.Frames(5);
        var pet = CreatePet();
        // The pet is pony 3; its colour button locks the camera and hides the HUD buttons.
        Drag(pet, Seat("Barber Chair"));
        Seat("Barber Chair").colorButtonPressed();
        var c = Find<customRoomController>();
        Assert.True(Find<cameraController>().isLocked && !Find<uiController>().buttons.activeSelf);
        // Mode 1 edits hair: two nextHair calls and one prevHair end on hair 1, and a random
        // colour is applied to the hair renderer at once.
        c.setMode(1);
        c.nextHair(); c.nextHair(); c.prevHair();
        Assert.Same(GC.hairList[1].mainLayer, pet.armature.hair.GetComponent<SpriteRenderer>().sprite);
        c.randomColor(); Engine.Frame();
        Assert.Equal(c.hairColor, (Color32)pet.armature.hair.GetComponent<SpriteRenderer>().color);
        c.CCP.Color = Color.red;
        c.changeColor();
        // Mode 0 edits eyes, so red ends up on the hair and blue on the eyes, and confirm saves
        // both and unlocks everything.
        c.setMode(0);
        c.CCP.Color = Color.blue;
        c.changeColor();
        c.confirmClick();
        Assert.Equal((1, 255, 0, 255), (Pref("currentHair_3"), Pref("ponyHairColor_r_3"), Pref("ponyHairColor_b_3"), Pref("ponyEyesColor_b_3")));
        Assert.True(!Find<cameraController>().isLocked && !c.gameObject.activeSelf && Find<uiController>().buttons.activeSelf);
    }

    [Fact]
    public void J21_CreatePonyForBits()
    {
        Start(false);
        var ui = Find<uiController>();
        ui.createPonyPressed();
        var w = Find<uiCreatePonyWindow>();
        // Choosing animal 2 makes the window show the body colour on that animal's parts.
        w.selectAnimal(2);
        w.randomColor();
        Assert.Equal((Color)w.bodyColor, w.animalPartsList[2].bodyPart.color);
        w.confirmPressed(); Engine.Frame();
        // Buying costs 1000 of the starting 2000 bits, closes the window, and adds a copy of pet
        // prefab 2.
        Assert.Equal((false, 1000, "1000", "Pet 2(Clone)"), (w.gameObject.activeSelf, GC.bitsAmount, ui.labels[0].text.GetComponent<Text>().text, GC.poniesList.Last().name));
        // The new pony gets id 3, saved as a pet of animal type 2 with the window's colours, and
        // poniesNum becomes 4.
        Assert.Equal((0, 2, 4, w.bodyColor.r, w.eyesColor.g, w.hairColor.b), (Pref("isPatient_3"), Pref("animalType_3"), Pref("poniesNum"), (byte)Pref("ponyBodyColor_r_3"), (byte)Pref("ponyEyesColor_g_3"), (byte)Pref("ponyHairColor_b_3")));
        Assert.True(w.confirmButton.activeSelf);
        CreatePet();
        ui.createPonyPressed(); Engine.Frame();
        // A second pet spends the last 1000; with 0 bits, opening the window again hides confirm.
        Assert.Equal((0, false), (GC.bitsAmount, w.confirmButton.activeSelf));
    }

    [Fact]
    public void J22_SelectorPagesAndFocusAfterPonyLeft()
    {
        Start(false);
        var pets = new[] { CreatePet(), CreatePet() };
        var sel = Find<uiSelectPonyModule>();
        var free = GameObject.Find("Hospital Bench 1/Sit Point 2").GetComponent<sitPointController>();
        // Pony 1 is dragged from bench seat 2 into the door and leaves the hospital, which frees
        // that seat.
        Drag(Pony(1), null, free, GameObject.Find("Door Left Room")); Engine.Frame();
        Color Head(int b) => sel.selectPonyButtons[b].transform.GetChild(2).GetComponent<Image>().color;
        // Page 1 now shows ponies 0 and 2 and the first pet, matched by head colour.
        Assert.Equal(new[] { Pony(0), Pony(2), pets[0] }.Select(p => (Color)p.currentPonyState.ponyBodyColor), new[] { Head(0), Head(1), Head(2) });
        float Camera() => Find<cameraController>().transform.position.x;
        // A tap keeps the camera on the pony's body: a pet dropped on the floor, then a patient after a pet sat down (the camera on its seat).
        Drag(pets[0], null);
        sel.onIconClick(2); Engine.Frame();
        Assert.Equal(Body(pets[0]).transform.position.x, Camera());
        // The second pet takes the freed seat; tapping patient 2 still centres on that patient's
        // body.
        Drag(pets[1], free);
        Assert.True(pets[1].isSitDown);
        sel.onIconClick(1); Engine.Frame();
        Assert.Equal(Body(Pony(2)).transform.position.x, Camera());
        sel.nextPage();
        // Page 2 holds only the second pet: one button, left arrow shown, right arrow hidden.
        Assert.Equal(new[] { true, false, false, true, false }, sel.selectPonyButtons.Concat(sel.arrowButtons).Select(b => b.activeSelf));
        Assert.Equal((Color)pets[1].currentPonyState.ponyBodyColor, Head(0));
        sel.prevPage();
        Assert.Equal(3, sel.selectPonyButtons.Count(b => b.activeSelf));
    }

    [Fact]
    public void J23_StatusWindowShowsNeedsAndLevel()
    {
        // Pony 0 is checked with injury 1.
        Start(true, Checked(0, 1));
        Find<uiController>().statsButtonPressed(); Engine.Frame();
        var s = Find<uiStatusWindowController>();
        float Bar(GameObject b) => b.GetComponent<Image>().material.GetFloat("_MaxX");
        // Bars are read from the _MaxX value of their Image material: food full at 1, toilet empty
        // at 0.
        Assert.Equal((1f, 0f), (Bar(s.foodBar), Bar(s.toiletBar)));
        // The window shows the pony's name, level 1, and injury 1 as Headache.
        Assert.Equal(("Pony", "1", "Headache"), (s.ponyNameLabel.GetComponent<Text>().text, s.ponyLevelLabel.GetComponent<Text>().text, s.injureLabelList[0].GetComponent<Text>().text));
        s.closeButton();
        Assert.False(s.gameObject.activeSelf);
    }

    [Fact]
    public void J24_LoadedPetWearsItsLookAndEmotes()
    {
        Start(false);
        var id = CreatePet().currentPonyState.idValue;
        Application.Quit();
        // Pet id comes from the first run, and the second run loads a hat, cloth, glasses, hair,
        // one body colour channel and a low mood for it.
        Start(false, ($"currentHat_{id}", 4), ($"currentCloth_{id}", 2), ($"currentGlasses_{id}", 1), ($"currentHair_{id}", 3), ($"ponyBodyColor_g_{id}", 7), ($"moodValue_{id}", 20f));
        var pet = Pony(id);
        var cloth = pet.GetComponent<ponyClothController>();
        string Mouth() => pet.GetComponent<ponyEmoteController>().mouthAnimator.runtimeAnimatorController.name;
        Assert.Equal((GC.hatList[4].icon, GC.glassesList[1].icon, GC.hairList[3].mainLayer), (pet.hatSprite.sprite, pet.glassesSprite.sprite, pet.armature.hair.GetComponent<SpriteRenderer>().sprite));
        // Cloth 2 shows the shirt and legs layers and hides pampers.
        Assert.True(pet.hatSprite.gameObject.activeSelf && pet.glassesSprite.gameObject.activeSelf && cloth.legsBaseLayer.activeSelf && !cloth.pampers.activeSelf);
        Assert.Same(GC.clothList[2].shirtBodySprite, cloth.shirtBaseLayer.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(7, ((Color32)pet.armature.body.GetComponent<SpriteRenderer>().color).g);
        // Mood 20 gives the sad idle mouth animation.
        Assert.Equal("MOUTH_IDLE_SAD", Mouth());
        // The mouth animation's freeze event holds it until the next emote.
        var anim = pet.GetComponent<ponyEmoteController>().mouthAnimator;
        pet.GetComponent<ponyEmoteController>().freezeEmote();
        // freezeEmote stops the mouth animator by setting its speed to 0.
        Assert.Equal(0f, anim.speed);

        var food = PonyScenes.Food();
        var mouth = Body(pet).GetComponentsInChildren<Collider2D>().First(c => c.CompareTag("Mouth"));
        food.SendMessage("OnTriggerEnter2D", mouth); Engine.Frames(3);
        food.SendMessage("OnTriggerStay2D", mouth);
        var seen = new List<string>();
        // Names are recorded only when they change, giving the order of mouth animations over 70
        // frames after the bite.
        for (int i = 0; i < 70; i++) { Engine.Frame(); if (seen.LastOrDefault() != Mouth()) seen.Add(Mouth()); }
        Assert.Equal(new[] { "MOUTH_IDLE_EATFOOD", "MOUTH_IDLE_EATFOODEND", "MOUTH_IDLE_HAPPY" }, seen);
        // The new emote has restored the animator's speed to 1.
        Assert.Equal(1f, anim.speed);
    }
}
