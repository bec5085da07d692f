using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HospitalTests : GameTest, IDisposable
{
    public HospitalTests() { HospitalScenes.Install(); Console.SetError(Console.Out); }
    void IDisposable.Dispose() { HospitalScenes.Uninstall(); Dispose(); }

    static ponyController Pony(int id) => UnityEngine.Object.FindObjectsOfType<ponyController>().First(p => p.currentPonyState.idValue == id);
    static sitPointController Seat(int bed) => GameObject.Find(HospitalScenes.Beds[bed] + "/Sit Point 1").GetComponent<sitPointController>();

    static void Fade(int frames = 10)
    {
        Find<FadeOutController>().startTransition();
        Engine.Frames(frames);
    }

    // The player drags the pony (mouse messages on its body) and drops it on the bed's seat (trigger message).
    static void DragToBed(ponyController pc, int bed)
    {
        var body = pc.transform.GetChild(0).GetChild(0).gameObject;
        body.SendMessage("OnMouseDown");
        Engine.Frame();
        Seat(bed).SendMessage("OnTriggerEnter2D", body.transform.Find("Sit Point Collider").GetComponent<Collider2D>());
        body.SendMessage("OnMouseUp");
        Engine.Frames(2);
    }

    // The bed's action button, then the fade's animation event; the room's Random is seeded.
    static void SendToRoom(int bed, int seed)
    {
        Seat(bed).bedButtonPressed();
        Engine.Frame();
        UnityEngine.Random.InitState(seed);
        Fade();
    }

    static void Until(Func<bool> done) { for (int i = 0; i < 3000 && !done(); i++) Engine.Frame(); }

    static ponyController.ponyState[] States() => UnityEngine.Object.FindObjectsOfType<ponyController>().OrderBy(p => p.currentPonyState.idValue).Select(p => p.currentPonyState).ToArray();

    [Fact]
    public void J9_PoniesComeBackInTheirOwnSceneWithTheirState()
    {
        Load("Menu");
        Play();
        DragToBed(Pony(2), 0);
        var before = States();
        Assert.Equal(3, before.Length);
        Application.Quit();
        Restart();
        Load("Menu");
        Play();
        Assert.Equal(before, States());
        var pc = Pony(2);
        Assert.Same(Seat(0).gameObject, pc.sitPoint);
        Assert.True(Seat(0).actionButtons[0].activeSelf);
        Load("LeftLivingRoom");
        Assert.Empty(States());
        Load("TestMapHospital");
        Assert.Equal(before, States());
    }

    [Fact]
    public void J12_BedButtonSendsSeatedPatientToTheRoom()
    {
        Load("Menu");
        Play();
        var pc = Pony(1);
        DragToBed(pc, 0);
        Assert.True(Seat(0).actionButtons[0].activeSelf);
        var state = pc.currentPonyState;
        SendToRoom(0, 1);
        Assert.Equal("Construction_CheckupRoom", SceneManager.GetActiveScene().name);
        var pt = Find<ponyTransition>();
        Assert.Equal(state, pt.currentPonyState);
        Assert.False(pt.healthStatsComponent.isChecked);
        Assert.Same(Find<gameController>().bedsMusic, GameObject.Find("Music Controller").GetComponent<AudioSource>().clip);
    }
}
