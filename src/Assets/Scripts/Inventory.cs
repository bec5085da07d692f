/*
 * Keeps the player's inventory as item structs copied from a catalogue and mirrors it into
 * PlayerPrefs after most changes. inventoryContent is the catalogue indexed by item ID, and
 * inventoryList holds owned items with their amounts. Start loads saved slots, adds catalogue item
 * 28 and keeps the object across scene loads. Because InventoryItem is a struct, each edit reads
 * an element, changes the copy and writes it back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour {
    [System.Serializable]
    public struct InventoryItem
    {
        public int id;
        public string name;
        public int category;
        public int amount;
        public int maxAmount;
        public bool infinityAmount;
        public Sprite icon;
        public GameObject gameSpawnPrefab;
        public GameObject uiSpawnPrefab;

        public void setAmount(int newAmount)
        {
            amount = newAmount;
        }
    };

    /// <summary>
    /// Owned items; a position here is the slot index saved as inv_slot_N.
    /// </summary>
    public List<InventoryItem> inventoryList = new List<InventoryItem>();
    /// <summary>
    /// AddItem and LoadInventory both index this by item ID, so an ID must be a valid position
    /// here.
    /// </summary>
    public List<InventoryItem> inventoryContent = new List<InventoryItem>();

    void Start () {
        LoadInventory();
        AddItem(28);
        DontDestroyOnLoad(gameObject);
	}

    public void AddGroup(int itemID, int count) {
        for(int i = 0; i < count; i++) {
            AddItem(itemID);
        }
    }

	public void AddItem(int itemID) {
        for(int i = 0; i < inventoryList.Count; i++) {
            // Matching is by name, so adding an owned item stacks onto its slot; the amount stops
            // at maxAmount, e.g. 5 with max 5 stays 5.
            if(inventoryList[i].name == inventoryContent[itemID].name) {
                InventoryItem newItem = inventoryList[i];
                newItem.amount = Mathf.Min(inventoryList[i].amount + 1, inventoryList[i].maxAmount);
                inventoryList[i] = newItem;
                SaveInventory();
                return;
            }
        }
        // A new slot takes whatever amount the catalogue entry carries.
        inventoryList.Add(inventoryContent[itemID]);
        SaveInventory();
    }

    public void insertItem(InventoryItem item, int ID) {
        inventoryList[ID] = item;
        SaveInventory();
    }

    public void RemoveItem(int itemID) {
        inventoryList.RemoveAt(itemID);
        SaveInventory();
    }
    public void RemoveItem(InventoryItem item) {
        inventoryList.Remove(item);
        SaveInventory();
    }
    /// <summary>
    /// Doesn't call SaveInventory, so stored slots stay until the next save.
    /// </summary>
    public void ClearInventory() {
        inventoryList.Clear();
    }

    public void onSpawnInventoryItem(int itemID) {
        // -1 is the no-match value the Find helpers return.
        if(itemID == -1) {
            return;
        }

        InventoryItem item = inventoryList[itemID];
        // Uses one unit of a finite item: amount 3 becomes 2, amount 1 removes the slot, infinite
        // items stay unchanged.
        if (item.amount > 0 & !item.infinityAmount) {
            if(item.amount > 1) {
                item.amount--;
                inventoryList[itemID] = item;
            } else {
                Debug.Log("Remove Item:" + item.id);
                RemoveItem(itemID);
            }
        }
        SaveInventory();
    }

    /// <summary>
    /// Returns a catalogue index; FindItemLID returns an inventoryList slot index instead; both
    /// give -1 on no match.
    /// </summary>
    public int FindItemID(InventoryItem item) {
        for(int i = 0; i < inventoryContent.Count; i++) {
            if(inventoryContent[i].id == item.id) {
                return i;
            }
        }
        return -1;
    }

    public int FindItemLID(InventoryItem item) {
        for (int i = 0; i < inventoryList.Count; i++) {
            if (inventoryList[i].id == item.id) {
                return i;
            }
        }
        return -1;
    }

    public int FindItemID(string name) {
        for (int i = 0; i < inventoryContent.Count; i++) {
            if (inventoryContent[i].name == name) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// On no match returns a default struct: id 0, null name and prefabs.
    /// </summary>
    public InventoryItem FindItem(int ID) {
        for(int i = 0; i < inventoryContent.Count; i++) {
            if(inventoryContent[i].id == ID) {
                return inventoryContent[i];
            }
        }

        return new InventoryItem();
    }

    /// <summary>
    /// Searches owned items, unlike FindItem(int), which searches the catalogue.
    /// </summary>
    public InventoryItem FindItem(string name) {
        for(int i = 0; i < inventoryList.Count; i++) {
            if(inventoryList[i].name == name) {
                return inventoryList[i];
            }
        }

        return new InventoryItem();
    }

    public InventoryItem FindItemByUIPrefab(string name) {
        for (int i = 0; i < inventoryList.Count; i++) {
            if (inventoryList[i].uiSpawnPrefab != null) {
                if (inventoryList[i].uiSpawnPrefab.name == name) {
                    return inventoryList[i];
                }
            }
        }

        return new InventoryItem();
    }

    /// <summary>
    /// Writes the count, then each slot's id and amount; keys for slots past the count are left in
    /// place but never read back.
    /// </summary>
    public void SaveInventory()
    {
        PlayerPrefs.SetInt("inv_slot_count", inventoryList.Count);
        for (int i = 0; i < inventoryList.Count; i++) {
            PlayerPrefs.SetInt(string.Format("inv_slot_{0}", i), inventoryList[i].id);
            PlayerPrefs.SetInt(string.Format("inv_slot_amount_{0}", i), inventoryList[i].amount);
        }
        PlayerPrefs.Save();
    }

    public void LoadInventory()
    {
        ClearInventory();
        int i_count = PlayerPrefs.GetInt("inv_slot_count", 0);
        for(int i = 0; i < i_count; i++) {
            int item_ID = PlayerPrefs.GetInt(string.Format("inv_slot_{0}", i), -1);

            if (item_ID != -1) {
                // The saved id is used as a catalogue index; a missing amount key gives 1.
                InventoryItem item = inventoryContent[item_ID];
                item.amount = PlayerPrefs.GetInt(string.Format("inv_slot_amount_{0}", i), 1);
                inventoryList.Add(item);
            }
        }
    }
}
