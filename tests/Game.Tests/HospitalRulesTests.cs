using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules the hospital jobs rest on: diagnosis limits, doses per cure and the shop price, a sent-home save, a cancelled checkup.
public class HospitalRulesTests : GameTest, IDisposable
{
    public HospitalRulesTests() => HospitalScenes.Install();
    /// <summary>
    /// The scene table is put back before the base Dispose, so the next test class builds from the
    /// unchanged scene builders.
    /// </summary>
    void IDisposable.Dispose() { HospitalScenes.Uninstall(); Dispose(); }

    /// <summary>
    /// The transition is started by hand, and the ten frames give the scene load time to finish.
    /// </summary>
    static void Fade() { Find<FadeOutController>().startTransition(); Engine.Frames(10); }

    // The player drags the patient onto a bed and presses its button; the fade's animation event loads the room (Random seeded).
    static void ToRoom(int id, int bed = 0)
    {
        var pc = UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == id);
        var seat = GameObject.Find(HospitalScenes.Beds[bed] + "/Sit Point 1").GetComponent<sitPointController>();
        var body = pc.transform.GetChild(0).GetChild(0).gameObject;
        // The trigger has to reach the seat while the pony is still held, so it is sent between
        // mouse-down and mouse-up.
        body.SendMessage("OnMouseDown");
        Engine.Frame();
        seat.SendMessage("OnTriggerEnter2D", body.transform.Find("Sit Point Collider").GetComponent<Collider2D>());
        body.SendMessage("OnMouseUp");
        Engine.Frames(2);
        seat.bedButtonPressed();
        Engine.Frame();
        // The seed is set after the button press and before the load, so the room draws the same
        // values on every run.
        UnityEngine.Random.InitState(23);
        Fade();
    }

    // Diagnosis limits: temperature > 37.1 Cold; < 36, pulse < 50 or pressure-high < 100 Prostration; > 125/80 Headache.
    [Theory]
    [InlineData(37.11f, 50, 100, 80, "Cold")]
    [InlineData(36.01f, 49, 125, 80, "Prostration")]
    [InlineData(37.09f, 50, 99, 80, "Prostration")]
    [InlineData(35.99f, 50, 100, 80, "Prostration")]
    [InlineData(36.6f, 50, 126, 80, "Headache")]
    [InlineData(36.6f, 50, 100, 81, "Headache")]
    public void DiagnosisFollowsTheMeasureLimits(float t, int pulse, int high, int low, string diagnosis)
    {
        // This has to run before Load, because it wraps the builder that runs when the room loads.
        // Each data row lies just past one limit with the others inside it; for example 37.09 is
        // not a Cold, but high 99 is Prostration.
        Measures(t, pulse, high, low);
        Load("Menu"); Play();
        ToRoom(0);
        var sl = Checkup();
        var cc = Find<checkupController>();
        cc.getMeasures(out int h, out int l, out float tm, out int p);
        Assert.Equal((pulse, high, low), (p, h, l));
        // The temperature is checked within a 0.004 band above t rather than for equality.
        Assert.InRange(tm, t, t + 0.004f);
        // Only Cure injuries are compared, and anything else the room draws is left out.
        Assert.Equal(new[] { diagnosis }, sl.injuresList.Where(i => i.healingType == "Cure").Select(i => i.name));
    }

    // The checkup room's tool ranges (inspector) narrowed to one value each, so the tools measure just that.
    static void Measures(float t, int pulse, int high, int low)
    {
        // The earlier builder is captured first so the new one can call it; looking it up in
        // Host.Scenes inside the lambda would call the lambda itself.
        var room = Host.Scenes[HospitalScenes.Rooms[0]];
        Host.Scenes[HospitalScenes.Rooms[0]] = () =>
        {
            // This runs first so that the checkupController exists before its ranges are changed.
            room();
            var c = Find<checkupController>();
            // For t 36.6 this gives { 37.4, 36, 36.8, 35.8 }.
            c.bodyTemperatureLimit = new[] { t + 0.8f, 36f, 36.8f, t - 0.8f };
            c.pulseLimit = new[] { pulse + 10, 60, 80, pulse - 10 };
            c.bloodPressureHLimit = new[] { high + 10, 110, 130, high - 10 };
            c.bloodPressureLLimit = new[] { low + 10, 60, 90, low - 10 };
        };
    }

    // The three tool buttons, each measuring until its button turns off, then (confirm) the OK button.
    static uiSolutionLayerController Checkup(bool confirm = true)
    {
        var cc = Find<checkupController>();
        foreach (var (spawn, button) in new (Action, GameObject)[] { (cc.SpawnThermometer, cc.thermometerButton), (cc.SpawnTonometer, cc.tonometerButton), (cc.SpawnStethoscope, cc.stethoscopeButton) })
        {
            spawn();
            // There are at most 3000 frames per tool. A tool that never finishes does not fail
            // here; only the asserts that follow catch it.
            for (int i = 0; i < 3000 && button.GetComponent<Button>().interactable; i++) Engine.Frame();
        }
        Engine.Frame();
        // Without confirm the diagnosis layer is never opened, so null is returned for the cancel
        // test.
        if (!confirm) return null;
        cc.confirmClicked();
        Engine.Frame();
        return Find<uiSolutionLayerController>();
    }

    // Cure shop and procedure room: a buy with bits just equal to the price goes through and the room's list shows it;
    // a pill whose last one is taken leaves the list; one pill in hand at a time; doses count per cure, so only the
    // injury whose own cure is complete goes.
    [Fact]
    public void DosesCountPerCureAndTheRoomShopSellsAtExactPrice()
    {
        // High 99 gives Prostration and low 81 gives Headache. The asserts below show their cures
        // as four Belkozin and four Aspirin.
        Measures(36.6f, 50, 99, 81);
        Load("Menu"); Play();
        ToRoom(0);
        Checkup().ConfirmSolution();
        Engine.Frame();
        Fade();
        var gc = Find<gameController>();
        Find<uiController>().cureShopPressed();
        Engine.Frame();
        var shop = Find<cureShopController>();
        shop.buttonPress(0);
        for (int i = 0; i < 50; i++) shop.buttonPress(1);
        for (int i = 0; i < 49; i++) shop.buttonPress(3);
        // Starting from 2000 bits: 1500 goes on Antibiotic, 50 × 5 on Aspirin and 49 × 5 on
        // Belkozin, which leaves 5, exactly one Belkozin's price.
        Assert.Equal(5, gc.bitsAmount);
        ToRoom(0, 1);
        var prc = Find<procedureRoomController>();
        Assert.Equal("Belkozin,Aspirin 4,4", string.Join(",", prc.CNL) + " " + string.Join(",", prc.CAL));
        // The room's shop window is built inactive, so it has to be switched on here.
        GameObject.Find("Canvas").transform.Find("Cure Shop").gameObject.SetActive(true);
        Engine.Frame();
        Find<cureShopController>().buttonPress(3);
        int Row(string cure) => prc.itemsByCategory.FindIndex(x => x.name == cure);
        // The extra Belkozin brings the bits to 0, and the room's row already shows 50.
        Assert.Equal((0, "50"), (gc.bitsAmount, prc.contentButtons[Row("Belkozin")].transform.GetChild(1).GetComponent<Text>().text));

        var inv = Find<Inventory>();
        var mouth = GameObject.Find("Laying Pony/Head/Face/Mouth").GetComponent<Collider2D>();
        foreach (var cure in new[] { "Belkozin", "Antibiotic", "Aspirin", "Aspirin", "Aspirin", "Aspirin" })
        {
            prc.spawnObject(prc.contentButtons[Row(cure)].GetComponent<livingRoomButton>());
            Engine.Frame();
            if (cure == "Antibiotic")
            {
                prc.spawnObject(prc.contentButtons[Row("Aspirin")].GetComponent<livingRoomButton>());
                // The Antibiotic was the only one, so its row is gone. Aspirin stays at 50 because
                // no second pill is spawned while one is in hand.
                Assert.Equal((-1, 50), (Row("Antibiotic"), inv.FindItem("Aspirin").amount));
            }
            gc.uiObjectInstance.SendMessage("OnTriggerStay2D", mouth);
            // Seventy frames let the pill be taken before the next one is spawned.
            Engine.Frames(70);
        }
        // One Belkozin out of four leaves Prostration in place, while four Aspirin complete the
        // Headache cure.
        Assert.Equal(new[] { "Prostration" }, Find<ponyTransition>().healthStatsComponent.injureList.Select(i => i.name));
        Assert.Equal("Belkozin 3", string.Join(",", prc.CNL) + " " + string.Join(",", prc.CAL));
    }

    // A patient found healthy is sent home: RemovePony deletes every key the game saved for it.
    [Fact]
    public void PatientSentHomeLeavesNoSavedKey()
    {
        Measures(36.6f, 60, 110, 70);
        Load("Menu"); Play();
        ToRoom(0);
        var sl = Checkup();
        // The keys are read before confirming, because confirming deletes them.
        var saved = Keys0();
        sl.ConfirmSolution();
        Assert.Equal(new string[0], Keys0());
        // Thirty-seven keys existed beforehand, so the empty result does not come from a file that
        // had none.
        Assert.Equal(37, saved.Length);
    }

    // The checkup cancelled after measuring: nothing is saved, the patient stands at the checkup room's door unchecked.
    [Fact]
    public void CancelledCheckupSavesNoDiagnosis()
    {
        // There is no Measures call here, so the room uses its own ranges.
        Load("Menu"); Play();
        ToRoom(0);
        Checkup(false);
        Find<checkupController>().discardClicked();
        Engine.Frame();
        Fade();
        var pc = UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == 0);
        var door = GameObject.Find(HospitalScenes.Rooms[0] + " Spawn Point").transform.position;
        Assert.Equal((door.x, door.y, false, false), (pc.transform.position.x, pc.transform.position.y, pc.healthStats.isChecked, PlayerPrefs.HasKey("ponyInjuresCount_0")));
    }

    // Saved keys of pony 0: ending in _0 or DSP0, or starting with pony_0_; not the world's item lists.
    string[] Keys0() => JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(Path.Combine(Prefs, "PlayerPrefs.json"))).Keys
        .Where(k => (k.EndsWith("_0") || k.EndsWith("DSP0") || k.StartsWith("pony_0_")) && !new[] { "inv_slot", "hatState", "clothState", "glassesState", "loginDays", "lastTimeStamp" }.Any(k.StartsWith))
        .OrderBy(k => k).ToArray();
}
