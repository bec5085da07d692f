/*
 * Slides lift doors open while a player is inside its trigger and closed when the last one leaves.
 * FixedUpdate moves each door by doorSpeed per step toward a limit in local x. The trigger
 * callbacks pick the direction by tracking objects named "mouth".
 */
using System.Collections.Generic;
using UnityEngine;

public class liftController : MonoBehaviour
{
    public GameObject[] leftDoor;
    public GameObject[] rightDoor;
    public float doorSpeed = 0.01f;

    private bool doClose = true;
    private List<GameObject> ponies = new List<GameObject>();

    private void FixedUpdate()
    {
        // While closing, left doors step right as long as local x < 0 and right doors step left as
        // long as local x > 0. Opening steps them out toward -1.2 and 1.2. Moves are applied in
        // world space, so at 0.01 per step, 1.2 units of travel takes about 120 steps when local
        // and world units match.
        if (doClose)
        {
            for (int i = 0; i < leftDoor.Length; i++)
            {
                if (leftDoor[i].transform.localPosition.x < 0)
                {
                    leftDoor[i].transform.position += new Vector3(doorSpeed, 0, 0);
                }
            }
            for (int i = 0; i < rightDoor.Length; i++)
            {
                if (rightDoor[i].transform.localPosition.x > 0)
                {
                    rightDoor[i].transform.position += new Vector3(-doorSpeed, 0, 0);
                }
            }
        } else
        {
            for (int i = 0; i < leftDoor.Length; i++)
            {
                if (leftDoor[i].transform.localPosition.x > -1.2)
                {
                    leftDoor[i].transform.position += new Vector3(-doorSpeed, 0, 0);
                }
            }
            for (int i = 0; i < rightDoor.Length; i++)
            {
                if (rightDoor[i].transform.localPosition.x < 1.2)
                {
                    rightDoor[i].transform.position += new Vector3(doorSpeed, 0, 0);
                }
            }
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The count is checked before this collider is added, so the doors open on entry only when
        // no "mouth" is already tracked.
        if (ponies.Count == 0)
        {
            if (collision.gameObject.tag == "Player")
            {
                doClose = false;
            }
        }
        if (collision.gameObject.name == "mouth")
        {
            if (!ponies.Contains(collision.gameObject))
            {
                ponies.Add(collision.gameObject);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == "mouth")
        {
            if (ponies.Contains(collision.gameObject))
            {
                ponies.Remove(collision.gameObject);
            }
        }
        // Removal happens first, so the doors close when a Player collider leaves and no tracked
        // "mouth" remains.
        if (ponies.Count == 0)
        {
            if (collision.gameObject.tag == "Player")
            {
                doClose = true;
            }
        }
    }
}
