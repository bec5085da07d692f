/*
 * Shows one entry of the shared localeLoader table, chosen by stringID, in this object's UI Text
 * every frame, so a language switch appears without further calls. getText returns the same entry
 * when directlySet is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class setLocaleText : MonoBehaviour {

    private localeLoader locale;
    public int stringID;
    public bool isGUI = true;
    public bool directlySet = true;

    void Start() {
        locale = FindObjectOfType<localeLoader>();
    }

    public string getText() {
        if (locale == null) locale = FindObjectOfType<localeLoader>();
        return locale.locale[stringID];
    }

    void Update() {
        if (directlySet) {
            if (locale == null) locale = FindObjectOfType<localeLoader>();
            if (isGUI && transform.GetComponent<Text>() != null) transform.GetComponent<Text>().text = locale.locale[stringID];
        }
    }
}
