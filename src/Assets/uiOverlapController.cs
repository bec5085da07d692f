/*
 * Reports whether UI blocks interaction: any active listed GUI module counts for the camera, and
 * an active tutorial also counts for general overlap.
 */
using UnityEngine;

public class uiOverlapController : MonoBehaviour
{
    public GameObject[] GUIModules;
    public uiTutorialSelector tutorialController;
    /*Check if some GUI elements are activated
     * */
    public bool checkModules()
    {
        for( int i = 0; i < GUIModules.Length; i++ )
        {
            // activeSelf reads only the module's own flag, not its parents'.
            if( GUIModules[ i ].activeSelf )
                return true;
        }
        return false;
    }

    public bool isOverlap()
    {
        return tutorialController.isTutorialActive() || checkModules();
    }

    public bool isCameraOverlap()
    {
        return checkModules();
    }
}
