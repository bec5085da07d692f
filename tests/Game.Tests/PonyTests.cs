using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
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
    static void Drag(ponyController p, sitPointController to, sitPointController from = null)
    {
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

    // A checkup saved for pony id with one injury (ponyInjuresList index), then a second start.
    void Checked(params (int id, int injure)[] ponies)
    {
        foreach (var (id, injure) in ponies)
        {
            PlayerPrefs.SetInt($"ponyBloodPressureH_{id}", 130); PlayerPrefs.SetInt($"ponyBloodPressureL_{id}", 90);
            PlayerPrefs.SetInt($"ponyBodyPulse_{id}", 70); PlayerPrefs.SetFloat($"ponyBodyTemperature_{id}", 38f);
            PlayerPrefs.SetInt($"ponyInjuresCount_{id}", 1); PlayerPrefs.SetInt($"pony_{id}_injure_0", injure);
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
        Checked((0, 5), (1, 0));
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
}
