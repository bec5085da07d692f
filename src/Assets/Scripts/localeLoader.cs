/*
 * Holds the active language's strings and its index (0 English, 1 Russian), taken from the saved
 * "currentLang" preference or, on first run, from the system language. The object persists across
 * scene loads. Other scripts index its locale array by string ID, and SwitchLanguage is where the
 * language changes and is saved.
 */
using UnityEngine;

public class localeLoader : MonoBehaviour {
    public locale_enUS enUSLocale;
    public locale_ruRU ruRULocale;
    private const int MAX_QUOTES = 256;
    public string[] locale;
    public int currentLocale;
    
    void Start () {
        DontDestroyOnLoad(gameObject);
        locale = new string[MAX_QUOTES];
        locale = enUSLocale.locale;

        if(!PlayerPrefs.HasKey("currentLang")) {
            if(Application.systemLanguage == SystemLanguage.Russian) {
                currentLocale = 1;
            } else {
                currentLocale = 0;
            }
        } else {
            currentLocale = PlayerPrefs.GetInt("currentLang",(Application.systemLanguage == SystemLanguage.Russian)? 1 : 0);
        }

        SwitchLanguage(currentLocale);

        // Re-reads the table a quarter second later, because Unity does not order Start calls
        // across objects and the locale components fill their arrays in their own Start.
        Invoke("checkForSwitch",0.25f);
	}

    private void checkForSwitch() {
       switch(currentLocale) {
            case 0:
                locale = enUSLocale.locale;
            break;
            case 1:
                locale = ruRULocale.locale;
            break;
        }
    }

    public void resetLocale() {
        if(Application.systemLanguage == SystemLanguage.Russian) {
            currentLocale = 1;
        } else {
            currentLocale = 0;
        }
        SwitchLanguage(currentLocale);
    }

    /// <summary>
    /// Values other than 0 or 1 change nothing and save nothing.
    /// </summary>
    public void SwitchLanguage(int newLanguage) {
        switch(newLanguage) {
            case 0:
                locale = enUSLocale.locale;
                currentLocale = 0;
                PlayerPrefs.SetInt("currentLang",0);
                PlayerPrefs.Save();
            break;
            case 1:
                locale = ruRULocale.locale;
                currentLocale = 1;
                PlayerPrefs.SetInt("currentLang",1);
                PlayerPrefs.Save();
            break;
        }
    }

    /// <summary>
    /// Finds text by exact match in the textLang table and returns the entry at the same index in
    /// the current language. For example, "Options" (English index 2) while Russian is active gives
    /// ruRULocale.locale[2]. An unmatched string, or any other textLang, returns text unchanged.
    /// </summary>
    public string getLocalizatedString(string text, int textLang = 0) {
		if (textLang == currentLocale) return text;
		
        if(textLang == 0) {
            for (int i = 0; i < enUSLocale.locale.Length; i++) {
                if (enUSLocale.locale[i] == text) {
                    return (currentLocale == 0) ? enUSLocale.locale[i] : ruRULocale.locale[i];
                }
            }
        } else if(textLang == 1) {
            for (int i = 0; i < ruRULocale.locale.Length; i++) {
                if (ruRULocale.locale[i] == text) {
                    return (currentLocale == 0) ? enUSLocale.locale[i] : ruRULocale.locale[i];
                }
            }
        }

        return text;
    }
}
