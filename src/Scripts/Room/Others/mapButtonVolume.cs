/*
 * Shows a set of buttons while at least one pony's door collider is inside this trigger, and uses
 * a doorTransitionController on the same object to leave the room. Entering ponies are kept in
 * order of arrival, and the direct transition takes the most recent one. With isCameraOnly set,
 * the trigger callbacks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class mapButtonVolume : MonoBehaviour
{
    public bool isCameraOnly;
    public GameObject[] buttonsList;
    private gameController GC;
    /// <summary>
    /// Pony roots in order of entry; a pony entering twice without leaving is listed twice, and
    /// Remove drops one entry.
    /// </summary>
    private List<GameObject> poniesList = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
        updateButtonVisible();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isCameraOnly)
        {
            return;
        }

        if (collision.gameObject.tag == "Player")
        {
            if (collision.gameObject.name == "Door Collider")
            {
                // The pony root is three parents above the door collider and must carry a
                // ponyController to be tracked.
                if (collision.transform.parent.parent.parent.GetComponent<ponyController>() != null)
                {
                    // Records the entering pony's ID on gameController.
                    GC.lastPonyID = collision.transform.parent.parent.parent.GetComponent<ponyController>().currentPonyState.idValue;
                    poniesList.Add(collision.transform.parent.parent.parent.gameObject);
                    updateButtonVisible();
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (isCameraOnly)
        {
            return;
        }

        if (collision.gameObject.tag == "Player")
        {
            if (collision.gameObject.name == "Door Collider")
            {
                poniesList.Remove(collision.transform.parent.parent.parent.gameObject);
                updateButtonVisible();
            }
        }
    }

    void updateButtonVisible()
    {
        for (int i = 0; i < buttonsList.Length; i++)
        {
            buttonsList[i].SetActive(poniesList.Count > 0 ? true : false);
        }
    }

    /// <summary>
    /// Sends the most recently entered pony through the door; does nothing when the list is empty
    /// or there is no controller.
    /// </summary>
    public void directTransition()
    {
        doorTransitionController DTC = transform.GetComponent<doorTransitionController>();
        if (DTC != null && poniesList.Count > 0)
        {
            DTC.ponyObject = poniesList[poniesList.Count - 1];
            DTC.transitionStart(poniesList[poniesList.Count - 1].GetComponent<ponyController>(), string.Empty, false);
        }
    }

    public void cameraTransition()
    {
        doorTransitionController DTC = transform.GetComponent<doorTransitionController>();
        if (DTC != null)
        {
            // Starts a transition with an empty first argument and the DefaultSpawn spawn name.
            DTC.transitionStart(string.Empty, "DefaultSpawn");
        }
    }

    public void simpleSceneTransition(string targetScene)
    {
        doorTransitionController DTC = transform.GetComponent<doorTransitionController>();
        if (DTC != null)
        {
            // Uses the door controller's fade prefab under the first Canvas found and passes it
            // the scene name.
            GameObject tempFade = Instantiate(DTC.fadeOutPrefab, FindObjectOfType<Canvas>().gameObject.transform, false);
            tempFade.GetComponent<FadeOutController>().setSceneName(targetScene);
        }
    }
}
