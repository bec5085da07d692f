/*
 * Debug-only helper whose public methods add 500 bits or 100 rubies to the gameController and push
 * the new total to the matching uiController text. In non-debug builds the object destroys itself
 * on Start.
 */
using UnityEngine;

public class debugLayer : MonoBehaviour
{
    gameController GC;
    uiController UIC;
    // Start is called before the first frame update
    void Start()
    {
        if (Debug.isDebugBuild == false)
        {
            // Destroy takes effect at the end of the frame, so the lookups below still run in
            // release builds.
            Destroy(gameObject);
        }
        UIC = FindObjectOfType<uiController>();
        GC = FindObjectOfType<gameController>();
    }
    public void addMoney()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (UIC == null)
        {
            UIC = FindObjectOfType<uiController>();
        }
        GC.bitsAmount += 500;
        UIC.UpdateText("BITS", GC.bitsAmount.ToString());
    }
    public void addRubies()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (UIC == null)
        {
            UIC = FindObjectOfType<uiController>();
        }
        GC.rubiesAmount += 100;
        UIC.UpdateText("RUBY", GC.rubiesAmount.ToString());
    }
}
