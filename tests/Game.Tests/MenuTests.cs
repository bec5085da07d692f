using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static string Label(GameObject l, string part = "Text") => l.transform.Find(part).GetComponent<Text>().text;
    static AudioSource Source(string name) => GameObject.Find(name).GetComponent<AudioSource>();

    [Fact]
    public void J2_SettingsWindowTogglesSavedLabelsAndClose()
    {
        Load("Menu");
        var menu = Find<MenuController>();
        menu.settingsTriggered();
        Engine.Frame();
        var s = Find<settingsMenuController>();
        Assert.False(menu.buttonsLayer.activeSelf);
        Assert.Same(Find<Canvas>().transform, s.transform.parent);
        Assert.Equal("Options", Label(s.optionsLabel));
        Assert.Equal("<color=#FFFF00>On</color>/<color=#FFFFFF>Off</color>", Label(s.musicSelectorLabel));

        s.SwitchSoundState();
        s.SwitchhiResState();
        s.SwitchMusicState();
        Engine.Frame();
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("soundEnabled"), PlayerPrefs.GetInt("musicEnabled"), PlayerPrefs.GetInt("hiResEnabled")));
        Assert.False(Source("Music Controller").isPlaying);
        Assert.Equal("<color=#FFFFFF>On</color>/<color=#FFFF00>Off</color>", Label(s.musicSelectorLabel));

        s.SwitchMusicState();
        Assert.Equal(1, PlayerPrefs.GetInt("musicEnabled"));
        Assert.True(Source("Music Controller").isPlaying);
        Assert.Same(menu.menuMusicClip, Source("Music Controller").clip);

        s.Close();
        Engine.Frame();
        Assert.True(menu.buttonsLayer.activeSelf);
        Assert.Null(Find<settingsMenuController>());
    }

    [Fact]
    public void J3_LanguageSwitchesLocaleTextsAndIsSaved()
    {
        Load("Menu");
        var title = Host.Obj("Title", Find<Canvas>().transform).AddComponent<Text>();
        Host.Add<setLocaleText>(title.gameObject).stringID = 3;
        var locales = Find<localeLoader>();
        Find<MenuController>().SwitchLanguage(1);
        Engine.Frame();
        Assert.Equal(("Звук", 1), (title.text, PlayerPrefs.GetInt("currentLang")));
        Assert.Equal("Озноб", locales.getLocalizatedString("Cold", 0));

        Find<MenuController>().settingsTriggered();
        Engine.Frame();
        var s = Find<settingsMenuController>();
        Assert.Equal("Настройки", Label(s.optionsLabel));
        s.SwitchLanguage();
        Engine.Frame();
        Assert.Equal(("Sound", "Options", 0), (title.text, Label(s.optionsLabel), PlayerPrefs.GetInt("currentLang")));
        Assert.Equal("Cold", locales.getLocalizatedString("Cold", 0));
        s.SwitchLanguage(1);
        Engine.Frame();
        Assert.Equal(("Звук", 1, 1), (title.text, locales.currentLocale, PlayerPrefs.GetInt("currentLang")));
    }

    [Fact]
    public void WithoutSavedLanguageTheSystemLanguageDecides()
    {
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
        for (int i = 0; i < 150 && !PlayerPrefs.HasKey("lastTimeStamp_0"); i++) { Engine.Frame(); System.Threading.Thread.Sleep(20); }
        return PlayerPrefs.HasKey("lastTimeStamp_0");
    }

    [Fact]
    public void J4_ResetConfirmClearsTheSaveAndCancelGoesBack()
    {
        PlayerPrefs.SetInt("value0", 5000); PlayerPrefs.SetInt("poniesNum", 3); PlayerPrefs.SetInt("result_gdpr", 1);
        PlayerPrefs.Save();
        Load("Menu");
        Host.Add<timeController>(Host.Obj("Time Controller"));
        bool eventHours = System.DateTime.Now.Hour is > 0 and < 23;
        Assert.Equal(eventHours, TimeStamped());
        var gc = Find<gameController>();
        Assert.Equal(5000, gc.bitsAmount);
        Find<MenuController>().settingsTriggered();
        Engine.Frame();
        var s = Find<settingsMenuController>();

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
        Find<uiConfirmWindow>().Confirm();
        Assert.False(PlayerPrefs.HasKey("value0") || PlayerPrefs.HasKey("poniesNum") || PlayerPrefs.HasKey("lastTimeStamp_0"));
        Assert.Equal((1, 1, 2000, 20), (PlayerPrefs.GetInt("result_gdpr"), PlayerPrefs.GetInt("firstRun"), gc.bitsAmount, gc.rubiesAmount));
        Assert.Equal(eventHours, TimeStamped());
        Assert.True(s.gameObject.activeSelf);
        Assert.Null(Find<uiConfirmWindow>());
    }
}
