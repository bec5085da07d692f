/*
 * Runs the settings window. Every frame it writes localized strings into each label's Text and
 * Shadow children. It also builds the two-option selector texts with rich-text color tags that
 * reflect the sound, music and graphics settings held by gameController. Buttons forward sound,
 * music and resolution toggles to gameController, switch the language through the shared
 * localeLoader, open a reset confirmation window or close the window. Close shows again the
 * buttons layer that MenuController handed over when it opened this window.
 */
using UnityEngine;
using UnityEngine.UI;

public class settingsMenuController : MonoBehaviour
{
	public GameObject buttonsLayer;
	public GameObject optionsLabel;
	public GameObject soundLabel;
	public GameObject musicLabel;
	public GameObject langLabel;
	public GameObject graphicsLabel;
	public GameObject soundSelectorLabel;
	public GameObject musicSelectorLabel;
	public GameObject langSelectorLabel;
	public GameObject graphicsSelectorLabel;
	private gameController gameController;
	public localeLoader locales;
	/// <summary>
	/// Four color tags, one per selector in the order sound, music, language, graphics; the On
	/// entry wraps the first option and the Off entry the second.
	/// </summary>
	public string[] stateOnColors;
	public string[] stateOffColors;
	public GameObject confirmWindowPrefab;
	public Image enLangIcon;
	public Image ruLangIcon;

	// Use this for initialization
	void Start ()
	{
		// Start overwrites both arrays whatever they held before: white (#FFFFFF) for first
		// options and yellow (#FFFF00) for second ones.
		stateOnColors = new string[] {"<color=#FFFFFF>", "<color=#FFFFFF>", "<color=#FFFFFF>", "<color=#FFFFFF>"};
		stateOffColors = new string[] {"<color=#FFFF00>", "<color=#FFFF00>", "<color=#FFFF00>", "<color=#FFFF00>"};
		this.gameController = FindObjectOfType<gameController> ();
		this.locales = this.gameController.locales;
		// Applying the stored locale also plays the button sound, as SwitchLanguage(int) always
		// does.
		this.SwitchLanguage (this.locales.currentLocale);
	}

	// Update is called once per frame
	void Update ()
	{
		// Only an empty locale array is skipped; the lookups below read entries 0 to 10, so a
		// loaded locale needs at least 11 strings.
		if (this.locales.locale.Length > 0) {
			optionsLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = this.locales.locale [2];
			optionsLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [2];
			soundLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = this.locales.locale [3];
			soundLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [3];
			musicLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = this.locales.locale [4];
			musicLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [4];
			langLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = this.locales.locale [5];
			langLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [5];
			graphicsLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = this.locales.locale [6];
			graphicsLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [6];

			// Colors are refreshed before the selector texts are rebuilt, so a toggled setting
			// shows on the next frame.
			this.setSelectorsColor ();

			// The Text child gets the options wrapped in color tags, while its Shadow child gets
			// the same words without tags.
			soundSelectorLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = stateOnColors [0] + this.locales.locale [0] + "</color>" + "/" + stateOffColors [0] + this.locales.locale [1] + "</color>";
			soundSelectorLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [0] + "/" + this.locales.locale [1];
			musicSelectorLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = stateOnColors [1] + this.locales.locale [0] + "</color>" + "/" + stateOffColors [1] + this.locales.locale [1] + "</color>";
			musicSelectorLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [0] + "/" + this.locales.locale [1];
			langSelectorLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = stateOnColors [2] + this.locales.locale [7] + "</color>" + "/" + stateOffColors [2] + this.locales.locale [8] + "</color>";
			langSelectorLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [7] + "/" + this.locales.locale [8];
			graphicsSelectorLabel.transform.Find ("Text").gameObject.GetComponent<Text> ().text = stateOnColors [3] + this.locales.locale [9] + "</color>" + "/" + stateOffColors [3] + this.locales.locale [10] + "</color>";
			graphicsSelectorLabel.transform.Find ("Shadow").gameObject.GetComponent<Text> ().text = this.locales.locale [9] + "/" + this.locales.locale [10];
		}
	}

	public void Close()
	{
		this.gameController.SAC.playButtonSound();
		buttonsLayer.SetActive(true);
		Destroy(gameObject);
	}

	public void SwitchSoundState()
	{
		this.gameController.SAC.playButtonSound();
		this.gameController.SwitchSoundState();
	}

	public void SwitchMusicState()
	{
		this.gameController.SAC.playButtonSound();
		this.gameController.SwitchMusicState();
	}

	public void SwitchhiResState()
	{
		this.gameController.SAC.playButtonSound();
		this.gameController.SwitchhiResState();
	}

	public void ResetGame()
	{
		this.gameController.SAC.playButtonSound();
		buttonsLayer.SetActive(false);
		// The window is only deactivated, not destroyed, and is handed to the confirm window as
		// its instigator along with a display name.
		gameObject.SetActive(false);
		GameObject confirmWindow = Instantiate(this.confirmWindowPrefab, FindObjectOfType<Canvas>().gameObject.transform, false);
		confirmWindow.GetComponent<uiConfirmWindow>().instigator = gameObject;
		confirmWindow.GetComponent<uiConfirmWindow>().instigator_name = "settings window";
	}

	/// <summary>
	/// A stored setting of 0 draws the first option white and the second yellow; any other value
	/// swaps them, so soundEnabled 1 makes the first sound option yellow. Index 2, the language
	/// selector, is never touched here and keeps the colors Start gave it.
	/// </summary>
	private void setSelectorsColor()
	{
		if(this.gameController != null)
		{
			if(this.gameController.soundEnabled == 0)
			{
				stateOnColors[0] = "<color=#FFFFFF>";
				stateOffColors[0] = "<color=#FFFF00>";
			}
			else{
				stateOnColors[0] = "<color=#FFFF00>";
				stateOffColors[0] = "<color=#FFFFFF>";
			}

			if(this.gameController.musicEnabled == 0)
			{
				stateOnColors[1] = "<color=#FFFFFF>";
				stateOffColors[1] = "<color=#FFFF00>";
			}
			else{
				stateOnColors[1] = "<color=#FFFF00>";
				stateOffColors[1] = "<color=#FFFFFF>";
			}

			if(this.gameController.hiResEnabled == 0)
			{
				stateOnColors[3] = "<color=#FFFFFF>";
				stateOffColors[3] = "<color=#FFFF00>";
			}
			else{
				stateOnColors[3] = "<color=#FFFF00>";
				stateOffColors[3] = "<color=#FFFFFF>";
			}
		}
	}

	/// <summary>
	/// Toggles between locales 0 and 1, then tints the icons from currentLocale as read after the
	/// switch.
	/// </summary>
	public void SwitchLanguage()
	{
		this.gameController.SAC.playButtonSound();
		if (this.locales.currentLocale == 0)
			this.locales.SwitchLanguage(1);
		else
			this.locales.SwitchLanguage(0);
		enLangIcon.color = this.locales.currentLocale == 0 ? new Color (1, 1, 1, 1) : new Color (0.5f, 0.5f, 0.5f, 1);
		ruLangIcon.color = this.locales.currentLocale == 1 ? new Color (1, 1, 1, 1) : new Color (0.5f, 0.5f, 0.5f, 1);
	}

	/// <summary>
	/// Any value other than 0 selects locale 1, with the same icon tinting as the menu: chosen icon
	/// white, other half grey.
	/// </summary>
	public void SwitchLanguage(int newLang)
	{
		this.gameController.SAC.playButtonSound();
		if (newLang == 0)
		{
			this.locales.SwitchLanguage(0);
			enLangIcon.color = new Color (1, 1, 1, 1);
			ruLangIcon.color = new Color (0.5f, 0.5f, 0.5f, 1);
		}
		else {
			this.locales.SwitchLanguage(1);
			enLangIcon.color = new Color (0.5f, 0.5f, 0.5f, 1);
			ruLangIcon.color = new Color (1, 1, 1, 1);
		}
	}
}
