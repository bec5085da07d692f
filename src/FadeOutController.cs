/*
 * Holds a target scene name and loads it when startTransition is called; the "NULL" sentinel means
 * no scene was set, so nothing is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FadeOutController : MonoBehaviour
{
    private string sceneTransition = "NULL";

    public void destroyController() {
        Destroy(this.gameObject);
    }

    public void startTransition()
    {
        if (sceneTransition != "NULL")
        {
            SceneManager.LoadScene(sceneTransition);
        }
    }

    public void setSceneName(string name)
    {
        sceneTransition = name;
    }
}
