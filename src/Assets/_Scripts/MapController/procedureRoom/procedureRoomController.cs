/*
 * Runs a procedure-room screen that lists inventory items of one category as buttons and shows
 * which cures the current pony's injuries still need. Start looks up the shared ponyTransition,
 * Inventory and gameController objects, then fills the item list and the cure labels, so both of
 * those steps rely on the lookups being done first. Pressing an item button spawns its prefab at
 * the pointer, takes one unit from the inventory and rebuilds the list. goBack saves the pony's
 * return scene in PlayerPrefs, destroys the pony transition object and fades to the hospital map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class procedureRoomController : MonoBehaviour
{
    public GameObject contentScroller;
    public GameObject[] contentButtons;
    /// <summary>
    /// Holds the items from the inventory whose category equals currentCategory, in inventory
    /// order; index i here drives contentButtons[i].
    /// </summary>
    public List<Inventory.InventoryItem> itemsByCategory = new List<Inventory.InventoryItem>();
    /// <summary>
    /// Label slots for cures; label i shows entry i of CNL and CAL, so there must be at least as
    /// many labels as distinct cure names.
    /// </summary>
    public Text[] cureLabelList;
    /// <summary>
    /// Cure names, kept index-aligned with the amounts in CAL; getCuresList rebuilds both lists
    /// together.
    /// </summary>
    public List<string> CNL;
    public List<int> CAL;

    private gameController gameController;
    private ponyTransition PTC;
    private Inventory inventory;
    public int currentCategory;
    public GameObject fadeOutPrefab;
    void Start()
    {
        CNL = new List<string>();
        CAL = new List<int>();
        PTC = FindObjectOfType<ponyTransition>();
        inventory = FindObjectOfType<Inventory>();
        gameController = FindObjectOfType<gameController>();
        // Opens the list on category 100; this needs inventory and gameController to have been
        // found on the lines above.
        changeCategory(100);
        updateCureList();
    }

    void OnLevelWasLoaded(int level)
    {
        PTC = FindObjectOfType<ponyTransition>();
        // Resets the transition state of the pony carried into the newly loaded scene.
        if (PTC != null) PTC.currentPonyState.transitionState = 0;
        Debug.Log("TRANSITION HOOK LOADED");
    }

    public void updateCureList()
    {
        // Passes the CNL and CAL fields themselves, so the rebuilt lists are the same ones
        // setCureData reads afterwards.
        getCuresList(ref CNL, ref CAL);
    }

    private void getCuresList(ref List<string> cureNameList, ref List<int> cureAmountList)
    {
        cureNameList.Clear();
        cureAmountList.Clear();

        // With no pony or no health stats, the lists stay empty and setCureData is skipped,
        // leaving the labels as they were.
        if (PTC == null || PTC.healthStatsComponent == null)
        {
            cureNameList.Clear();
            cureAmountList.Clear();
            return;
        }

        for (int i = 0; i < PTC.healthStatsComponent.injureList.Count; i++)
        {
            // Adds up cure amounts per cure name, so several injuries needing the same cure share
            // one entry.
            if (cureNameList.Contains(PTC.healthStatsComponent.injureList[i].profile.cureName))
            {
                int index = cureNameList.IndexOf(PTC.healthStatsComponent.injureList[i].profile.cureName);
                cureAmountList[index] += PTC.healthStatsComponent.injureList[i].profile.cureAmount;
            }
            else
            {
                int cureAmount = PTC.healthStatsComponent.injureList[i].profile.cureAmount;
                // Only the first injury with a given cure name has the stats' getCureAmount value
                // subtracted, unless that value is -1. Example: injuries needing "X" 3 and 2 with
                // getCureAmount("X") of 1 give 3 - 1 = 2, then 2 + 2 = 4.
                if (PTC.healthStatsComponent.getCureAmount(PTC.healthStatsComponent.injureList[i].profile.cureName) != -1)
                {
                    cureAmount -= PTC.healthStatsComponent.getCureAmount(PTC.healthStatsComponent.injureList[i].profile.cureName);
                }

                cureNameList.Add(PTC.healthStatsComponent.injureList[i].profile.cureName);
                cureAmountList.Add(cureAmount);
            }
        }
        setCureData();
    }

    private void setCureData()
    {
        // Hides every label first, so labels left over from a longer previous list do not stay
        // visible.
        for (int i = 0; i < cureLabelList.Length; i++)
        {
            cureLabelList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < CNL.Count; i++)
        {
            // Entries with amount 0 stay hidden but keep their index, which leaves a gap among the
            // visible labels.
            if (CAL[i] != 0)
            {
                cureLabelList[i].text = string.Format("{0} x{1}", gameController.locales.getLocalizatedString(CNL[i], 0), CAL[i]);
                cureLabelList[i].gameObject.SetActive(true);
            }
        }
    }

    private void disableList()
    {
        for (int i = 0; i < contentButtons.Length; i++)
        {
            contentButtons[i].SetActive(false);
        }
    }

    private void setListSize(int size)
    {
        // Makes the scroll content 200 units tall per row. Row i sits at y = -(100 + 200*i), so
        // row 0 is at -100 and row 2 at -500. contentButtons must have at least size entries.
        contentScroller.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 200 * size);
        for (int i = 0; i < size; i++)
        {
            contentButtons[i].GetComponent<RectTransform>().localPosition = new Vector3(126, -(100 + 200 * i), 0);
            contentButtons[i].SetActive(true);
        }
    }

    public void changeCategory(int newCategory)
    {
        currentCategory = newCategory;
        itemsByCategory.Clear();
        // Rebuilds the filtered list from scratch on every call; spawnObject calls this with the
        // same category to refresh the counts.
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
        // Hides every button before filling, so only the first itemsByCategory.Count buttons end
        // up active once setListSize runs.
        disableList();
        for (int i = 0; i < itemsByCategory.Count; i++)
        {
            contentButtons[i].GetComponent<Image>().sprite = itemsByCategory[i].icon;
            contentButtons[i].transform.GetChild(0).GetComponent<Text>().text = gameController.locales.getLocalizatedString(itemsByCategory[i].name, 0);
            contentButtons[i].transform.GetChild(1).GetComponent<Text>().text = itemsByCategory[i].amount.ToString();
            // Stores the item's prefab on the button, and spawnObject later uses that prefab's
            // name to find the item again.
            contentButtons[i].GetComponent<livingRoomButton>().spawnPrefab = itemsByCategory[i].uiSpawnPrefab;
        }
        setListSize(itemsByCategory.Count);
    }

    public void spawnObject(livingRoomButton button)
    {
        // Only one UI object can be held at a time; uiObjectHandler is set to true below after a
        // spawn and reset in goBack.
        if (!gameController.uiObjectHandler)
        {
            Inventory.InventoryItem item = inventory.FindItemByUIPrefab(button.spawnPrefab.name);
            if (item.amount > 0)
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Multiplying by zero flattens the depth that ScreenToWorldPoint gives, so the
                // object spawns at z = 0.
                pos.z *= 0;
                gameController.uiObjectInstance = Instantiate(button.spawnPrefab, pos, Quaternion.identity);
                item.amount--;
                if (item.amount == 0)
                {
                    // The decremented item is written back at its own list index; when it reaches
                    // zero it is then removed from the inventory.
                    inventory.insertItem(item, inventory.FindItemLID(item));
                    inventory.RemoveItem(item);
                }
                else
                {
                    inventory.insertItem(item, inventory.FindItemLID(item));
                }
                changeCategory(currentCategory);
                gameController.uiObjectHandler = true;
            }
        }
    }

    public void goBack()
    {
        gameController.SAC.playButtonSound();
        gameController.uiObjectHandler = false;
        gameController.uiObjectInstance = null;
        if (PTC != null)
        {
            // Both keys include the pony's id, so each pony keeps its own flag and its own return
            // scene, which is the current scene name.
            PlayerPrefs.SetInt(string.Format("ponyDSPEnabled{0}", PTC.currentPonyState.idValue), 1);
            PlayerPrefs.SetString(string.Format("ponyDestinationDSP{0}", PTC.currentPonyState.idValue), SceneManager.GetActiveScene().name);
            PlayerPrefs.Save();
            PTC.SaveTransitionData();
            // The pony object is destroyed only after its transition data has been saved on the
            // line above.
            Destroy(PTC.gameObject);   
        }
        GameObject fadeOutInstance = Instantiate(fadeOutPrefab, GameObject.Find("Canvas").transform, false);
        fadeOutInstance.GetComponent<FadeOutController>().setSceneName("TestMapHospital");
    }
}
