/*
 * Fills a scrolling list with the inventory items of one category and spawns a chosen item at the
 * mouse position, one object at a time. Spawning takes one unit out of the Inventory, writes the
 * item back and refreshes the list. The hat, cloth and glasses buttons switch each accessory off
 * and on on the ponyTransition state, remembering the last worn one. goBack saves the transition
 * data and fades to GC.lastLivingRoom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class livingRoomController : MonoBehaviour
{
    public GameObject contentScroller;
    public GameObject[] contentButtons;
    private ponyTransition PTC;
    private Inventory inventory;
    public GameObject fadeOutPrefab;
    private gameController GC;
    public int currentCategory;

    /// <summary>
    /// Items of currentCategory in inventory order; row i of contentButtons shows
    /// itemsByCategory[i].
    /// </summary>
    public List<Inventory.InventoryItem> itemsByCategory = new List<Inventory.InventoryItem>();
    /// <summary>
    /// Index 0 is shown while the accessory is worn, and index 1 while it is off (-1).
    /// </summary>
    public Sprite[] hatButtonSprites;
    public Image hatButton;
    public Sprite[] clothButtonSprites;
    public Image clothButton;
    public Sprite[] glassButtonSprites;
    public Image glassButton;
    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
        PTC = FindObjectOfType<ponyTransition>();
        inventory = FindObjectOfType<Inventory>();
        // changeCategory needs inventory, so the lookups above must come first.
        changeCategory(0);
        GC.uiObjectHandler = false;
        if (PTC.currentPonyState.currentHat != -1)
        {
            hatButton.sprite = hatButtonSprites[0];
        }
        else
        {
            hatButton.sprite = hatButtonSprites[1];
        }

        if (PTC.currentPonyState.currentCloth != -1)
        {
            clothButton.sprite = clothButtonSprites[0];
        }
        else
        {
            clothButton.sprite = clothButtonSprites[1];
        }

        if (PTC.currentPonyState.currentGlasses != -1)
        {
            glassButton.sprite = glassButtonSprites[0];
        }
        else
        {
            glassButton.sprite = glassButtonSprites[1];
        }
    }

    void OnLevelWasLoaded(int level) {
        PTC = FindObjectOfType<ponyTransition>();

        // Clears the transition state on the ponyTransition object found in the newly loaded
        // scene.
        if (PTC != null) PTC.currentPonyState.transitionState = 0;
        Debug.Log("TRANSITION HOOK LOADED");
    }

    void disableList()
    {
        for (int i = 0; i < contentButtons.Length; i++)
        {
            contentButtons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Each row is 200 units tall; for example, 3 items make the content 600 tall with rows at y
    /// -100, -300 and -500. size must not exceed contentButtons.Length.
    /// </summary>
    void setListSize(int size)
    {
        contentScroller.GetComponent<RectTransform>().sizeDelta = new Vector2(0, size * 200);
        for (int i = 0; i < size; i++)
        {
            contentButtons[i].GetComponent<RectTransform>().localPosition = new Vector3(126, -(100 + 200 * i), 0);
            contentButtons[i].SetActive(true);
        }
    }

    public void showHat()
    {
        if (PTC != null)
        {
            if (PTC.currentPonyState.currentHat != -1)
            {
                // Turning an accessory off keeps its ID in lastSelectedHat, so the next click puts
                // the same hat back.
                PTC.currentPonyState.lastSelectedHat = PTC.currentPonyState.currentHat;
                PTC.currentPonyState.currentHat = -1;
                hatButton.sprite = hatButtonSprites[1];
            }
            else
            {
                PTC.currentPonyState.currentHat = PTC.currentPonyState.lastSelectedHat;
                hatButton.sprite = hatButtonSprites[0];
            }
        }
    }

    public void showGlasses()
    {
        if (PTC != null)
        {
            if (PTC.currentPonyState.currentGlasses != -1)
            {
                PTC.currentPonyState.lastSelectedGlasses = PTC.currentPonyState.currentGlasses;
                PTC.currentPonyState.currentGlasses = -1;
                glassButton.sprite = glassButtonSprites[1];
            }
            else
            {
                PTC.currentPonyState.currentGlasses = PTC.currentPonyState.lastSelectedGlasses;
                glassButton.sprite = glassButtonSprites[0];
            }
        }
    }

    public void showCloth()
    {
        if (PTC != null)
        {
            if (PTC.currentPonyState.currentCloth != -1)
            {
                PTC.currentPonyState.lastSelectedCloth = PTC.currentPonyState.currentCloth;
                PTC.currentPonyState.currentCloth = -1;
                clothButton.sprite = clothButtonSprites[1];
            }
            else
            {
                PTC.currentPonyState.currentCloth = PTC.currentPonyState.lastSelectedCloth;
                clothButton.sprite = clothButtonSprites[0];
            }
        }
    }

    /// <summary>
    /// Rebuilds itemsByCategory from scratch on every call, so calling it again after an inventory
    /// change refreshes the rows.
    /// </summary>
    public void changeCategory(int newCategory)
    {
        currentCategory = newCategory;
        itemsByCategory.Clear();
        for (int i = 0; i < inventory.inventoryList.Count; i++)
        {
            if (inventory.inventoryList[i].category == newCategory)
            {
                itemsByCategory.Add(inventory.inventoryList[i]);
            }
        }

        fillRows();
    }

    private void fillRows()
    {
        // All rows are hidden first, so rows left over from a longer list do not stay visible.
        disableList();
        for (int i = 0; i < itemsByCategory.Count; i++)
        {
            contentButtons[i].GetComponent<Image>().sprite = itemsByCategory[i].icon;
            contentButtons[i].GetComponent<livingRoomButton>().spawnPrefab = itemsByCategory[i].uiSpawnPrefab;
        }

        setListSize(itemsByCategory.Count);
    }

    /// <summary>
    /// Does nothing while GC.uiObjectHandler is set, so only one spawned object is handled at a
    /// time.
    /// </summary>
    public void spawnObject(livingRoomButton button)
    {
        if (!GC.uiObjectHandler)
        {
            // The item is found by the prefab's name, so the button's prefab must match an
            // inventory item's UI prefab name.
            Inventory.InventoryItem targetItem = inventory.FindItemByUIPrefab(button.spawnPrefab.name);
            if (targetItem.amount > 0)
            {
                Vector3 spawnPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Forces z to 0, so the object sits on the 2D plane rather than at the camera's
                // depth.
                spawnPosition.z = spawnPosition.z * 0;
                GC.uiObjectInstance = Instantiate(button.spawnPrefab, spawnPosition, Quaternion.identity);
                targetItem.amount--;
                if (targetItem.amount == 0)
                {
                    // The decremented item is written back at its list index before being removed
                    // once it reaches 0.
                    inventory.insertItem(targetItem, inventory.FindItemLID(targetItem));
                    inventory.RemoveItem(targetItem);
                }
                else
                {
                    inventory.insertItem(targetItem, inventory.FindItemLID(targetItem));
                }
                // Refreshes the rows so the changed count, or the removed item, shows up.
                changeCategory(currentCategory);
                GC.uiObjectHandler = true;
            }
        }
    }

    public void goBack()
    {
        GC.SAC.playButtonSound();
        GC.uiObjectHandler = false;
        GC.uiObjectInstance = null;
        if (PTC != null)
        {
            PTC.SaveTransitionData();
            // Transition data is saved before the ponyTransition object is destroyed.
            Destroy(PTC.gameObject);
        }

        GameObject tempFade = Instantiate(fadeOutPrefab, FindObjectOfType<Canvas>().gameObject.transform, false);
        tempFade.GetComponent<FadeOutController>().setSceneName(GC.lastLivingRoom);
    }
}
