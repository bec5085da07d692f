/*
 * Forwards state and wood-hit calls to the assigned forestWorkController, doing nothing when none
 * is set.
 */
using UnityEngine;

public class axeWorkController : MonoBehaviour
{
    public forestWorkController FWC;

    public void setState(int newState)
    {
        if (FWC != null)
        {
            // Only 1 counts as playing; any other value means not playing.
            FWC.setAnimState((newState == 1) ? true : false);
        }
    }

    public void destroyWood()
    {
        if (FWC != null)
        {
            FWC.destroyWood();
        }
    }
}
