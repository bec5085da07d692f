using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh temporary PlayerPrefs folder and a fresh engine with the host's scene builder.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder per test instance, so PlayerPrefs written by one test are never read by
    /// another.
    /// </summary>
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "pony-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // Set before Restart so the first engine start already uses this test's folder.
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Prefs);
        Restart();
    }

    // A (second) start: the engine forgets everything and reads PlayerPrefs back from the folder.
    protected static void Restart()
    {
        Engine.Reset();
        Host.Install();
    }

    protected static void Load(string scene, int frames = 10)
    {
        SceneManager.LoadScene(scene);
        Engine.Frames(frames);
    }

    // What the engine reported of the exceptions thrown while `run` ran.
    protected static string Errors(Action run)
    {
        var was = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        // Restored in finally so a throwing run does not leave Console.Error redirected for later
        // tests.
        try { run(); } finally { Console.SetError(was); }
        return log.ToString();
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // Menu's Play button, then the fade's animation event.
    protected static void Play(int frames = 10)
    {
        Find<MenuController>().playTriggered();
        Engine.Frame();
        Find<FadeOutController>().startTransition();
        Engine.Frames(frames);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(Prefs)) Directory.Delete(Prefs, true);
    }
}
