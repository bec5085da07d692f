/*
 * Scripts one run of the game on the stubbed engine. It sets UNITY_PREFS_DIR to a prefs folder
 * under the working directory when unset, installs Host and loads Menu. It prints the active
 * scene's bits, rubies and ponies before and after the menu's play call and the fade's
 * startTransition. Frames run between steps so each step's effects land before the next lookup.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: Menu, Play, the fade's animation event, frames in the hospital, Quit. A second run continues the save.
public static class Program
{
    public static void Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PREFS_DIR")))
            Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Path.Combine(Directory.GetCurrentDirectory(), "prefs"));
        Host.Install();
        SceneManager.LoadScene("Menu");
        Engine.Frames(10);
        Print();
        UnityEngine.Object.FindObjectOfType<MenuController>().playTriggered();
        Engine.Frame();
        UnityEngine.Object.FindObjectOfType<FadeOutController>().startTransition();
        // At the default DeltaTime of 0.05 s, these 60 frames cover 3 s of game time.
        Engine.Frames(60);
        Print();
        Application.Quit();
    }

    public static void Print()
    {
        var gc = UnityEngine.Object.FindObjectOfType<gameController>();
        Console.WriteLine($"== {SceneManager.GetActiveScene().name}: bits {gc.bitsAmount}, rubies {gc.rubiesAmount}");
        // Sorting by idValue keeps the printed order the same from run to run.
        foreach (var p in UnityEngine.Object.FindObjectsOfType<ponyController>().OrderBy(p => p.currentPonyState.idValue))
            Console.WriteLine($"   pony {p.currentPonyState.idValue}: {(p.currentPonyState.isPatient ? "patient" : "pet")}, seat {Seat(p)}");
    }

    /// <summary>
    /// Gives parent/name of the sit point only while the pony is seated, and none otherwise.
    /// </summary>
    public static string Seat(ponyController p) => p.sitPoint != null && p.isSitDown ? p.sitPoint.transform.parent.name + "/" + p.sitPoint.name : "none";
}
