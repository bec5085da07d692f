/*
 * Checks the rules the pony jobs depend on. Start writes the given PlayerPrefs, restarts, and goes
 * through Menu and Play so the save is loaded fresh. CreatePet buys a pet through the HUD. Drag
 * replays a pick-up and a drop onto a seat with SendMessage. Warnings lists the sprites of the
 * active warning slots in slot order, so assertions compare both which needs warn and their order.
 * Pony, Body and Seat come from PonyTest, and the maps are the ones PonyScenes builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using AI = ponyAI.AIStateList;

// Rules the pony jobs rest on: warning icons, needs' bounds, seats, cloud, wardrobe, selector arrows.
public class PonyRulesTests : PonyTest
{

    // Mouse down, off the floor, drag, the seat's trigger, mouse up (no frame after it).
    static void Drag(ponyController p, sitPointController to)
    {
        Body(p).SendMessage("OnMouseDown");
        // Leaving the floor collision is what counts as being lifted; the frame lets the AI react
        // before the drag.
        p.SendMessage("OnCollisionExit2D", new Collision2D(Find<mapInfo>().FloorCollision)); Engine.Frame();
        Input.mousePosition = new Vector3(900, 500, 0);
        Body(p).SendMessage("OnMouseDrag"); Engine.Frame();
        // The seat's trigger receives the pony's sit-point collider, which marks it as the drop
        // target for mouse up.
        to.SendMessage("OnTriggerEnter2D", Body(p).transform.Find("Sit Point Collider").GetComponent<Collider2D>());
        Body(p).SendMessage("OnMouseUp");
    }

    static ponyController CreatePet()
    {
        Find<uiController>().createPonyPressed();
        Find<uiCreatePonyWindow>().confirmPressed(); Engine.Frames(2);
        // The newly bought pet is the last entry in poniesList.
        return GC.poniesList.Last().GetComponent<ponyController>();
    }

    // Menu and Play on a save holding the given values.
    static void Start(params (string key, object value)[] saved)
    {
        // Floats are stored with SetFloat and everything else is cast to int, so a value of any
        // other type throws InvalidCastException.
        foreach (var (k, v) in saved) if (v is float f) PlayerPrefs.SetFloat(k, f); else PlayerPrefs.SetInt(k, (int)v);
        PlayerPrefs.Save();
        // Restart followed by Menu and Play makes the game read the save that was just written.
        Restart();
        Load("Menu");
        Play();
    }

    static Sprite[] Warnings(ponyController p)
    {
        var bar = p.GetComponentInChildren<ponyBarController>();
        // Only active slots are listed, in slot order.
        return bar.warningSlotInstances.Where(w => w.activeSelf).Select(w => w.GetComponent<SpriteRenderer>().sprite).ToArray();
    }

    [Fact]
    public void BarShowsIconPerNeedUnder25InOrderNotForPatientsAndClearsWhenFed()
    {
        Start();
        // The first run creates pony 3, a pet; after Quit, the second Start loads the overridden
        // needs for it.
        CreatePet();
        Application.Quit();
        Start(("foodValue_3", 24.9f), ("waterValue_3", 25.3f), ("sleepValue_3", 10f), ("toiletValue_3", 50f), ("moodValue_3", 0f), ("foodValue_0", 10f));
        Engine.Frames(3);
        var pet = Pony(3);
        var s = pet.GetComponentInChildren<ponyBarController>().warningSlotSprites;
        // Food 24.9, sleep 10 and mood 0 are under 25 and warn with sprites 0, 2 and 4; water 25.3
        // and toilet 50 do not. Pony 0, loaded with food 10, must show no icon.
        Assert.Equal(new[] { s[0], s[2], s[4] }, Warnings(pet));
        Assert.Empty(Warnings(Pony(0)));

        var food = PonyScenes.Food();
        var mouth = Body(pet).GetComponentsInChildren<Collider2D>().First(c => c.CompareTag("Mouth"));
        // Trigger enter and then stay on the mouth feeds the pet; the food warning clears and the
        // other two remain.
        food.SendMessage("OnTriggerEnter2D", mouth); Engine.Frames(3);
        food.SendMessage("OnTriggerStay2D", mouth); Engine.Frames(3);
        Assert.Equal(new[] { s[2], s[4] }, Warnings(pet));
    }

    [Fact]
    public void NeedsStayBetweenZeroAndFullOnToiletAndBed()
    {
        Start();
        SceneManager.LoadScene("LeftLivingRoom"); Engine.Frames(5);
        var pet = CreatePet(); Engine.Frames(20);
        // A new pet's toilet value starts at 0. After 50 frames on the toilet, and 10 on the bed
        // for sleep, each value must reach 100 without passing it.
        Assert.Equal(0f, pet.currentPonyState.toiletValue);
        Drag(pet, Seat("Toilet")); Engine.Frames(50);
        Assert.InRange(pet.currentPonyState.toiletValue, 99.99f, 100f);
        Drag(pet, Seat("Bed")); Engine.Frames(10);
        Assert.InRange(pet.currentPonyState.sleepValue, 99.99f, 100f);
    }

    [Fact]
    public void SeatsRefuseTakenAndPatientOnlyButtonsForPets()
    {
        Start();
        var pet = CreatePet(); Engine.Frames(10);
        var bed = Seat("Procedure Bed");
        Drag(pet, bed);
        // The pet is seated on the procedure bed, but the seat's action button stays hidden, even
        // after two more frames.
        Assert.True(pet.isSitDown && bed.usedBy == Body(pet));
        Assert.False(bed.actionButtons[0].activeSelf); Engine.Frames(2);
        Assert.False(bed.actionButtons[0].activeSelf);
        // Pony 0 dropped onto the occupied bed is refused: it falls, and the bed keeps the pet.
        Drag(Pony(0), bed);
        Assert.Equal((false, AI.Falling), (Pony(0).isSitDown, Pony(0).AIController.currentAIState));
        Assert.Same(Body(pet), bed.usedBy);

        SceneManager.LoadScene("TestMapBarbershop"); Engine.Frames(5);
        var chair = Seat("Barber Chair");
        Drag(CreatePet(), chair);
        // On the barber chair, the action button does appear for a pet.
        Assert.True(chair.actionButtons[0].activeSelf);
    }

    [Fact]
    public void CloudCheckupWithoutInjuriesOperationAnywhereInList()
    {
        (string, object)[] Checked(int id, params int[] inj) => new[] { "BloodPressureH", "BloodPressureL", "BodyPulse" }.Select(k => ($"pony{k}_{id}", (object)90))
            .Append(($"ponyBodyTemperature_{id}", 38f)).Append(($"ponyInjuresCount_{id}", inj.Length)).Concat(inj.Select((x, i) => ($"pony_{id}_injure_{i}", (object)x))).ToArray();
        Start();
        Application.Quit();
        // Pony 0, checked with no injuries, gets the checkup icon; pony 1, with injuries 0 and 5,
        // gets the operation icon even though 5 is second in its list.
        Start(Checked(0).Concat(Checked(1, 0, 5)).ToArray());
        Engine.Frame();
        var clouds = new[] { 0, 1 }.Select(i => Pony(i).GetComponentInChildren<ponyCloudController>()).ToArray();
        Assert.Equal(new[] { clouds[0].checkupIcon, clouds[1].operationIcon }, clouds.Select(c => c.locationIcon.sprite));
    }

    [Fact]
    public void WardrobeMarksWornHatAndEmptyTakesItOff()
    {
        Start(("hatState_2", 1), ("hatState_5", 1), ("currentHat_0", 5));
        var p = Pony(0);
        p.followPonyPressed();
        Find<uiFollowPony>().hatPressed();
        var hats = Find<uiHatSelectionWindow>();
        Sprite Back(int b) => hats.buttons[b].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite;
        // The owned hats 2 and 5 sit on buttons 1 and 2, and the worn hat 5 marks button 2 as
        // selected.
        Assert.Equal(new[] { hats.normalBackground, hats.selectedBackground }, new[] { Back(1), Back(2) });
        // Button 0's icon is the empty sprite; clicking it saves currentHat_0 as -1, hides the hat
        // and unmarks button 2.
        hats.buttonClick(hats.buttons[0].transform.GetChild(1).GetComponent<UnityEngine.UI.Image>()); Engine.Frame();
        Assert.Equal((-1, false, hats.normalBackground), (PlayerPrefs.GetInt("currentHat_0"), p.hatSprite.gameObject.activeSelf, Back(2)));
    }

    [Fact]
    public void SelectorArrowsOnSingleFirstMiddleAndLastPage()
    {
        // 4000 bits pay for four pets.
        Start(("value0", 4000));
        var sel = Find<uiSelectPonyModule>();
        bool[] Arrows() => sel.arrowButtons.Select(a => a.activeSelf).ToArray();
        // Three ponies fit one page, so no arrows show. Seven ponies make pages of 3, 3 and 1:
        // right arrow only, then both, then left only with a single button.
        Assert.Equal(new[] { false, false }, Arrows());
        for (int i = 0; i < 4; i++) CreatePet();
        Assert.Equal(new[] { false, true }, Arrows());
        sel.nextPage();
        Assert.Equal(new[] { true, true }, Arrows());
        sel.nextPage();
        Assert.Equal(new[] { true, false }, Arrows());
        Assert.Equal(1, sel.selectPonyButtons.Count(b => b.activeSelf));
    }
}
