using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Rules the hospital jobs rest on: the checkup diagnosis limits, a released patient's save, the cure shop's price limit.
public class HospitalRulesTests : GameTest, IDisposable
{
    public HospitalRulesTests() => HospitalScenes.Install();
    void IDisposable.Dispose() { HospitalScenes.Uninstall(); Dispose(); }

    static void Fade() { Find<FadeOutController>().startTransition(); Engine.Frames(10); }

    // The player drags the patient onto the checkup bed and presses its button; the fade's animation event loads the room.
    static void ToCheckup(int id)
    {
        var pc = UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == id);
        var seat = GameObject.Find(HospitalScenes.Beds[0] + "/Sit Point 1").GetComponent<sitPointController>();
        var body = pc.transform.GetChild(0).GetChild(0).gameObject;
        body.SendMessage("OnMouseDown");
        Engine.Frame();
        seat.SendMessage("OnTriggerEnter2D", body.transform.Find("Sit Point Collider").GetComponent<Collider2D>());
        body.SendMessage("OnMouseUp");
        Engine.Frames(2);
        seat.bedButtonPressed();
        Engine.Frame();
        Fade();
    }

    // Diagnosis limits: temperature > 37.1 Cold; < 36, pulse < 50 or pressure-high < 100 Prostration; > 125/80 Headache.
    // The checkup room's tool ranges (inspector) are narrowed to one value each, so the tools measure just that.
    [Theory]
    [InlineData(37.11f, 50, 100, 80, "Cold")]
    [InlineData(36.01f, 49, 125, 80, "Prostration")]
    [InlineData(37.09f, 50, 99, 80, "Prostration")]
    [InlineData(35.99f, 50, 100, 80, "Prostration")]
    [InlineData(36.6f, 50, 126, 80, "Headache")]
    [InlineData(36.6f, 50, 100, 81, "Headache")]
    public void DiagnosisFollowsTheMeasureLimits(float t, int pulse, int high, int low, string diagnosis)
    {
        var room = Host.Scenes[HospitalScenes.Rooms[0]];
        Host.Scenes[HospitalScenes.Rooms[0]] = () =>
        {
            room();
            var c = Find<checkupController>();
            c.bodyTemperatureLimit = new[] { t + 0.8f, 36f, 36.8f, t - 0.8f };
            c.pulseLimit = new[] { pulse + 10, 60, 80, pulse - 10 };
            c.bloodPressureHLimit = new[] { high + 10, 110, 130, high - 10 };
            c.bloodPressureLLimit = new[] { low + 10, 60, 90, low - 10 };
        };
        Load("Menu"); Play();
        ToCheckup(0);
        var cc = Find<checkupController>();
        foreach (var (spawn, button) in new (Action, GameObject)[] { (cc.SpawnThermometer, cc.thermometerButton), (cc.SpawnTonometer, cc.tonometerButton), (cc.SpawnStethoscope, cc.stethoscopeButton) })
        {
            spawn();
            for (int i = 0; i < 3000 && button.GetComponent<Button>().interactable; i++) Engine.Frame();
        }
        Engine.Frame();
        cc.getMeasures(out int h, out int l, out float tm, out int p);
        Assert.Equal((pulse, high, low), (p, h, l));
        Assert.InRange(tm, t, t + 0.004f);
        cc.confirmClicked();
        Engine.Frame();
        Assert.Equal(new[] { diagnosis }, Find<uiSolutionLayerController>().injuresList.Where(i => i.healingType == "Cure").Select(i => i.name));
    }
}
