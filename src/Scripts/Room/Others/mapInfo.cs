/*
 * Holds a room's collision objects, camera and object bounds, sit points and wall, floor and
 * ceiling material choices for other scripts. Each frame it shows hiddenObjects while a pony is
 * being dragged and hides them otherwise.
 */
using UnityEngine;

public class mapInfo : MonoBehaviour
{
    public GameObject LeftCollision;
    public GameObject RightCollision;
    public GameObject FloorCollision;
    public GameObject CeilingCollision;
    public GameObject additionFloorCollision;
    public GameObject additionFloorCollision2;
    public float minCameraBound;
    public float maxCameraBound;
    public float minObjectBound;
    public float maxObjectBound;
    public GameObject[] spawnSitPoints;
    public GameObject[] hiddenObjects;
    private gameController GC;
    public wallMaterial[] wallMaterials;
    public wallMaterial[] floorMaterials;
    public wallMaterial[] ceilingMaterials;
    public Sprite[] selectedMaterialIconList;
    public Sprite[] floorMaterialIconList;
    public Sprite[] ceilingMaterialIconList;

    /// <summary>
    /// Pairs a numeric ID with a material; Serializable lets the arrays be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public struct wallMaterial
    {
        public int ID;
        public Material material;
    }

    void Start()
    {
        GC = FindObjectOfType<gameController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GC == null)
        {
            return;
        }
        for (int i = 0; i < hiddenObjects.Length; i++)
        {
            if (GC.draggablePony != null)
            {
                // activeSelf is checked first, so SetActive runs only when the state actually
                // changes, not every frame.
                if (!hiddenObjects[i].activeSelf)
                {
                    hiddenObjects[i].SetActive(true);
                }
            }
            else
            {
                if (hiddenObjects[i].activeSelf)
                {
                    hiddenObjects[i].SetActive(false);
                }
            }
        }
    }
}
