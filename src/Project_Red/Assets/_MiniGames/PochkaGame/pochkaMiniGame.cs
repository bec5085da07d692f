/*
 * Runs a timed mini-game where stones spawn one by one and the player must press a hit button
 * while a stone overlaps a target trigger. Start picks how many stones must be hit, shows the part
 * overlays, hides the oxygen mask and shows the tutorial the first time. Update starts the
 * spawning chain once the tutorial panel is closed. Each successful hit lowers stoneNum. When a
 * scheduled spawn finds stoneNum at zero, the hit button is swapped for a confirm button, and
 * confirmButtonClick restores the scene and ends the operation. Stones report the overlap
 * themselves by writing collisionObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class pochkaMiniGame : MonoBehaviour
{
    /// <summary>
    /// Stones still to be destroyed; only successful hits lower it, and stones that time out do not
    /// count.
    /// </summary>
    public int stoneNum;
    public GameObject stonePrefab;
    public GameObject stoneSpawnPosition;
    public GameObject hitButton;
    public GameObject confirmButton;
    /// <summary>
    /// The stone currently inside the target trigger, or null; pochkaStoneController sets and
    /// clears it.
    /// </summary>
    public GameObject collisionObject;
    public GameObject stripeObject;

    private GameObject[] hiddenObjects;
    private bool isTutorialClosed = false;
    private operationRoomController ORC;
    private ponyTransition PTC;

    public int minStoneNum = 12;
    public int maxStoneNum = 48;

    // Start is called before the first frame update
    void Start()
    {
        ORC = FindObjectOfType<operationRoomController>();
        PTC = FindObjectOfType<ponyTransition>();
        // The integer form of Random.Range excludes the upper bound, so the count is 12 to 47 with
        // the default limits.
        stoneNum = Random.Range(minStoneNum, maxStoneNum);

        for (int i = 0; i < ORC.animalParts[PTC.currentPonyState.animalType].pochkaList.Length; i++)
        {
            ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }

        // Objects hidden for the whole mini-game and shown again in confirmButtonClick; entries
        // that Find did not locate stay null and are skipped.
        hiddenObjects = new GameObject[1];
        hiddenObjects[0] = GameObject.Find("Oxygen Mask");

        for (int i = 0; i < hiddenObjects.Length; i++)
        {
            if (hiddenObjects[i] != null)
            {
                hiddenObjects[i].SetActive(false);
            }
        }

        ORC.isOperation = true;

        // The tutorial is shown only the first time; the PlayerPrefs flag is saved right away, so
        // later runs go straight to spawning.
        if (PlayerPrefs.GetInt(string.Format("tut{0}_showed", "PochkaGame"), 0) == 0)
        {
            ORC.pochkaGameTutorial.transform.GetComponent<RectTransform>().localPosition = new Vector2(-226, 0);
            ORC.pochkaGameTutorial.SetActive(true);
            PlayerPrefs.SetInt(string.Format("tut{0}_showed", "PochkaGame"), 1);
            PlayerPrefs.Save();
        }
    }

    private void spawnStone()
    {
        // Schedules itself again 1.5 to 3 seconds later while stones remain, so the end is
        // detected at the first scheduled call after stoneNum reaches zero.
        if (stoneNum > 0)
        {
            GameObject stone = Instantiate(stonePrefab, stoneSpawnPosition.transform.position, Quaternion.identity);
            // Parents the stone to the spawn point and resets its local scale to 1 so it matches
            // that parent's scale.
            stone.transform.SetParent(stoneSpawnPosition.transform);
            stone.transform.localScale = new Vector3(1, 1, 1);
            Invoke("spawnStone", Random.Range(1.5f, 3f));
        }
        else
        {
            for (int i = 0; i < ORC.animalParts[PTC.currentPonyState.animalType].pochkaList.Length; i++)
            {
                ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

            hitButton.SetActive(false);
            confirmButton.SetActive(true);
        }
    }

    public void hitButtonClick()
    {
        FindObjectOfType<gameController>().SAC.playButtonSound();
        stripeObject.GetComponent<Animator>().enabled = true;
        // Restarts the stripe animation from its first state on every press, even if no stone is
        // in range.
        stripeObject.GetComponent<Animator>().Play(0);

        // A destroyed stone compares equal to null in Unity, so a stone that has already timed out
        // cannot be counted.
        if (collisionObject != null)
        {
            collisionObject.transform.GetComponent<pochkaStoneController>().DestroyStone();
            stoneNum -= 1;
        }
    }

    public void confirmButtonClick()
    {
        // Puts the camera back to the operation room's default size and to the origin at z = -30.
        Camera.main.orthographicSize = ORC.pochkaCameraDefaultSize;
        Camera.main.transform.position = new Vector3(0, 0, -30);
        ORC.targetPart.GetComponent<layingPonyPartController>().meatObject.SetActive(false);

        for (int i = 0; i < ORC.animalParts[PTC.currentPonyState.animalType].pochkaList.Length; i++)
        {
            ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
            ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
            // Besides hiding the overlays, this enables the second child's renderer and
            // deactivates each part.
            ORC.animalParts[PTC.currentPonyState.animalType].pochkaList[i].SetActive(false);
        }

        

        for (int i = 0; i < hiddenObjects.Length; i++)
        {
            if (hiddenObjects[i] != null)
            {
                hiddenObjects[i].SetActive(true);
            }
        }

        ORC.targetPart.GetComponent<layingPonyPartController>().isOperationMode = false;
        ORC.isOperation = false;
        // Ends the operation state on the controller and removes entry 4 before this mini-game
        // object destroys itself.
        ORC.removeOperationEntry(4);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // The nested checks make spawnStone start only once, on the first frame in which the
        // tutorial panel is inactive.
        if (ORC != null)
            if (!isTutorialClosed)
                if (!ORC.pochkaGameTutorial.activeSelf)
                {
                    spawnStone();
                    isTutorialClosed = true;
                }
    }
}
