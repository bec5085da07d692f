/*
 * Animates a bench's sit-point markers and shows them only while a living pony is being dragged
 * and is not already headed for this bench.
 */
using UnityEngine;

public class benchController : MonoBehaviour
{
    public GameObject[] sitPoints;

    gameController GC;
    public float rotationSpeed = 2.5f;

    public float minSize = 0.8f;
    public float maxSize = 1.2f;
    public float curSize = 1f;
    /// <summary>
    /// One direction flag is shared by every sit point, so markers that start at the same scale
    /// pulse together.
    /// </summary>
    int forwardScaling = 1;

    void Start()
    {
        GC = FindObjectOfType<gameController>();
    }

    void FixedUpdate()
    {
        for (int i = 0; i < sitPoints.Length; i++)
        {
            // Each fixed step turns the marker 1 degree about -z and changes its scale by 0.025:
            // starting at 1, it grows until it passes maxSize 1.2, then shrinks until it drops
            // below minSize 0.8.
            sitPoints[i].transform.Find("Sprite").Rotate(Vector3.back);

            curSize = sitPoints[i].transform.Find("Sprite").localScale.x;
            if (curSize > maxSize)
            {
                forwardScaling = -1;
            }
            else if (curSize < minSize)
            {
                forwardScaling = 1;
            }

            curSize += 0.025f * forwardScaling;
            sitPoints[i].transform.Find("Sprite").localScale = new Vector3(curSize, curSize);
        }

        if (GC != null)
        {
            if (GC.draggablePony != null)
            {
                // A dead dragged pony hides every marker and ends the step early.
                if (GC.draggablePony.transform.parent.parent.GetComponent<ponyController>().currentPonyState.isDead())
                {
                    for (int i = 0; i < sitPoints.Length; i++)
                    {
                        sitPoints[i].transform.Find("Sprite").GetComponent<SpriteRenderer>().enabled = false;
                    }

                    return;
                }

                ponyMovementHelper PMH = GC.draggablePony.transform.parent.GetComponent<ponyMovementHelper>();
                for (int i = 0; i < sitPoints.Length; i++)
                {
                    if (PMH != null)
                    {
                        // Markers stay hidden when the dragged pony's movement helper already
                        // targets this bench.
                        sitPoints[i].transform.Find("Sprite").GetComponent<SpriteRenderer>().enabled = (GC.draggablePony != null && PMH.targetObject != this.gameObject);
                    }
                    else
                    {
                        sitPoints[i].transform.Find("Sprite").GetComponent<SpriteRenderer>().enabled = (GC.draggablePony != null);
                    }
                }
            }
            else
            {
                for (int i = 0; i < sitPoints.Length; i++)
                {
                    sitPoints[i].transform.Find("Sprite").GetComponent<SpriteRenderer>().enabled = false;
                }
            }
        }
    }

}
