/*
 * On click, closes the follow-pony window, then opens the cure shop through uiController; does
 * nothing unless both controllers were found.
 */
using UnityEngine;

public class postController : MonoBehaviour
{
    private uiController UIC;
    private gameController GC;
    void Start()
    {
        UIC = FindObjectOfType<uiController>();
        GC = FindObjectOfType<gameController>();
    }

    public void onClick()
    {
        if (UIC != null && GC != null)
        {
            UIC.followPonyWindow.GetComponent<uiFollowPony>().closePressed();
            UIC.cureShopPressed();
        }
    }
}
