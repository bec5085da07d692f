/*
 * After each scene load, shows a button with the icon of the first tutorial whose location list
 * holds the scene's name. It opens that tutorial once by itself if the entry is marked
 * showFirstTime, and remembers this in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class uiTutorialSelector : MonoBehaviour
{
    [System.Serializable]
    public struct tutorialEntry
    {
        public string name;
        public string[] location;
        public bool showFirstTime;

        public GameObject prefab;
        public Sprite icon;
    }

    public tutorialEntry[] tutorialList;

    int currentTutorial;

    public Image buttonImage;

    public gameController GC;

    void Start()
    {
        GC = GameObject.FindObjectOfType<gameController>();
    }

    /// <summary>
    /// Reads the tutorial chosen by the last matching scene load; the index is 0 until a scene
    /// matches.
    /// </summary>
    public bool isTutorialActive()
    {
        return (tutorialList[currentTutorial].prefab.activeSelf);
    }

    /// <summary>
    /// The button stays hidden when no entry lists the active scene, and currentTutorial then keeps
    /// its previous value.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        buttonImage.gameObject.SetActive(false);

        for (int i = 0; i < tutorialList.Length; i++)
        {
            for (int j = 0; j < tutorialList[i].location.Length; j++)
            {
                if (SceneManager.GetActiveScene().name == tutorialList[i].location[j])
                {
                    buttonImage.sprite = tutorialList[i].icon;
                    buttonImage.gameObject.SetActive(true);

                    currentTutorial = i;

                    // The key is tut plus the tutorial name plus _showed, and the stored 1 stops
                    // it opening by itself on later loads.
                    if (tutorialList[i].showFirstTime && PlayerPrefs.GetInt(string.Format("tut{0}_showed", tutorialList[i].name), 0) == 0)
                    {
                        showTutorial();
                        PlayerPrefs.SetInt(string.Format("tut{0}_showed", tutorialList[i].name), 1);
                        PlayerPrefs.Save();
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Clears the game controller's dragged pony and object before activating the current tutorial
    /// prefab.
    /// </summary>
    public void showTutorial()
    {
        if (GC == null)
            GC = GameObject.FindObjectOfType<gameController>();

        GC.draggablePony = null;
        GC.draggableObject = null;

        tutorialList[currentTutorial].prefab.SetActive(true);
    }
}
