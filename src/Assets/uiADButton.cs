using UnityEngine;

public class uiADButton : MonoBehaviour
{
    gameController GC;
    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
    }

    public void onPressed()
    {
        if (GC != null)
        {
            // Does nothing if no gameController existed when Start ran.
            GC.adC.showVideo(true, false);
        }
    }
}
