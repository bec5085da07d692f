/*
 * Checks a first start from the menu: the starting 2000 bits and 20 rubies, menu music playing its
 * clip, and Play opening the hospital with three patient ponies seated. Quitting saves the pony
 * count, and a second start after Restart rebuilds the same seating from the saved PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Sorted by id and flattened into strings, so the comparison does not depend on the order
    /// FindObjectsOfType returns.
    /// </summary>
    static string[] Ponies() => UnityEngine.Object.FindObjectsOfType<ponyController>().OrderBy(p => p.currentPonyState.idValue)
        .Select(p => $"{p.currentPonyState.idValue} {p.currentPonyState.isPatient} {p.isSitDown} {p.sitPoint.transform.parent.name}/{p.sitPoint.name}").ToArray();

    [Fact]
    public void J1_MenuPlayHospitalQuitAndSecondStart()
    {
        Load("Menu");
        var gc = Find<gameController>();
        Assert.Equal((2000, 20), (gc.bitsAmount, gc.rubiesAmount));
        var music = GameObject.Find("Music Controller").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Same(Find<MenuController>().menuMusicClip, music.clip);

        Play();
        Assert.Equal("TestMapHospital", SceneManager.GetActiveScene().name);
        var seated = new[] { "0 True True Hospital Bench 1/Sit Point 1", "1 True True Hospital Bench 1/Sit Point 2", "2 True True Hospital Bench 2/Sit Point 1" };
        Assert.Equal(seated, Ponies());
        Application.Quit();
        Assert.Equal(3, PlayerPrefs.GetInt("poniesNum"));

        Restart();
        Load("Menu");
        Assert.Equal((2000, 20), (Find<gameController>().bitsAmount, Find<gameController>().rubiesAmount));
        Play();
        Assert.Equal(seated, Ponies());
    }
}
