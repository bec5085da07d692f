/*
 * Drives the main menu, its settings and reset flow, the pause menu, the HUD buttons, the debug
 * cheats and two icon helpers. Each test loads a scene, calls the same handlers the buttons call,
 * and then checks PlayerPrefs, audio sources and widget state. The constructor installs
 * MenuScenes, so every scene load goes through its SceneBuilder, which adds the pause menu, stats
 * window, custom group, zoom hold buttons and debug layer whenever the test hospital map is built.
 * Engine.Frame follows most actions so components get a frame to react before the assertions run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the scene hook is installed again before each
    /// one.
    /// </summary>
    public MenuTests() => MenuScenes.Install();

    /// <summary>
    /// A label widget keeps its caption on a child object named "Text"; the settings labels are
    /// read this way.
    /// </summary>
    static string Label(GameObject l) => l.transform.Find("Text").GetComponent<Text>().text;
    /// <summary>
    /// The lookup is by object name, so an object called "Music Controller" must exist in the
    /// loaded scene.
    /// </summary>
    static AudioSource Source(string name) => GameObject.Find(name).GetComponent<AudioSource>();

    [Fact]
    public void J2_SettingsWindowTogglesSavedLabelsAndClose()
    {
        Load("Menu");
        var menu = Find<MenuController>();
        menu.settingsTriggered();
        // The frame lets the settings window be created before it is looked up.
        Engine.Frame();
        var s = Find<settingsMenuController>();
        Assert.False(menu.buttonsLayer.activeSelf);
        Assert.Same(Find<Canvas>().transform, s.transform.parent);
        Assert.Equal("Options", Label(s.optionsLabel));
        // With "On" in yellow and "Off" in white, a fresh save starts with music on.
        Assert.Equal("<color=#FFFF00>On</color>/<color=#FFFFFF>Off</color>", Label(s.musicSelectorLabel));

        // All three toggles start on, so one call each turns them off, and all three are expected
        // to be saved as 0.
        s.SwitchSoundState();
        s.SwitchhiResState();
        s.SwitchMusicState();
        Engine.Frame();
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("soundEnabled"), PlayerPrefs.GetInt("musicEnabled"), PlayerPrefs.GetInt("hiResEnabled")));
        Assert.False(Source("Music Controller").isPlaying);
        // The highlight moves to Off once music is disabled.
        Assert.Equal("<color=#FFFFFF>On</color>/<color=#FFFF00>Off</color>", Label(s.musicSelectorLabel));

        // A second toggle turns music back on; the player must be playing again, with the menu's
        // own clip loaded.
        s.SwitchMusicState();
        Assert.Equal(1, PlayerPrefs.GetInt("musicEnabled"));
        Assert.True(Source("Music Controller").isPlaying);
        Assert.Same(menu.menuMusicClip, Source("Music Controller").clip);

        // Closing brings back the main buttons that opening had hidden, and after a frame no
        // settings window is left.
        s.Close();
        Engine.Frame();
        Assert.True(menu.buttonsLayer.activeSelf);
        Assert.Null(Find<settingsMenuController>());
    }

    [Fact]
    public void J3_LanguageSwitchesLocaleTextsAndIsSaved()
    {
        Load("Menu");
        // The hand-made title uses stringID 3, which the test expects to read "Sound" in English.
        var title = Host.Obj("Title", Find<Canvas>().transform).AddComponent<Text>();
        Host.Add<setLocaleText>(title.gameObject).stringID = 3;
        var locales = Find<localeLoader>();
        // Switching to language 1 from the main menu retranslates texts already on screen, saves
        // currentLang and changes what getLocalizatedString returns for a key.
        Find<MenuController>().SwitchLanguage(1);
        Engine.Frame();
        Assert.Equal(("Звук", 1), (title.text, PlayerPrefs.GetInt("currentLang")));
        Assert.Equal("Озноб", locales.getLocalizatedString("Cold", 0));

        // A window opened after the switch is built in the current language.
        Find<MenuController>().settingsTriggered();
        Engine.Frame();
        var s = Find<settingsMenuController>();
        Assert.Equal("Настройки", Label(s.optionsLabel));
        // Called without an argument, SwitchLanguage flips back to 0; the open window's label, the
        // title and key lookups all follow after one frame.
        s.SwitchLanguage();
        Engine.Frame();
        Assert.Equal(("Sound", "Options", 0), (title.text, Label(s.optionsLabel), PlayerPrefs.GetInt("currentLang")));
        Assert.Equal("Cold", locales.getLocalizatedString("Cold", 0));
        // Called with an argument, it sets that language directly.
        s.SwitchLanguage(1);
        Engine.Frame();
        Assert.Equal(("Звук", 1, 1), (title.text, locales.currentLocale, PlayerPrefs.GetInt("currentLang")));
    }

    [Fact]
    public void WithoutSavedLanguageTheSystemLanguageDecides()
    {
        // With no currentLang saved, the system language chooses the locale: Russian gives
        // language 1, which is then saved. The finally block restores English because the setting
        // is static and would otherwise carry into other tests.
        Application.systemLanguage = SystemLanguage.Russian;
        try
        {
            Load("Menu");
            Assert.Equal(("Настройки", 1), (Find<localeLoader>().locale[2], PlayerPrefs.GetInt("currentLang")));
        }
        finally { Application.systemLanguage = SystemLanguage.English; }
    }

    // Runs frames (the web request is real) until the internet-time check has written its stamp, at most ~3 s.
    static bool TimeStamped()
    {
        // At most 150 rounds of one frame and a 20 ms sleep, about 3 s.
        for (int i = 0; i < 150 && !PlayerPrefs.HasKey("lastTimeStamp_0"); i++) { Engine.Frame(); System.Threading.Thread.Sleep(20); }
        return PlayerPrefs.HasKey("lastTimeStamp_0");
    }

    [Fact]
    public void J4_ResetConfirmClearsTheSaveAndCancelGoesBack()
    {
        // result_gdpr is seeded so the test can show that it survives a reset while the other two
        // keys do not.
        PlayerPrefs.SetInt("value0", 5000); PlayerPrefs.SetInt("poniesNum", 3); PlayerPrefs.SetInt("result_gdpr", 1);
        PlayerPrefs.Save();
        Load("Menu");
        // The timeController is added by hand, and TimeStamped waits for it to write
        // lastTimeStamp_0, so the reset can be seen removing that key.
        Host.Add<timeController>(Host.Obj("Time Controller"));
        Assert.True(TimeStamped());
        var gc = Find<gameController>();
        // value0 is the key gameController reads into bitsAmount.
        Assert.Equal(5000, gc.bitsAmount);
        Find<MenuController>().settingsTriggered();
        Engine.Frame();
        var s = Find<settingsMenuController>();

        // ResetGame hides the settings window behind a confirm window; Cancel shows settings
        // again, destroys the confirm window and leaves the save untouched.
        s.ResetGame();
        Engine.Frame();
        Assert.False(s.gameObject.activeSelf);
        Find<uiConfirmWindow>().Cancel();
        Engine.Frame();
        Assert.True(s.gameObject.activeSelf);
        Assert.Null(Find<uiConfirmWindow>());
        Assert.Equal(5000, PlayerPrefs.GetInt("value0"));

        s.ResetGame();
        Engine.Frame();
        // Confirm deletes the save keys, the time stamp among them, but keeps result_gdpr, sets
        // firstRun to 1 and resets the amounts to 2000 bits and 20 rubies. The stamp is then
        // written again and settings reappear.
        Find<uiConfirmWindow>().Confirm();
        Assert.False(PlayerPrefs.HasKey("value0") || PlayerPrefs.HasKey("poniesNum") || PlayerPrefs.HasKey("lastTimeStamp_0"));
        Assert.Equal((1, 1, 2000, 20), (PlayerPrefs.GetInt("result_gdpr"), PlayerPrefs.GetInt("firstRun"), gc.bitsAmount, gc.rubiesAmount));
        Assert.True(TimeStamped());
        Assert.True(s.gameObject.activeSelf);
        Assert.Null(Find<uiConfirmWindow>());
    }

    [Fact]
    public void J5_MenuLinksAchievementsAndExitSavesTheWorld()
    {
        Load("Menu");
        var menu = Find<MenuController>();
        // Links are checked through Application.lastOpenedURL, and the achievements screen through
        // the Social.achievementsShown count.
        menu.privacyTriggered();
        Assert.Equal("https://privacy.example/policy", Application.lastOpenedURL);
        menu.socialTriggered();
        Assert.Equal("https://social.example/studio-page", Application.lastOpenedURL);
        menu.achievementTriggered();
        Assert.Equal(1, Social.achievementsShown);
        // Nothing is saved yet, so exiting has to write the save itself.
        Assert.False(PlayerPrefs.HasKey("value0"));
        // Exit stops the engine; after Restart, value0 and value1 hold the starting 2000 and 20.
        menu.exitTriggered();
        Assert.False(Engine.Running);
        Restart();
        Assert.Equal((2000, 20), (PlayerPrefs.GetInt("value0"), PlayerPrefs.GetInt("value1")));
    }

    /// <summary>
    /// The hospital map is reached the way a player reaches it: through the menu's Play.
    /// </summary>
    static void Hospital() { Load("Menu"); Play(); }

    [Fact]
    public void J6_PauseMenuSoundMusicLanguageAchievementsClose()
    {
        Hospital();
        Find<uiController>().pauseButtonPressed();
        Engine.Frame();
        var m = Find<uiGameMenu>();
        var gc = Find<gameController>();
        // Music starts on, so its button shows sprite 1.
        Assert.Same(m.musicButtonSprites[1], m.musicButton.sprite);
        // Each toggle updates gameController, PlayerPrefs and the button sprite together; turning
        // music back on plays gameController's in-game track.
        m.soundPressed();
        Assert.Equal((0, 0), (gc.soundEnabled, PlayerPrefs.GetInt("soundEnabled")));
        Assert.Same(m.soundButtonSprites[0], m.soundButton.sprite);
        m.musicPressed();
        Assert.Equal((0, false), (PlayerPrefs.GetInt("musicEnabled"), Source("Music Controller").isPlaying));
        Assert.Same(m.musicButtonSprites[0], m.musicButton.sprite);
        m.musicPressed();
        Assert.Equal((1, true), (PlayerPrefs.GetInt("musicEnabled"), Source("Music Controller").isPlaying));
        Assert.Same(gc.gameMusic, Source("Music Controller").clip);
        // The pause menu's language switch reloads gc.locales as well as saving currentLang.
        m.SwitchLanguage(1);
        Assert.Equal(("Звук", 1), (gc.locales.locale[3], PlayerPrefs.GetInt("currentLang")));
        m.achievementPressed();
        Assert.Equal(1, Social.achievementsShown);
        // Close only deactivates the menu object.
        m.closePressed();
        Assert.False(m.gameObject.activeSelf);
    }

    [Fact]
    public void J7_HudLabelsWindowsCustomModesAndZoom()
    {
        Hospital();
        var ui = Find<uiController>();
        var gc = Find<gameController>();
        // The bits label is read from its text object and the rubies label from its outline
        // object; both show the starting amounts.
        Assert.Equal(("2000", "20"), (ui.labels[0].text.GetComponent<Text>().text, ui.labels[1].outline.GetComponent<Text>().text));
        // Each HUD button must leave its window active; the stats window is found by name because
        // it sits at canvas child 1.
        ui.cureShopPressed(); ui.InventoryPressed(); ui.createPonyPressed(); ui.giftWindowPressed(); ui.mapButtonPressed(); ui.statsButtonPressed();
        foreach (var w in new[] { ui.cureShopLayer, ui.inventoryLayer, ui.createPonyLayer, ui.giftWindow, ui.mapLayer, GameObject.Find("Stats Window") })
            Assert.True(w != null && w.activeSelf);

        // Custom mode shows its buttons. Wall mode then switches to the second camera and the wall
        // window, and hides the custom buttons, the pony selector and the ad banner. Items mode
        // clears the general custom flag.
        ui.customPressed();
        Assert.True(gc.isCustomPressed && ui.customButtons[0].gameObject.activeSelf);
        ui.customWallPressed();
        Assert.True(gc.isCustomWallPressed && ui.secondCamera.activeSelf && GameObject.Find("Wall Custom Window") != null);
        Assert.False(ui.customButtons[0].gameObject.activeSelf || ui.ponySelectorLayer.activeSelf || gc.adC.bannerShown);
        ui.customItemsPressed();
        Assert.True(gc.isCustomItemsPressed && !gc.isCustomPressed);

        var zoomIn = ui.zoomInButton.GetComponent<holdButton>();
        var zoomOut = ui.zoomOutButton.GetComponent<holdButton>();
        // Holding zoom in for 100 frames takes the field of view from 60 to 45, where it is
        // expected to stop. Holding zoom out for as long brings it back to 60. Each hold ends on
        // pointer up.
        Assert.Equal(60f, Camera.main.fieldOfView);
        zoomIn.onPointerDown();
        Engine.Frames(100);
        Assert.Equal(45f, Camera.main.fieldOfView);
        zoomIn.onPointerUp();
        zoomOut.onPointerDown();
        Engine.Frames(100);
        zoomOut.onPointerUp();
        Engine.Frame();
        Assert.Equal(60f, Camera.main.fieldOfView);
        // The zoom menu button hides both zoom buttons.
        ui.zoomMenuPressed();
        Assert.False(zoomIn.gameObject.activeSelf || zoomOut.gameObject.activeSelf);

        // The game started straight in the hospital, with no level load: the view keeps its widest field.
        Engine.Reset();
        // Engine.Reset and a direct SceneBuilder call build the hospital without passing through
        // the menu.
        Engine.SceneBuilder("TestMapHospital");
        Engine.Frames(2);
        Assert.Equal(60f, Camera.main.fieldOfView);
    }

    [Fact]
    public void J8_DebugCheatsAddBitsAndRubiesOnlyInADebugBuild()
    {
        Hospital();
        var d = Find<debugLayer>();
        // Starting from 2000 bits and 20 rubies, one addMoney and one addRubies give 2500 and 120,
        // so the calls add 500 and 100, and both labels refresh.
        d.addMoney();
        d.addRubies();
        var ui = Find<uiController>();
        Assert.Equal((2500, 120), (Find<gameController>().bitsAmount, Find<gameController>().rubiesAmount));
        Assert.Equal(("2500", "120"), (ui.labels[0].text.GetComponent<Text>().text, ui.labels[1].text.GetComponent<Text>().text));

        // isDebugBuild is static, so it is turned off only for this load and restored in finally.
        // Hud adds a debugLayer on every hospital build, yet none may remain in a non-debug build.
        Debug.isDebugBuild = false;
        try { Load("TestMapHospital"); }
        finally { Debug.isDebugBuild = true; }
        Assert.Null(Find<debugLayer>());
    }

    // HUD icons: a rotating icon swings between its limits (an inverted one mirrored below zero); an image's pivot is its sprite's.
    [Fact]
    public void IconSwingsBetweenItsLimits_ImagePivotFollowsItsSprite()
    {
        foreach (var invert in new[] { false, true })
        {
            // Each pass uses a fresh rotator and samples its angle over 100 frames.
            var r = Host.Add<iconRotator>(Host.Obj("Icon"));
            r.invertRotation = invert;
            // An inverted icon's angle is read as 360 − z so both passes share one scale; for
            // example, z = 357 reads as 3.
            var angles = Enumerable.Range(0, 100).Select(i => { Engine.Frame(); float z = r.transform.eulerAngles.z; return invert ? 360f - z : z; }).ToArray();
            // The low end must fall within 2.4–5 degrees and the high end within 90–92.6 degrees.
            Assert.True(angles.Min() <= 5f && angles.Min() >= 2.4f && angles.Max() >= 90f && angles.Max() <= 92.6f);
        }

        var g = Host.Obj("Picture");
        g.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 400);
        // The sprite's rect is 100×100 with its pivot at (25, 50) pixels, so the expected pivot is
        // 25/100 by 50/100 = (0.25, 0.5); the RectTransform's 200×400 size plays no part.
        g.AddComponent<Image>().sprite = new Sprite { rect = new Rect(0, 0, 100, 100), pivot = new Vector2(25, 50) };
        g.AddComponent<setImagePivot>();
        Assert.Equal(new Vector2(0.25f, 0.5f), g.GetComponent<RectTransform>().pivot);
    }
}
