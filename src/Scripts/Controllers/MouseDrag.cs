/*
 * Lets the player drag a Rigidbody2D object with the mouse and throw it on release, playing grab
 * sounds from the audioList used for generic game sounds. While dragging it tells gameController
 * which object is held and marks it as food. All three mouse handlers do nothing while
 * cameraRaycaster reports a wall event, and dragging and releasing also need a gameController.
 */
using UnityEngine;

public class MouseDrag : MonoBehaviour
{
    private Vector3 targetPosition = new Vector3(0,0,0);
    private Vector3 targetDirection = new Vector3(0, 0, 0);

    gameController GC;
    cameraRaycaster CR;
    public GameObject[] highlightedObjects;
    public audioList genericAudioList;
    public bool hasHighlightedObjects;

    public float dragSpeed = 25;

    void Start() {
        audioList[] lists = FindObjectsOfType<audioList>();

        GC = FindObjectOfType<gameController>();
        CR = FindObjectOfType<cameraRaycaster>();

        // If several lists match, the last one found is kept.
        for (int i = 0; i < lists.Length; i++) 
            if(lists[i].usage == "Generic Game Sounds")
                genericAudioList = lists[i];

        if (highlightedObjects.Length > 0 && hasHighlightedObjects) {
            for (int i = 0; i < highlightedObjects.Length; i++) {
                highlightedObjects[i].SetActive(true);
            }
        }
    }

    Vector3 getResultPosition(Transform dragged) {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Keeps the object's depth: the distance along the ray is the z gap to the camera divided
        // by the ray's z direction.
        return ray.GetPoint((dragged.position.z - Camera.main.transform.position.z) / ray.direction.z);
    }


    void OnMouseDrag() {
        if (CR != null) {
            if (CR.wallEventStarted)
                return;
        }
        if (GC != null) {
            if (!GC.SAC.isPlayed() && genericAudioList != null) {
                genericAudioList.playSoundByName("Grab Loop", false, true);
            }

            targetPosition = getResultPosition(this.transform);
            // Each drag event moves a fifth of the way to the cursor, so the object trails the
            // pointer; z stays unchanged.
            Vector3 offsetPosition = new Vector3(targetPosition.x - transform.position.x, targetPosition.y - transform.position.y, 0) / 5;
            GetComponent<Rigidbody2D>().angularVelocity = 0;

            GC.isFoodObject = true;
            GC.draggableObject = gameObject;

            // Direction of the last drag step, used by OnMouseUp as the throw direction.
            targetDirection = (targetPosition - transform.position).normalized;
            GetComponent<Rigidbody2D>().MovePosition(transform.position + offsetPosition);
        }
    }

    private void OnMouseDown() {
        if (CR != null) {
            if (CR.wallEventStarted)
                return;
        }
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;

        if (GC != null && genericAudioList != null) {
            genericAudioList.playSoundByName("Grab Start");
        }
    }
    private void OnMouseUp() {
        if (CR != null) {
            if (CR.wallEventStarted)
                return;
        }
        if (GC != null) {
            if(genericAudioList != null) 
                genericAudioList.playSoundByName("Grab End");
            // Objects with GenericUIItem aren't thrown and keep isFoodObject set; others get an
            // impulse of dragSpeed / 5, which is 5 by default, along targetDirection.
            if(GetComponent<GenericUIItem>() == null) {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(targetDirection.x, targetDirection.y) * dragSpeed / 5, ForceMode2D.Impulse);
                GC.isFoodObject = false;
            }

            GC.draggableObject = null;
        }
    }
}
