/*
 * Lets the player drag a pony with the mouse. OnMouseDown lifts the pony off any sit point and
 * raises its sort offset. OnMouseDrag pulls its Rigidbody2D toward the cursor while a joint and a
 * LineRenderer draw a line from above the cursor to the pony. OnMouseUp either seats the pony on
 * its current sit point or lets it fall, then starts any door it is touching. The gameController's
 * draggablePony and draggableObject record what is being held and are cleared on release. Each
 * mouse handler returns early while a uiOverlapController reports an overlap.
 */
using UnityEngine;

public class ponyDragController : MonoBehaviour
{
    public float dragSpeed = 25f;
    private Vector3 targetPosition = new Vector3(0, 0, 0);

    [SerializeField] public ponyController PC;
    /// <summary>
    /// These objects are switched on in Start, on press and on release, but only when
    /// hasHighlightedObjects is true.
    /// </summary>
    [SerializeField] public GameObject[] highlightedObjects;
    [SerializeField] public audioList genericAudioList;
    [SerializeField] public ponySortingController PSC;
    [SerializeField] public ponyMovementHelper PMH;

    public ParticleSystem draggingEffect;

    /// <summary>
    /// Only whether this is null is checked. The arrow itself is switched through
    /// PMH.setArrowOnTarget.
    /// </summary>
    public GameObject arrowObject;

    /// <summary>
    /// Kept up to date by the trigger callbacks below. OnMouseUp hands the pony to this door's
    /// doorController.
    /// </summary>
    public GameObject doorObject;

    /// <summary>
    /// Used as the far end of the drag line in OnMouseDrag.
    /// </summary>
    public GameObject draggableObject;

    [SerializeField] public GameObject draggableJoint;
    [SerializeField] public bool isDragging = false;
    /// <summary>
    /// The joint's rest local position, recorded in Start. It is restored on release and on every
    /// frame while no drag is active.
    /// </summary>
    private Vector3 draggableJointPosition;

    gameController GC;

    /// <summary>
    /// Hidden while the pony is held and shown again on release.
    /// </summary>
    public GameObject[] hiddenObjects;

    public bool hasHighlightedObjects = false;

    // Start is called before the first frame update
    void Start()
    {
        // When several audio lists carry the "Generic Game Sounds" usage, the last one found wins.
        audioList[] findAllAudioLists = FindObjectsOfType<audioList>();
        GC = FindObjectOfType<gameController>();

        for (int i = 0; i < findAllAudioLists.Length; i++)
        {
            if (findAllAudioLists[i].usage == "Generic Game Sounds")
            {
                genericAudioList = findAllAudioLists[i];
            }
        }

        if (highlightedObjects.Length > 0 && hasHighlightedObjects)
        {
            for (int i = 0; i < highlightedObjects.Length; i++)
            {
                highlightedObjects[i].SetActive(true);
            }
        }

        if (arrowObject != null)
        {
            arrowObject.SetActive(true);
        }

        draggingEffect.enableEmission = false;
        draggableJointPosition = draggableJoint.transform.localPosition;
        draggableJoint.transform.localPosition = draggableJointPosition;
    }

    /// <summary>
    /// Casts a ray from the camera through the mouse. The ray parameter (object z minus camera z)
    /// divided by ray.direction.z lands exactly on the dragged object's z plane. For example, with
    /// the camera at z -10 and the pony at z 0, the point returned has z 0.
    /// </summary>
    Vector3 getResultPosition(Transform draggedTransform)
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition); //На Экран
        return ray.GetPoint((draggedTransform.position.z - Camera.main.transform.position.z) / ray.direction.z);
    }

    private void OnMouseDrag()
    {
        // Uses a scene search on every drag callback. When no uiOverlapController exists, the drag
        // proceeds.
        uiOverlapController overlapController = FindObjectOfType<uiOverlapController>();

        if (overlapController != null)
        {
            if (overlapController.isOverlap())
            {
                return;
            }
        }

        if (GC != null)
        {
            // "Grab Loop" is requested only while GC.SAC.isPlayed() returns false.
            if (!GC.SAC.isPlayed())
            {
                if (genericAudioList != null)
                {
                    genericAudioList.playSoundByName("Grab Loop", false, true);
                }
            }

            targetPosition = getResultPosition(transform);
            Vector3 targetDir = new Vector3(targetPosition.x - transform.position.x, targetPosition.y - transform.position.y, 0);
            // Each call covers a fifth of the remaining gap, which gives an eased follow. A cursor
            // 5 units to the right moves the pony 1 unit. The z component is zeroed, so the pony
            // keeps its depth.
            Vector3 velocity = targetDir / 5f;

            GetComponent<Rigidbody2D>().MovePosition(transform.position + velocity);

            // draggablePony is kept if already set, while draggableObject is overwritten on every
            // call.
            if (GC.draggablePony == null)
            {
                GC.draggablePony = gameObject;
            }

            GC.draggableObject = gameObject;

            // The depth given is the current z layer minus the camera z, so the mouse point is
            // converted onto that layer. The joint then sits 2.25 units above the cursor.
            Vector3 mousePointToWorld = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, GC.getCurrentZLayer() - Camera.main.transform.position.z));
            draggableJoint.GetComponent<Rigidbody2D>().MovePosition(mousePointToWorld + new Vector3(0.0f, 2.25f, 0.0f));
            draggableJoint.transform.GetComponent<LineRenderer>().positionCount = 2;
            draggableJoint.transform.GetComponent<LineRenderer>().SetPosition(0, draggableJoint.transform.position);
            // The far end uses the joint's z, so both line points share one depth.
            draggableJoint.transform.GetComponent<LineRenderer>().SetPosition(1, new Vector3(draggableObject.transform.position.x, draggableObject.transform.position.y, draggableJoint.transform.position.z));

            if (!draggableJoint.transform.GetComponent<LineRenderer>().enabled)
            {
                draggableJoint.transform.GetComponent<LineRenderer>().enabled = true;
            }
        }
    }

    private void OnMouseDown()
    {
        uiOverlapController overlapController = FindObjectOfType<uiOverlapController>();

        if (overlapController != null)
        {
            if (overlapController.isOverlap())
            {
                return;
            }
        }

        // The rope joint is activated here. OnMouseUp deactivates it and returns it to its rest
        // position.
        isDragging = true;
        draggableJoint.SetActive(true);

        if (arrowObject != null)
        {
            // The arrow is switched on only for patients, but OnMouseUp switches it off for any
            // pony that has an arrowObject.
            if (PC.currentPonyState.isPatient)
            {
                PMH.setArrowOnTarget(true);
            }
        }

        for (int i = 0; i < hiddenObjects.Length; i++)
        {
            hiddenObjects[i].SetActive(false);
        }

        // A slightly lowered centre of mass and zero velocity mean the pony starts the drag
        // without leftover momentum.
        transform.GetComponent<Rigidbody2D>().centerOfMass = new Vector2(0.0f, -0.1f);
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;

        if (GC != null)
        {
            if (genericAudioList != null)
            {
                genericAudioList.playSoundByName("Grab Start", true);
            }

            if (PC.soundList.grabSounds.Length > 0)
            {
                int randomGrabSound = UnityEngine.Random.Range(0, PC.soundList.grabSounds.Length);
                PC.playSound(PC.soundList.grabSounds[randomGrabSound]);
            }

            cameraController camController = FindObjectOfType<cameraController>();
            camController.customFollowMode = false;

            // PlayerPrefs returns 0 when "poniesNum" was never stored.
            int poniesNum = PlayerPrefs.GetInt("poniesNum");

            GC.draggablePony = gameObject;

            if (GC.draggablePony != null && PC != null)
            {
                if (PC.isSitDown == true)
                {
                    // A seated pony is snapped to its sit point, made subject to gravity again,
                    // and the sit point is freed and its action buttons hidden.
                    if (PC.sitPoint != null)
                    {
                        PC.transform.position = PC.sitPoint.transform.position;
                        PC.isSitDown = false;

                        if (PC.isAdvancedSitPoint)
                        {
                            PC.isAdvancedSitPoint = false;
                        }

                        GC.draggablePony = gameObject;

                        GetComponent<Rigidbody2D>().gravityScale = 1.0f;

                        if (PC.sitPoint.GetComponent<sitPointController>().actionButtons.Length > 0)
                        {
                            for (int i = 0; i < PC.sitPoint.GetComponent<sitPointController>().actionButtons.Length; i++)
                            {
                                PC.sitPoint.GetComponent<sitPointController>().actionButtons[i].SetActive(false);
                            }
                        }
                        PC.sitPoint.GetComponent<sitPointController>().usedBy = null;
                        PC.isOnGround = true;
                    }

                    if (GC.lastSpawnPoints.Count != 0)
                    {
                        // Clears usedBy on any spawn point held by this pony and removes it from
                        // the game controller's list.
                        for (int i = 0; i < GC.lastSpawnPoints.Count; i++)
                        {
                            if (gameObject != null && GC.lastSpawnPoints[i].GetComponent<sitPointController>().usedBy == gameObject)
                            {
                                GC.lastSpawnPoints[i].GetComponent<sitPointController>().usedBy = null;
                                GC.lastSpawnPoints.RemoveAt(i);
                            }
                        }
                    }
                }

                // In follow mode the offset is 32500 - (15000 + poniesNum * 100); otherwise it is
                // poniesNum * 100. With poniesNum 3, that gives 17200 or 300.
                PSC.setOffsetSorting(PC.isFollowMode ? 32500 - (15000 + poniesNum * 100) : poniesNum * 100);

                // A dead pony can still be moved, but it gets no highlight and no particles.
                if (!PC.currentPonyState.isDead())
                {
                    if (highlightedObjects.Length > 0 && hasHighlightedObjects)
                    {
                        for (int i = 0; i < highlightedObjects.Length; i++)
                        {
                            highlightedObjects[i].SetActive(true);
                        }
                    }
                    draggingEffect.enableEmission = true;
                }
            }
        }
    }

    private void OnMouseUp()
    {
        uiOverlapController overlapController = FindObjectOfType<uiOverlapController>();

        if (overlapController != null)
        {
            if (overlapController.isOverlap())
            {
                return;
            }
        }

        isDragging = false;
        // The line is hidden first, before the early checks on GC, so it never lingers after
        // release.
        draggableJoint.transform.GetComponent<LineRenderer>().enabled = false;

        if (arrowObject != null)
        {
            PMH.setArrowOnTarget(false);
        }

        for (int i = 0; i < hiddenObjects.Length; i++)
        {
            hiddenObjects[i].SetActive(true);
        }

        if (GC != null)
        {
            if (genericAudioList != null)
            {
                genericAudioList.playSoundByName("Grab End", true);
            }

            // The joint goes back to its rest position and is deactivated until the next press.
            draggableJoint.transform.localPosition = draggableJointPosition;
            draggableJoint.SetActive(false);

            if (GC.draggablePony != null && PC != null)
            {
                // Only a living pony that is not already seated is placed. The camera follows the
                // sit point, which may be null.
                if (!PC.isSitDown && !PC.currentPonyState.isDead())
                {
                    cameraController camController = FindObjectOfType<cameraController>();
                    camController.customFollowMode = true;
                    camController.customTarget = PC.sitPoint;

                    // The pony is seated only when the sit point exists and is free; otherwise it
                    // falls.
                    if (PC.sitPoint != null && PC.sitPoint.GetComponent<sitPointController>().usedBy == null)
                    {
                        PC.AIController.setAIState(ponyAI.AIStateList.SittingOnChair);
                        GetComponent<Rigidbody2D>().gravityScale = 0;
                        // Moves the grandparent and zeroes this object's local position, so the
                        // whole pony rig lands on the sit point. At least two parent levels are
                        // required.
                        transform.parent.parent.position = PC.sitPoint.transform.position;
                        transform.localPosition = new Vector3(0, 0, 0);
                        PC.isSitDown = true;
                        PC.sitPoint.GetComponent<sitPointController>().usedBy = gameObject;

                        if (PC.sitPoint.GetComponent<sitPointController>().actionButtons.Length > 0)
                        {
                            // Patient-only sit points show their buttons only to patients. Other
                            // sit points show them to every pony.
                            if ((PC.sitPoint.GetComponent<sitPointController>().isPatientOnly) && (PC.currentPonyState.isPatient))
                            {
                                for (int i = 0; i < PC.sitPoint.GetComponent<sitPointController>().actionButtons.Length; i++)
                                {
                                    PC.sitPoint.GetComponent<sitPointController>().actionButtons[i].SetActive(true);
                                }
                            }
                            else if (!PC.sitPoint.GetComponent<sitPointController>().isPatientOnly)
                            {
                                for (int i = 0; i < PC.sitPoint.GetComponent<sitPointController>().actionButtons.Length; i++)
                                {
                                    PC.sitPoint.GetComponent<sitPointController>().actionButtons[i].SetActive(true);
                                }
                            }
                        }
                        // A negative offset draws a seated pony below the ponies using the
                        // positive offsets set elsewhere in this class.
                        PSC.setOffsetSorting(-100);
                    }
                    else
                    {
                        // A falling pony is sorted by its idValue rather than poniesNum. With
                        // idValue 2, the offset is 17300 in follow mode, otherwise 200.
                        PSC.setOffsetSorting(PC.isFollowMode ? 32500 - (15000 + PC.currentPonyState.idValue * 100) : PC.currentPonyState.idValue * 100);
                        PC.AIController.setAIState(ponyAI.AIStateList.Falling);
                    }

                    if (highlightedObjects.Length > 0 && hasHighlightedObjects)
                    {
                        for (int i = 0; i < highlightedObjects.Length; i++)
                        {
                            highlightedObjects[i].SetActive(true);
                        }
                    }

                    // doorObject is set only while the pony overlaps a collider tagged "Door", so
                    // the transition fires only when the pony is dropped on a door.
                    if (doorObject != null)
                    {
                        doorController doorCtrl = doorObject.transform.GetComponent<doorController>();

                        doorCtrl.startTransition(PC);
                    }
                    draggingEffect.enableEmission = false;
                    GC.draggablePony = null;
                }

                // Release also ends any food drag flag held in the game controller.
                if (GC.isFoodObject)
                {
                    GC.isFoodObject = false;
                }

                // Cleared again here so that dead or seated ponies, which skip the block above,
                // still release the game controller's references.
                GC.draggablePony = null;
                GC.draggableObject = null;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the joint pinned at rest whenever no drag is in progress.
        if (!isDragging)
        {
            draggableJoint.transform.localPosition = draggableJointPosition;
        }
    }

    /// <summary>
    /// The most recently entered door wins.
    /// </summary>
    private void OnTriggerEnter2D(UnityEngine.Collider2D collision)
    {
        if (collision.gameObject.tag == "Door")
        {
            doorObject = collision.gameObject;
        }
    }

    private void OnTriggerExit2D(UnityEngine.Collider2D collision)
    {
        if (collision.gameObject.tag == "Door")
        {
            // Clears the door only when leaving the remembered door, so exiting a different door
            // does not drop it.
            if (collision.gameObject == doorObject)
            {
                doorObject = null;
            }
        }
    }

}
