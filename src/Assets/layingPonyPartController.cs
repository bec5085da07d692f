/*
 * Lets a clicked limb become the operationRoomController's target part, then runs a close-up bone
 * game on it. boneGameStart saves the camera and each bone child's sorting order, raises the bones
 * to order 17000, shows the bone and meat objects and zooms the camera onto the bone. boneGameEnd
 * must follow it to restore those saved values, remove the limb's operation entry and hide the
 * objects again.
 */
using UnityEngine;

public class layingPonyPartController : MonoBehaviour
{
    public int limbID;
    public GameObject boneObject;
    public GameObject meatObject;
    public bool isOperationMode = false;

    /// <summary>
    /// Indexed by bone child, so boneObject may have at most nine children.
    /// </summary>
    public int[] boneSorting = new int[7 + 1 + 1];
    Vector3 cameraPosition;
    float cameraSize;
    public Vector3 cameraOffset = new Vector3(0, 0, 0);
    void OnMouseDown()
    {
        operationRoomController ORC = FindObjectOfType<operationRoomController>();
        if (ORC == null) { return; }
        // Clicks are ignored while an operation runs, so the target cannot change mid-game.
        if (ORC.isOperation == false)
        {
            ORC.targetPart = gameObject;
        }
    }

    public void boneGameStart()
    {
        operationRoomController ORC = FindObjectOfType<operationRoomController>();
        cameraPosition = Camera.main.transform.position;
        cameraSize = Camera.main.orthographicSize;
        for (int i = 0; i < boneObject.transform.childCount; i++)
        {
            boneSorting[i] = boneObject.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder;
            boneObject.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = 17000;
        }
        Debug.Log(boneObject.name);
        boneObject.SetActive(true);
        meatObject.SetActive(true);
        // Centers the camera on the bone while keeping its z, then applies cameraOffset after
        // setting a fixed orthographic size.
        Camera.main.transform.position = new Vector3(boneObject.transform.position.x, boneObject.transform.position.y, Camera.main.transform.position.z);
        Camera.main.orthographicSize = 9.03f;
        Camera.main.transform.position += cameraOffset;
        isOperationMode = true;
        if (ORC != null)
        {
            ORC.isOperation = true;
        }
    }

    public void boneGameEnd()
    {
        operationRoomController ORC = FindObjectOfType<operationRoomController>();
        for (int i = 0; i < boneObject.transform.childCount; i++)
        {
            boneObject.transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = boneSorting[i];
        }
        Camera.main.transform.position = cameraPosition;
        Camera.main.orthographicSize = cameraSize;
        ORC.removeOperationEntry(limbID);
        boneObject.SetActive(false);
        meatObject.SetActive(false);
        isOperationMode = false;
        if (ORC != null)
        {
            ORC.isOperation = false;
        }
    }
}
