/*
 * Runs the in-game settings menu. It toggles the sound and music flags, stored as 0 or 1 on the
 * controller, switches between two languages and opens the platform achievements UI. Start reads
 * the stored flags to pick the button sprites and reapplies the current locale. Each toggle flips
 * its flag, swaps to the sprite indexed by that flag and persists the change through SaveSettings.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class uiGameMenu : MonoBehaviour {

    public Image soundButton;
    public Image musicButton;
    public Image enLangIcon;
    public Image ruLangIcon;

    /// <summary>
    /// These arrays are indexed by the 0/1 flags, so the sound and music arrays each need at least
    /// two sprites.
    /// </summary>
    public Sprite[] soundButtonSprites;
    public Sprite[] musicButtonSprites;
    public Sprite[] langButtonSprites;

    private gameController GC;

    void Start()
    {
        GC = FindObjectOfType<gameController>();
        if (GC != null)
        {
            soundButton.sprite = soundButtonSprites[GC.soundEnabled];
            musicButton.sprite = musicButtonSprites[GC.musicEnabled];
            SwitchLanguage(GC.locales.currentLocale);
        }
    }

    /// <summary>
    /// Any value other than 0 selects language 1. The active language icon is drawn at full colour
    /// and the other is dimmed to half brightness. The button sound plays here too, including when
    /// Start calls this method.
    /// </summary>
    public void SwitchLanguage(int newLang)
    {
        if (GC != null)
        {
            GC.SAC.playButtonSound();
        }
        if (GC == null) return;
        if (newLang == 0)
        {
            GC.locales.SwitchLanguage(0);
            enLangIcon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            ruLangIcon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        else
        {
            GC.locales.SwitchLanguage(1);
            enLangIcon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            ruLangIcon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

    public void achievementPressed ()
    {
        Social.ShowAchievementsUI();
    }

    public void soundPressed()
    {
        if (GC != null)
        {
            GC.SAC.playButtonSound();
            if (GC.soundEnabled == 1)
            {
                GC.soundEnabled = 0;
            }
            else
            {
                GC.soundEnabled = 1;
            }
            soundButton.sprite = soundButtonSprites[GC.soundEnabled];
            GC.SaveSettings();
        }
    }

    public void musicPressed()
    {
        if (GC != null)
        {
            GC.SAC.playButtonSound();
            if (GC.musicEnabled == 1)
            {
                GC.musicEnabled = 0;
            }
            else
            {
                GC.musicEnabled = 1;
            }
            // Turning music off stops both controller audio sources. Turning it on resumes MAC's
            // last source, and AAC's last source only in the three named scenes.
            if (GC.musicEnabled == 0)
            {
                GC.MAC.StopSound();
                GC.AAC.StopSound();
            }
            else
            {
                GC.MAC.GetComponent<audioController>().playMusic(GC.MAC.GetComponent<audioController>().lastAudioSource, true);
                if (SceneManager.GetActiveScene().name == "TestMapStreet" || SceneManager.GetActiveScene().name == "TestMapForest" || SceneManager.GetActiveScene().name == "Construction_OperationRoom")
                {
                    GC.AAC.GetComponent<audioController>().playMusic(GC.AAC.GetComponent<audioController>().lastAudioSource, true);
                }
            }
            musicButton.sprite = musicButtonSprites[GC.musicEnabled];
            GC.SaveSettings();
        }
    }

    public void closePressed()
    {
        if (GC != null)
        {
            GC.SAC.playButtonSound();
            gameObject.SetActive(false);
        }
    }
}
