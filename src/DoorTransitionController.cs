/*
 * Lets a door trigger send a pony, or the camera, to another scene. When a pony's "Door Collider"
 * enters while the game controller has a draggable pony, the door marks the transition as ready
 * and registers itself as that pony's DTC; leaving clears both. transitionStart saves the ponies
 * and the world and sets the game controller's transition flags. It then either spawns a fade
 * prefab that loads the target scene or, for a pony walking through, records the pony's
 * destination in PlayerPrefs and destroys it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class doorTransitionController : MonoBehaviour
{
    /// <summary>
    /// Destination used when transitionStart gets an empty targetScene; it also chooses the pony's
    /// layer number.
    /// </summary>
    public string sceneName;
    public GameObject fadeOutPrefab;

    public GameObject ponyObject;

    private gameController GC;

    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the collider named "Door Collider" on a Player-tagged object counts, so the pony's
        // other colliders do not trigger the door.
        if (collision.gameObject.tag == "Player" && collision.gameObject.name == "Door Collider")
        {
            if (GC != null)
            {
                if (GC.draggablePony != null)
                {
                    GC.transitionReady = true;
                    // The pony root is three levels above its door collider in the hierarchy.
                    ponyObject = collision.transform.parent.parent.parent.gameObject;
                    ponyObject.GetComponent<ponyController>().DTC = this.gameObject;
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Uses the same collider filter as OnTriggerEnter2D.
        if (collision.gameObject.tag != "Player" || collision.gameObject.name != "Door Collider") return;
        if (GC != null)
        {
            GC.transitionReady = false;
        }
        if (ponyObject != null)
        {
            ponyObject.GetComponent<ponyController>().DTC = null;
            if (ponyObject.GetComponent<ponyController>().DTC == null)
            {
                ponyObject = null;
            }
        }
    }

    /// <summary>
    /// Pony overload: a non-empty targetScene overrides the door's own sceneName. The layer comes
    /// from the scene: PriutRoom03 gives 10, an unlisted name gives 0, and the three Construction
    /// rooms give 0.
    /// </summary>
    public void transitionStart(ponyController pony,string targetScene = "", bool isBedTransition = false)
    {
        if (targetScene != string.Empty)
        {
            if (targetScene == "Construction_CheckupRoom" || targetScene == "Construction_OperationRoom" || targetScene == "Construction_ProcedureRoom")
            {
                pony.currentPonyState.layer = 0;
            }
            // With an explicit target, lastSceneName becomes that target; with the door's own
            // scene it becomes the scene being left.
            GC.lastSceneName = targetScene;
        }
        else
        {
            switch (sceneName)
            {
                case "TestMapHospital":
                    pony.currentPonyState.layer = 0;
                    break;
                case "TestMapCheckUpRoom":
                    pony.currentPonyState.layer = 1;
                    break;
                case "TestMapProcedure":
                    pony.currentPonyState.layer = 2;
                    break;
                case "LeftLivingRoom":
                    pony.currentPonyState.layer = 3;
                    break;
                case "RightLivingRoom":
                    pony.currentPonyState.layer = 4;
                    break;
                case "TestMapSurgery":
                    pony.currentPonyState.layer = 5;
                    break;
                case "TestMapStreet":
                    pony.currentPonyState.layer = 6;
                    break;
                case "TestMapPriut":
                    pony.currentPonyState.layer = 7;
                    break;
                case "PriutRoom01":
                    pony.currentPonyState.layer = 8;
                    break;
                case "PriutRoom02":
                    pony.currentPonyState.layer = 9;
                    break;
                case "PriutRoom03":
                    pony.currentPonyState.layer = 10;
                    break;
                case "PriutRoom04":
                    pony.currentPonyState.layer = 11;
                    break;
                case "PriutRoom05":
                    pony.currentPonyState.layer = 12;
                    break;
                case "PriutRoom06":
                    pony.currentPonyState.layer = 13;
                    break;
                case "PriutRoom07":
                    pony.currentPonyState.layer = 14;
                    break;
                case "PriutRoom08":
                    pony.currentPonyState.layer = 15;
                    break;
                case "TestMapBeach":
                    pony.currentPonyState.layer = 16;
                    break;
                case "TestMapBarbershop":
                    pony.currentPonyState.layer = 17;
                    break;
                default:
                    pony.currentPonyState.layer = 0;
                    break;

            }
            GC.lastSceneName = SceneManager.GetActiveScene().name;
        }

        pony.currentPonyState.transitionState = 0;

        // isSaved is cleared before saving, so the fade below starts only if these saves set it
        // again.
        GC.isSaved = false;
        GC.SavePonies();

        GC.doorTransition = true;
        GC.isPonyTransition = true;
        GC.transitionPonyID = pony.currentPonyState.idValue;
        GC.transitionPonyCamID = pony.currentPonyState.idValue;

        GC.SAC.playTransitionSound(isBedTransition);
        
        GC.SaveWorld();

        // Bed transitions load a scene through the fade prefab, which is given the explicit target
        // or, failing that, the door's sceneName.
        if (isBedTransition == true)
        {
            if (GC.isSaved)
            {
                GameObject go = Instantiate(fadeOutPrefab, GameObject.Find("Game UI/Canvas").gameObject.transform, false);
                if (targetScene == string.Empty)
                {
                    go.GetComponent<FadeOutController>().setSceneName(sceneName);
                }
                else
                {
                    go.GetComponent<FadeOutController>().setSceneName(targetScene);
                }
            }
        }
        else
        {
            // Walk-through: no scene is loaded here. The active scene's name is stored as the
            // pony's destination and flagged as enabled under its idValue, for example
            // ponyDestinationDSP4.
            PlayerPrefs.SetString(string.Format("ponyDestinationDSP{0}", pony.currentPonyState.idValue), SceneManager.GetActiveScene().name);
            PlayerPrefs.SetInt(string.Format("ponyDSPEnabled{0}", pony.currentPonyState.idValue),1);
            PlayerPrefs.Save();
            // The list slot is set to null rather than removed, so other ponies keep their
            // indexes; then the pony is destroyed and the pony selector is refreshed.
            for (int i = 0; i < GC.poniesList.Length; i++)
            {
                if (GC.poniesList[i] == pony.gameObject)
                {
                    GC.poniesList[i] = null;
                }
            }
            Destroy(pony.gameObject);
            uiSelectPonyModule USPM = FindObjectOfType<uiSelectPonyModule>();
            if (USPM != null)
            {
                USPM.updateModule();
            }
        }
    }

    /// <summary>
    /// Camera overload, with no pony involved. The camera target is cameraTargetDSP if given,
    /// otherwise lastSceneName, and cameraCustomCoords is set to 1. The fade to the target or
    /// sceneName starts only if the saves set isSaved.
    /// </summary>
    public void transitionStart(string targetScene = "", string cameraTargetDSP = "")
    {
        if (targetScene != string.Empty)
        {
            GC.lastSceneName = targetScene;
        } else
        {
            GC.lastSceneName = SceneManager.GetActiveScene().name;
        }
        GC.isSaved = false;
        GC.SavePonies();
        GC.doorTransition = true;
        GC.isPonyTransition = true;
        GC.SAC.playTransitionSound(false);
        GC.SaveWorld();
        PlayerPrefs.SetString("cameraCustomTargetDSP", (cameraTargetDSP != string.Empty) ? cameraTargetDSP : GC.lastSceneName);
        PlayerPrefs.SetInt("cameraCustomCoords", 1);
        PlayerPrefs.Save();

        if (GC.isSaved)
        {
            GameObject go = Instantiate(fadeOutPrefab, GameObject.Find("Game UI/Canvas").gameObject.transform, false);
            if (targetScene == string.Empty)
            {
                go.GetComponent<FadeOutController>().setSceneName(sceneName);
            }
            else
            {
                go.GetComponent<FadeOutController>().setSceneName(targetScene);
            }
        }
    }
}
