/*
 * Opens an edit session for one placed furniture object. The player can step it sideways along x,
 * cycle its sprite among the variants that are unlocked, and then either commit or roll back. Init
 * copies the opened items of the chosen category into a private list, records the starting sprite
 * ID and position, shows the panel's children, hides the buttons in hiddenButtons and registers
 * the object as the controller's draggable object. Every frame, Update redraws the icon and shows
 * the confirm button only while the object touches nothing. saveState and cancelButton share one
 * teardown that restores buttons, camera follow and flags, and cancelButton first puts back the
 * recorded sprite and position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class uiFurnitureCustom : MonoBehaviour
{

    private mapInfo MI;
    private gameController GC;
    private cameraRaycaster CR;

    /// <summary>
    /// The object under edit. It is null outside a session, and then moveLeft, moveRight and
    /// cancelButton return without doing anything.
    /// </summary>
    private genericFurnitureController selectedObject;

    /// <summary>
    /// startItem is a sprite ID, not a list index, and is written back on cancel. selectedItem is
    /// an index into selectedCategory.items.
    /// </summary>
    private int startItem;
    private int selectedItem;
    /// <summary>
    /// Captured in Init only for movable objects; cancelButton writes it back for movable objects.
    /// </summary>
    private Vector3 startPosition;

    /// <summary>
    /// A filtered copy of one furniture category that holds only the opened items, rebuilt on every
    /// Init.
    /// </summary>
    public gameController.FurnitureCategory selectedCategory;
    public Image GUIIcon;

    public Button[] hiddenButtons;
    public Button confirmButton;

    public uiController UIC;

    public GameObject movementBlock;
    public GameObject customBlock;

    /// <summary>
    /// categoryID indexes GC.furnitureList and currentSprite is the object's present sprite ID. If
    /// no gameController can be found, the call does nothing.
    /// </summary>
    public void Init(genericFurnitureController GFC, int categoryID, int currentSprite)
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }

        if (GC != null)
        {
            for (int i = 0; i < hiddenButtons.Length; i++)
            {
                hiddenButtons[i].gameObject.SetActive(false);
            }
            selectedObject = GFC;
            if (GFC.isCustomizable)
            {
                selectedCategory = new gameController.FurnitureCategory();
                // Starts with one slot and grows by one for each further opened item, so with k
                // opened items (k at least 1) the array ends exactly k long. With none opened, the
                // single slot is never filled.
                selectedCategory.items = new gameController.FurnitureProfile[1];
                selectedCategory.name = GC.furnitureList[categoryID].name;
                selectedCategory.categoryID = GC.furnitureList[categoryID].categoryID;
                int openItems = 0;
                for (int i = 0; i < GC.furnitureList[categoryID].items.Length; i++)
                {
                    if (GC.furnitureList[categoryID].isOpened(i))
                    {
                        if (openItems >= selectedCategory.items.Length)
                        {
                            System.Array.Resize(ref selectedCategory.items, selectedCategory.items.Length + 1);
                        }
                        selectedCategory.items[openItems] = GC.furnitureList[categoryID].items[i];
                        openItems++;
                    }
                }
                startItem = currentSprite;
                // Maps the sprite ID to its position in the filtered list. For example, opened IDs
                // {0, 3, 5} with currentSprite 3 give index 1. The result is -1 when no opened
                // item has that ID.
                selectedItem = System.Array.FindIndex(selectedCategory.items, item => item.ID == currentSprite);
            }
            if(GFC.isMovable)
            {
                startPosition = GFC.transform.position;
                movementBlock.SetActive(true);
            }
            // Reactivates every child of the panel, since both exit paths hide them all. The two
            // blocks are then set to match the object's flags.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            movementBlock.SetActive(GFC.isMovable);
            customBlock.SetActive(GFC.isCustomizable);
            // Hands the object to the controller as its draggable object; saveState and
            // cancelButton both clear it.
            GC.draggableObject = selectedObject.gameObject;
        }
    }

    /// <summary>
    /// Falls back to the first item's icon when selectedItem is at or past the end of the list.
    /// </summary>
    void drawGUI()
    {
        if (selectedCategory.items.Length > 0)
        {
            if(selectedCategory.items.Length <= selectedItem)
            {
                GUIIcon.sprite = selectedCategory.items[0].GUIIcon;
            }
            else
            {
                GUIIcon.sprite = selectedCategory.items[selectedItem].GUIIcon;
            }
        }
    }

    public void nextItem()
    {
        // Clamped, not wrapped, so next on the last variant stays put: with 3 items, index 2 stays
        // 2. The object receives the item's ID, not the index.
        selectedItem = Mathf.Clamp(selectedItem + 1, 0, selectedCategory.items.Length - 1);
        selectedObject.selectedSprite = selectedCategory.items[selectedItem].ID;
    }

    public void prevItem()
    {
        selectedItem = Mathf.Clamp(selectedItem - 1, 0, selectedCategory.items.Length - 1);
        selectedObject.selectedSprite = selectedCategory.items[selectedItem].ID;
    }

    public void moveLeft()
    {
        if (selectedObject == null)
        {
            return;
        }
        if (MI == null)
        {
            MI = FindObjectOfType<mapInfo>();
        }
        Vector3 temp = selectedObject.gameObject.transform.position;
        // Moves one unit per press, held inside the map's object bounds, so a press at
        // minObjectBound leaves x unchanged. mapInfo is looked up on the first move.
        temp.x = Mathf.Clamp(temp.x - 1.0f, MI.minObjectBound, MI.maxObjectBound);
        selectedObject.transform.position = temp;
    }

    public void moveRight()
    {
        if (selectedObject == null)
        {
            return;
        }
        if (MI == null)
        {
            MI = FindObjectOfType<mapInfo>();
        }
        Vector3 temp = selectedObject.gameObject.transform.position;
        temp.x = Mathf.Clamp(temp.x + 1.0f, MI.minObjectBound, MI.maxObjectBound);
        selectedObject.transform.position = temp;
    }

    /// <summary>
    /// Commits the object through saveFurniture, then runs the shared teardown. It has no null
    /// check on selectedObject, so it relies on a session being active.
    /// </summary>
    public void saveState()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (CR == null)
        {
            CR = FindObjectOfType<cameraRaycaster>();
        }
        GC.SAC.playButtonSound();
        selectedObject.saveFurniture();
        cameraController CC = FindObjectOfType<cameraController>();
        if (CR != null)
        {
            CR.wallEventStarted = false;
        }
        for (int i = 0; i < hiddenButtons.Length; i++)
        {
            hiddenButtons[i].gameObject.SetActive(true);
        }
        if (CC != null)
        {
            CC.customFollowMode = false;
            CC.customTarget = null;
        }
        // Clearing the controller flag, hiding all panel children and the confirm button, and
        // finally clearing selectedObject and the draggable object ends the session.
        GC.isCustomItemsPressed = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        confirmButton.gameObject.SetActive(false);
        selectedObject = null;
        GC.draggableObject = null;
    }

    public void cancelButton()
    {
        if(selectedObject != null)
        {
            if (CR == null)
            {
                CR = FindObjectOfType<cameraRaycaster>();
            }
            cameraController CC = FindObjectOfType<cameraController>();
            // Restores only what Init recorded: the starting sprite ID if the object is
            // customizable and the starting position if it is movable.
            if (selectedObject.GetComponent<genericFurnitureController>().isCustomizable)
            {
                selectedObject.GetComponent<genericFurnitureController>().selectedSprite = startItem;
            }
            if(selectedObject.GetComponent<genericFurnitureController>().isMovable)
            {
                selectedObject.transform.position = startPosition;
            }
            if (CR != null)
            {
                CR.wallEventStarted = false;
            }
            for (int i = 0; i < hiddenButtons.Length; i++)
            {
                hiddenButtons[i].gameObject.SetActive(true);
            }
            if (CC != null)
            {
                CC.customFollowMode = false;
                CC.customTarget = null;
            }
            GC.isCustomItemsPressed = false;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            confirmButton.gameObject.SetActive(false);
            selectedObject = null;
            GC.draggableObject = null;
        }
    }

    void Update()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        drawGUI();
        if(selectedObject != null)
        {
            // Confirm is shown only while collidedObjects is empty, so it is hidden whenever the
            // object overlaps something.
            confirmButton.gameObject.SetActive(selectedObject.collidedObjects.Count == 0);
        }
    }
}
