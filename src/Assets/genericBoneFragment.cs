/*
 * Draggable bone piece for a bone-matching mini game on the UI canvas. Non-static fragments follow
 * the mouse while held, and the trigger callbacks record whether the piece overlaps another
 * fragment with the same boneIndex. On release over a match, the matching piece's sprite and first
 * child are shown, a sound plays, and the dragged piece leaves the mini game's active list and is
 * destroyed. Otherwise it snaps back to the anchored position taken in Start. Static fragments
 * ignore the mouse and act only as targets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class genericBoneFragment : MonoBehaviour
{
    public int boneIndex;
    bool isSelected;
    bool isCollided;
    public bool isStatic = true;
    GameObject colliderObject;
    Vector3 startPosition = new Vector3(0, 0, 0);
    public AudioClip destroyedClip;
    gameController GC;
    Canvas parentCanvas;
    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
        parentCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        if (isStatic == false)
        {
            // Only draggable fragments record a home position; static ones keep the zero vector,
            // which is never read because their mouse handlers return early.
            startPosition = GetComponent<RectTransform>().anchoredPosition;
        }
    }
    public void OnMouseDown()
    {
        if (isStatic == true) { return; }
        isSelected = true;
    }

    public void OnMouseDrag()
    {
        if (isStatic == true) { return; }
        if (isSelected)
        {
            Vector2 pos;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, Input.mousePosition, parentCanvas.worldCamera, out pos);
            transform.position = parentCanvas.transform.TransformPoint(pos);
            // Lifts the dragged piece 3 world units above the pointer.
            transform.position = new Vector3(transform.position.x, transform.position.y + 3, transform.position.z);
        }
    }

    public void OnMouseUp()
    {
        if (isStatic == true) { return; }
        if (isCollided == true)
        {
            boneMiniGameController BMGC = FindObjectOfType<boneMiniGameController>();
            colliderObject.GetComponent<SpriteRenderer>().enabled = true;
            colliderObject.transform.GetChild(0).gameObject.SetActive(true);
            GC.SAC.playSound(destroyedClip, false, false, false);
            // Without a boneMiniGameController the match is still shown, but the dragged piece is
            // not destroyed.
            if (BMGC != null)
            {
                BMGC.activeBoneList.Remove(gameObject);
                // Remove drops only the first occurrence, so a fragment listed twice stays alive
                // until its last entry is gone.
                if (BMGC.activeBoneList.Contains(gameObject) == false)
                {
                    Destroy(gameObject);
                }
            }

        }
        else
        {
            GetComponent<RectTransform>().anchoredPosition = startPosition;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<genericBoneFragment>() == null) { return; }
        if (collision.GetComponent<genericBoneFragment>().boneIndex == boneIndex)
        {
            isCollided = true;
            colliderObject = collision.gameObject;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.GetComponent<genericBoneFragment>() == null) { return; }
        if (collision.GetComponent<genericBoneFragment>().boneIndex == boneIndex)
        {
            isCollided = false;
            colliderObject = null;
        }
    }
}
