/*
 * Mirrors a panel and its listed children horizontally by negating their x scale. Awake records
 * each object's starting x scale, and flip multiplies those stored values by the direction, so
 * repeated calls never compound.
 */
using System.Collections.Generic;
using UnityEngine;

public class uiMirrorGUI : MonoBehaviour
{
    public GameObject mainFlipPanel;
    public float defaultMainFlipScaleX;
    public GameObject[] childFilpObjects;
    public List<float> defaultChildFlipScaleX;

    private void Awake()
    {
        defaultMainFlipScaleX = mainFlipPanel.transform.localScale.x;
        defaultChildFlipScaleX = new List<float>();
        for (int i = 0; i < childFilpObjects.Length; i++)
        {
            defaultChildFlipScaleX.Add(childFilpObjects[i].transform.localScale.x);
        }
    }

    /// <summary>
    /// flip(-1) turns a stored x scale of 1.5 into -1.5, and flip(1) restores 1.5; y and z scales
    /// keep their current values.
    /// </summary>
    public void flip(int flipDirection = -1)
    {
        mainFlipPanel.transform.localScale = new Vector3(flipDirection * defaultMainFlipScaleX, mainFlipPanel.transform.localScale.y, mainFlipPanel.transform.localScale.z);
        for (int i = 0; i < childFilpObjects.Length; i++)
        {
            childFilpObjects[i].transform.localScale = new Vector3(flipDirection * defaultChildFlipScaleX[i], childFilpObjects[i].transform.localScale.y, childFilpObjects[i].transform.localScale.z);
        }
    }
}
