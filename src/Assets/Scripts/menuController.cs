/*
 * Drives the main menu. On start it plays the menu music, stops it again if the stored music
 * setting is off, restores or picks the interface language and tints the language icons. Each
 * button handler first plays a click sound through gameController.SAC. It then quits, opens an
 * external page or the platform achievements screen, opens the settings window, or fades out
 * towards the last played scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

	public GameObject fadeOutPrefab;
	public GameObject buttonsLayer;
	public GameObject settingWindowPrefab;
	public AudioClip menuMusicClip;
	private gameController gameController;
	public Image enLangIcon;
	public Image ruLangIcon;

	// Use this for initialization
	void Start ()
	{
		int musicEnabled = PlayerPrefs.GetInt ("musicEnabled", 1);
		this.gameController = FindObjectOfType<gameController> ();
		this.gameController.MAC.playMusic(menuMusicClip, true);
		if (musicEnabled == 0)
		{
			this.gameController.MAC.StopSound();
		}

		// Without a stored choice, locale 1 is picked when the system language is Russian and 0
		// otherwise; the same rule serves as the fallback default.
		if (!PlayerPrefs.HasKey ("currentLang")) {
			this.gameController.locales.currentLocale = (Application.systemLanguage == SystemLanguage.Russian) ? 1 : 0;
		} else {
			this.gameController.locales.currentLocale = PlayerPrefs.GetInt ("currentLang", (Application.systemLanguage == SystemLanguage.Russian) ? 1 : 0);
		};

		// gameController is already set at this point, so applying the language here also plays
		// the button sound.
		this.SwitchLanguage(this.gameController.locales.currentLocale);

	}

	public void exitTriggered()
	{
		this.gameController.SAC.playButtonSound();
		Application.Quit();
	}

	public void settingsTriggered()
	{
		this.gameController.SAC.playButtonSound();
		buttonsLayer.SetActive(false);
		GameObject sWindow = Instantiate(settingWindowPrefab, FindObjectOfType<Canvas>().gameObject.transform, false);
		// The window receives the hidden buttons layer so that its Close can show it again.
		sWindow.GetComponent<settingsMenuController>().buttonsLayer = buttonsLayer;
		sWindow = null;
	}

	public void privacyTriggered()
	{
		this.gameController.SAC.playButtonSound();
		Application.OpenURL(@"https://privacy.example/policy");
	}

	public void socialTriggered()
	{
		this.gameController.SAC.playButtonSound();
		Application.OpenURL(@"https://social.example/studio-page");
	}

	public void achievementTriggered()
	{
		this.gameController.SAC.playButtonSound();
		Social.ShowAchievementsUI();
	}

	public void questsTriggered()
	{
		this.gameController.SAC.playButtonSound();
	}

	public void playTriggered()
	{
		this.gameController.SAC.playButtonSound();
		GameObject fadeOut = Instantiate(fadeOutPrefab, FindObjectOfType<Canvas>().gameObject.transform, false);
		// Falls back to the TestMapHospital scene when no level name has been stored.
		string lastLoadedLevel = PlayerPrefs.GetString ("lastLoadedLevel", "TestMapHospital");
		fadeOut.GetComponent<FadeOutController>().setSceneName(lastLoadedLevel);
	}

	public void SwitchLanguage(int newLang)
	{
		if(this.gameController != null)
		{
			this.gameController.SAC.playButtonSound();
		}
		// Any value other than 0 selects locale 1; the chosen icon is drawn at full white and the
		// other at half grey.
		if (newLang == 0)
		{
			this.gameController.locales.SwitchLanguage(0);
			enLangIcon.color = new Color (1, 1, 1, 1);
			ruLangIcon.color = new Color (0.5f, 0.5f, 0.5f, 1);
		}
		else {
			this.gameController.locales.SwitchLanguage(1);
			enLangIcon.color = new Color (0.5f, 0.5f, 0.5f, 1);
			ruLangIcon.color = new Color (1, 1, 1, 1);
		}
	}
}
