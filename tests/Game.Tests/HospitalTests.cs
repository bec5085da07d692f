/*
 * Plays the hospital through the scenes HospitalScenes installs, with input simulated by sending
 * Unity callbacks as messages and by stepping frames through Engine. Each test usually starts a
 * game, drags a pony onto a bed and fades into a seeded room. It then does the room's work, fades
 * back, and checks scene objects and PlayerPrefs. Install runs in the constructor and Uninstall on
 * Dispose, so installed scene builders stay within one test. Helpers chain in a fixed order:
 * DragToBed before SendToRoom, and Checkup only once the checkup room is loaded.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HospitalTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test installs the hospital scenes
    /// afresh.
    /// </summary>
    public HospitalTests() => HospitalScenes.Install();
    /// <summary>
    /// Restores the scene builders first, then runs the base cleanup.
    /// </summary>
    void IDisposable.Dispose() { HospitalScenes.Uninstall(); Dispose(); }

    /// <summary>
    /// First throws when no pony has the id, so a missing patient fails the test at the lookup.
    /// </summary>
    static ponyController Pony(int id) => UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == id);
    static sitPointController Seat(int bed) => GameObject.Find(HospitalScenes.Beds[bed] + "/Sit Point 1").GetComponent<sitPointController>();

    static void NewGame() { Load("Menu"); Play(); }

    /// <summary>
    /// Starts the active fade and runs frames so the scene change it triggers can finish. The
    /// default is 10 frames.
    /// </summary>
    static void Fade(int frames = 10)
    {
        Find<FadeOutController>().startTransition();
        Engine.Frames(frames);
    }

    // The player drags the pony (mouse messages on its body) and drops it on the bed's seat (trigger message).
    static void DragToBed(ponyController pc, int bed)
    {
        // The pony's body is child 0 of its child 0.
        var body = pc.transform.GetChild(0).GetChild(0).gameObject;
        body.SendMessage("OnMouseDown");
        Engine.Frame();
        // Mirrors a real drag: press, one frame, overlap with the seat's trigger, release. The two
        // frames afterwards let the seating settle.
        Seat(bed).SendMessage("OnTriggerEnter2D", body.transform.Find("Sit Point Collider").GetComponent<Collider2D>());
        body.SendMessage("OnMouseUp");
        Engine.Frames(2);
    }

    // The bed's action button, then the fade's animation event; the room's Random is seeded.
    static void SendToRoom(int bed, int seed)
    {
        Seat(bed).bedButtonPressed();
        Engine.Frame();
        // Seeded after the button press and before the fade, so the room built during the fade
        // draws its values from the seed. In these tests seed 23 gives Headache alone and seed 5
        // gives four injuries.
        UnityEngine.Random.InitState(seed);
        Fade();
    }

    // The three tool buttons, each measuring until its button turns off, then the OK button.
    static uiSolutionLayerController Checkup()
    {
        var cc = Find<checkupController>();
        // Each tool is spawned in turn. Until waits up to 3000 frames for its button to stop being
        // interactable before the next tool starts.
        foreach (var (spawn, button) in new (Action, GameObject)[] { (cc.SpawnThermometer, cc.thermometerButton), (cc.SpawnTonometer, cc.tonometerButton), (cc.SpawnStethoscope, cc.stethoscopeButton) })
        {
            spawn();
            Until(() => !button.GetComponent<Button>().interactable);
        }
        Engine.Frame();
        Assert.True(cc.finishOKButton.activeSelf);
        cc.confirmClicked();
        Engine.Frame();
        return Find<uiSolutionLayerController>();
    }

    // Checkup of a pony in the checkup room (seeded), the solution confirmed, back in the hospital.
    static uiSolutionLayerController CheckupAndBack(int seed, int id = 0)
    {
        // Always uses bed 0, the checkup bed.
        DragToBed(Pony(id), 0);
        SendToRoom(0, seed);
        var sl = Checkup();
        sl.ConfirmSolution();
        Engine.Frame();
        Fade();
        return sl;
    }

    /// <summary>
    /// Stops silently after 3000 frames. The caller's next assertion is what fails if the condition
    /// never held.
    /// </summary>
    static void Until(Func<bool> done) { for (int i = 0; i < 3000 && !done(); i++) Engine.Frame(); }

    /// <summary>
    /// Sorted by id, so comparisons do not depend on the order FindObjectsOfType returns.
    /// </summary>
    static ponyController.ponyState[] States() => UnityEngine.Object.FindObjectsOfType<ponyController>().OrderBy(p => p.currentPonyState.idValue).Select(p => p.currentPonyState).ToArray();

    [Fact]
    public void J9_PoniesComeBackInTheirOwnSceneWithTheirState()
    {
        NewGame();
        DragToBed(Pony(2), 0);
        var before = States();
        Assert.Equal(3, before.Length);
        // The quit and restart make the second NewGame read back what the first one saved.
        Application.Quit();
        Restart();
        NewGame();
        Assert.Equal(before, States());
        var pc = Pony(2);
        Assert.Same(Seat(0).gameObject, pc.sitPoint);
        Assert.True(Seat(0).actionButtons[0].activeSelf);
        Load("LeftLivingRoom");
        // The living room holds none of the hospital ponies.
        Assert.Empty(States());
        Load("TestMapHospital");
        Assert.Equal(before, States());

        // Patients saved in slots 0, 1 and 3 (slot 2 freed earlier): still three, no new one.
        Application.Quit();
        // Removes slot 2's keys and writes a patient into slot 3. Loading must then keep ids 0, 1
        // and 3 and not add a fourth pony.
        PlayerPrefs.DeleteKey("ponyLayer_2");
        PlayerPrefs.DeleteKey("isPatient_2");
        foreach (var (k, v) in new[] { ("idValue_3", 3), ("ponyLayer_3", 0), ("isPatient_3", 1) }) PlayerPrefs.SetInt(k, v);
        PlayerPrefs.Save();
        Restart();
        NewGame();
        Assert.Equal(new[] { 0, 1, 3 }, States().Select(s => s.idValue));
    }

    [Fact]
    public void J12_BedButtonSendsSeatedPatientToTheRoom()
    {
        NewGame();
        var pc = Pony(1);
        DragToBed(pc, 0);
        Assert.True(Seat(0).actionButtons[0].activeSelf);
        var state = pc.currentPonyState;
        SendToRoom(0, 1);
        Assert.Equal("Construction_CheckupRoom", SceneManager.GetActiveScene().name);
        var pt = Find<ponyTransition>();
        // The patient's state arrives unchanged in the room's ponyTransition and has not been
        // checked yet.
        Assert.Equal(state, pt.currentPonyState);
        Assert.False(pt.healthStatsComponent.isChecked);
    }

    [Fact]
    public void J13_CheckupDiagnosisIsSavedAndPatientReturnsAtTheDoor()
    {
        NewGame();
        DragToBed(Pony(0), 0);
        SendToRoom(0, 1);
        var sl = Checkup();
        var cc = Find<checkupController>();
        cc.getMeasures(out int h, out int l, out float t, out int p);
        // Expected order is Cold, Prostration, Headache, then physical injuries. For example, t =
        // 37.5, p = 60, h = 110, l = 70 fires only the Cold rule, while h = 130 would add
        // Headache.
        var rules = new[] { (t > 37.1f, "Cold"), (t < 36f || p < 50 || h < 100, "Prostration"), (h > 125 || l > 80, "Headache") };
        var expected = rules.Where(r => r.Item1).Select(r => r.Item2).Concat(cc.physicalInjures.Select(i => i.name)).ToArray();
        Assert.Equal(expected, sl.injuresList.Select(i => i.name));
        sl.ConfirmSolution();
        Engine.Frame();
        Fade();

        Assert.Equal("TestMapHospital", SceneManager.GetActiveScene().name);
        // Tuple order is high pressure, low pressure, pulse, temperature, matching the four saved
        // keys.
        Assert.Equal((h, l, p, t), (PlayerPrefs.GetInt("ponyBloodPressureH_0"), PlayerPrefs.GetInt("ponyBloodPressureL_0"), PlayerPrefs.GetInt("ponyBodyPulse_0"), PlayerPrefs.GetFloat("ponyBodyTemperature_0")));
        // Injury ids are saved as pony_0_injure_n for n below the saved count, in diagnosis order.
        Assert.Equal(sl.injuresList.Select(i => i.ID), Enumerable.Range(0, PlayerPrefs.GetInt("ponyInjuresCount_0")).Select(n => PlayerPrefs.GetInt($"pony_0_injure_{n}")));
        var pc = Pony(0);
        Assert.Equal(expected, pc.healthStats.injureList.Select(i => i.name));
        var door = GameObject.Find("Construction_CheckupRoom Spawn Point").transform.position;
        // Only x and y are compared with the door spawn point, and the pony must no longer be
        // sitting.
        Assert.Equal((door.x, door.y, false), (pc.transform.position.x, pc.transform.position.y, pc.isSitDown));

        // A patient found healthy is sent home; a new patient arrives in its place.
        Assert.Empty(CheckupAndBack(136, 1).injuresList);
        Assert.Equal(3, States().Length);
        Assert.Equal((5.54f, false), (Pony(1).transform.position.x, Pony(1).healthStats.isChecked));
    }

    [Fact]
    public void J14_CureShopSellsPillsForBitsUpToFifty()
    {
        NewGame();
        var gc = Find<gameController>();
        var inv = Find<Inventory>();
        Find<uiController>().cureShopPressed();
        Engine.Frame();
        var shop = Find<cureShopController>();
        shop.buttonPress(0);
        shop.buttonPress(0);
        // Only one Antibiotic was bought, and the 500 bits left imply a start of 2000. 2000 - 1500
        // = 500, so the second press at 1500 is refused.
        Assert.Equal((500, 1), (gc.bitsAmount, inv.FindItem("Antibiotic").amount));
        // With 51 presses at 5 bits, the first 50 spend 250 and leave 250. The 51st is refused at
        // the cap of 50, which the Count text also shows.
        for (int i = 0; i < 51; i++) shop.buttonPress(1);
        Assert.Equal((250, 50, "50"), (gc.bitsAmount, inv.FindItem("Aspirin").amount, shop.uiItemList[1].transform.GetChild(3).GetComponent<Text>().text));

        // The hospital started on its own (no game controller, no inventory) with the shop open: the pills are listed.
        Engine.Reset();
        // Starts the hospital with no Menu first. Errors collects the log so that no
        // cureShopController error can be checked.
        var log = Errors(() => { Load("TestMapHospital"); Find<uiController>().cureShopLayer.SetActive(true); Engine.Frames(2); });
        shop = Find<cureShopController>();
        Assert.Equal(shop.itemList.Select(i => (i.name, true)), shop.uiItemList.Select(u => (u.transform.GetChild(1).GetComponent<Text>().text, u.activeSelf)));
        Assert.DoesNotContain("cureShopController", log);
    }

    [Fact]
    public void J15_PillsGivenInTheProcedureRoomCureTheInjury()
    {
        NewGame();
        // Four Aspirin cost 20 bits. Bed 1 leads to the procedure room.
        Assert.Equal(new[] { "Headache" }, CheckupAndBack(23).injuresList.Select(i => i.name));
        var gc = Find<gameController>();
        Find<uiController>().cureShopPressed();
        Engine.Frame();
        for (int i = 0; i < 4; i++) Find<cureShopController>().buttonPress(1);
        DragToBed(Pony(0), 1);
        SendToRoom(1, 1);
        Assert.Equal("Construction_ProcedureRoom", SceneManager.GetActiveScene().name);
        var prc = Find<procedureRoomController>();
        // CNL and CAL are joined with commas and then with a space, so one cure with four pills
        // reads "Aspirin 4".
        Assert.Equal("Aspirin 4", string.Join(",", prc.CNL) + " " + string.Join(",", prc.CAL));
        Assert.EndsWith(" x4", prc.cureLabelList[0].text);
        var mouth = GameObject.Find("Laying Pony/Head/Face/Mouth").GetComponent<Collider2D>();
        for (int dose = 1; dose <= 4; dose++)
        {
            // Each dose spawns an Aspirin, reports it over the mouth, then gives 70 frames for it
            // to be taken. The amount goes 3, 2, 1 and then the entry disappears.
            prc.spawnObject(prc.contentButtons[prc.itemsByCategory.FindIndex(x => x.name == "Aspirin")].GetComponent<livingRoomButton>());
            Engine.Frame();
            gc.uiObjectInstance.SendMessage("OnTriggerStay2D", mouth);
            Engine.Frames(70);
            Assert.Equal(dose < 4 ? new[] { 4 - dose } : new int[0], prc.CAL.ToArray());
        }
        Assert.Empty(Find<ponyTransition>().healthStatsComponent.injureList);
        // The default of -1 tells a missing key apart from a saved count of 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ponyInjuresCount_0", -1));
        prc.goBack();
        Fade();
        var pc = Pony(0);
        Assert.Empty(pc.healthStats.injureList);

        // The cured patient goes back to the checkup bed and is released for 1000 bits; a new patient takes its place.
        int bits = gc.bitsAmount;
        DragToBed(pc, 0);
        SendToRoom(0, 1);
        var cc = Find<checkupController>();
        Assert.True(cc.releaseButton.activeSelf);
        cc.releaseClick();
        // Releasing pays 1000 bits and sets poniesNum to 2.
        Assert.Equal((bits + 1000, 2), (gc.bitsAmount, PlayerPrefs.GetInt("poniesNum")));
        // Joins the names of any listed slot-0 keys still present, so the test fails if one
        // remains.
        Assert.DoesNotContain("_0", string.Join(",", new[] { "idValue_0", "ponyLayer_0", "isSit_0", "ponyBloodPressureH_0", "ponyInjuresCount_0", "ponyCuresCount_0" }.Where(PlayerPrefs.HasKey)));
        Engine.Frame();
        Fade();
        Assert.Equal(3, States().Length);
        Assert.False(Pony(0).healthStats.isChecked);

        // The procedure room opened with no patient brought in: Back still leads to the hospital.
        Load("Construction_ProcedureRoom");
        Find<procedureRoomController>().goBack();
        Fade();
        Assert.Equal("TestMapHospital", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J16_OperationsMendTheBoneAndTheKidney()
    {
        NewGame();
        // Seed 5 gives two operation injuries, Broken Leg and Damaged Kidney, after Prostration
        // and Headache.
        Assert.Equal(new[] { "Prostration", "Headache", "Broken Leg", "Damaged Kidney" }, CheckupAndBack(5).injuresList.Select(i => i.name));
        DragToBed(Pony(0), 2);
        SendToRoom(2, 1);
        Assert.Equal("Construction_OperationRoom", SceneManager.GetActiveScene().name);
        var orc = Find<operationRoomController>();
        Assert.True(orc.operationButton.gameObject.activeSelf && orc.operationButtonS.gameObject.activeSelf);

        // Bone puzzle: each fragment dragged onto its place in the bone (trigger and mouse-up messages), then confirm.
        orc.startOperation();
        Engine.Frame();
        var bmg = Find<boneMiniGameController>();
        var bone = orc.targetPart.GetComponent<layingPonyPartController>().boneObject.transform;
        var chunks = bmg.activeBoneList.Select(c => c.GetComponent<genericBoneFragment>().boneIndex).OrderBy(i => i).ToArray();
        // The missing fragments are exactly the slots whose sprites are off, and fragment 0 is
        // always among them.
        Assert.Equal(chunks, Enumerable.Range(0, 8).Where(k => !bone.GetChild(1 + k).GetComponent<SpriteRenderer>().enabled));
        Assert.Contains(0, chunks);
        // Iterates a copy, so placements that change activeBoneList do not disturb the loop.
        // GetChild(1 + index) skips Bone Base.
        foreach (var chunk in bmg.activeBoneList.ToArray())
        {
            chunk.SendMessage("OnTriggerEnter2D", bone.GetChild(1 + chunk.GetComponent<genericBoneFragment>().boneIndex).GetComponent<Collider2D>());
            chunk.SendMessage("OnMouseUp");
            Engine.Frame();
        }
        Assert.True(bmg.confirmButton.activeSelf && Enumerable.Range(1, 8).All(k => bone.GetChild(k).GetComponent<SpriteRenderer>().enabled));
        bmg.confirmButtonClick();
        Engine.Frame();
        Assert.DoesNotContain(Find<ponyTransition>().healthStatsComponent.injureList, i => i.name == "Broken Leg");

        // Kidney stones: the tutorial closed, each stone hit in the stripe once in play; a missed stone goes away.
        orc.startPochkaOperation();
        Engine.Frame();
        var pmg = Find<pochkaMiniGame>();
        // The tutorial is closed so that stones start spawning.
        orc.pochkaGameTutorial.SetActive(false);
        var spawn = pmg.stoneSpawnPosition.transform;
        Until(() => spawn.childCount > 0);
        var missed = spawn.GetChild(0).gameObject;
        Engine.Frames(61);
        // Unity's overloaded == reports a destroyed object as null, which shows the unhit stone
        // was removed within 61 frames.
        Assert.True(missed == null);
        var stripe = pmg.transform.Find("Stone Collision").GetComponent<Collider2D>();
        // The number of stones left to hit is read after the missed one.
        int hits = pmg.stoneNum;
        for (int n = hits; n > 0; n--)
        {
            Until(() => spawn.GetComponentInChildren<pochkaStoneController>() != null);
            Engine.Frame();
            spawn.GetComponentInChildren<pochkaStoneController>().SendMessage("OnTriggerEnter2D", stripe);
            pmg.hitButtonClick();
            Engine.Frame();
        }
        // Each hit stone leaves its particle behind in the spawn point.
        Assert.Equal(hits, spawn.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Stone Particle")));
        Until(() => pmg.confirmButton.activeSelf);
        Assert.True(pmg.confirmButton.activeSelf);
        pmg.confirmButtonClick();
        Engine.Frame();
        // Only Prostration and Headache remain, saved in that order as ids 2 and 1.
        Assert.Equal(new[] { "Prostration", "Headache" }, Find<ponyTransition>().healthStatsComponent.injureList.Select(i => i.name));
        Assert.Equal(new[] { 2, 1 }, Enumerable.Range(0, PlayerPrefs.GetInt("ponyInjuresCount_0")).Select(n => PlayerPrefs.GetInt($"pony_0_injure_{n}")));
        orc.goBack();
        Fade();
        // Back in the hospital, the pony carries the two remaining injuries.
        Assert.Equal(2, Pony(0).healthStats.injureList.Count);
    }
}
