/*
 * Shifts a set of UI elements down while a banner is shown and back when it is hidden, always
 * measured from the positions captured by updateDefaults at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class uiMovementModule : MonoBehaviour
{
    public RectTransform[] movingList;
    public List<Vector3> defaultPosition;
    public float offset = 50f;

    // Start is called before the first frame update
    void Start()
    {
        updateDefaults();
    }

    public void updateDefaults()
    {
        defaultPosition = new List<Vector3>();
        defaultPosition.Clear();
        for (int i = 0; i < movingList.Length; i++)
        {
            defaultPosition.Add(movingList[i].position);
        }
    }

    /// <summary>
    /// With a stored y of 100 and offset 50, a shown banner puts the element at y 50, otherwise
    /// back at 100; x and z stay at their stored values.
    /// </summary>
    public void moveElements( bool bannerShown )
    {
        Debug.Log("movingList: " + movingList.Length);
        for (int i = 0; i < movingList.Length; i++)
        {
            movingList[i].position = new Vector3(defaultPosition[i].x,
                bannerShown ? defaultPosition[i].y - offset : defaultPosition[i].y,
                defaultPosition[i].z);
        }
    }
}
