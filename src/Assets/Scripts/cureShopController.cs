/*
 * Fills a shop panel from itemList, shows how many of each item the Inventory holds, and sells one
 * item per button press for bits. Each itemList index maps to the uiItemList slot at the same
 * index, whose children 0 to 3 hold the icon, name, price and owned count. Counts are reread from
 * Inventory on start, on each reopening and after each purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class cureShopController : MonoBehaviour {
    [Serializable]
    public struct shopItem {
        public Sprite icon;
        public string name;
        public int cost;

        public void getItemData(GameObject go) {
            go.transform.GetChild(0).GetComponent<Image>().sprite = icon;
            go.transform.GetChild(1).GetComponent<Text>().text = name;
            go.transform.GetChild(2).GetComponent<Text>().text = string.Format("{0}B", cost);
        }
    }

    public GameObject fadeOutPrefab;
    public GameObject[] uiItemList;
    /// <summary>
    /// Owned amounts kept parallel to itemList, read from Inventory by item name.
    /// </summary>
    public List<int> itemCount = new List<int>();

    gameController GC;
    Inventory inventory;

    public AudioClip buySound;
    public shopItem[] itemList;

    void Start() {
        GC = GameObject.FindObjectOfType<gameController>();
        inventory = GameObject.FindObjectOfType<Inventory>();

        if (GC != null && inventory != null) {
            itemCount.Clear();
            for (int i = 0; i < itemList.Length; i++) {
                itemCount.Add(inventory.FindItem(itemList[i].name).amount);
            }
        }
        
        // All slots are hidden, then only those with a matching itemList entry are shown, so
        // uiItemList must be at least as long as itemList.
        for (int i = 0; i < uiItemList.Length; i++) {
            uiItemList[i].SetActive(false);
        }

        for (int i = 0; i < itemList.Length; i++) {
            itemList[i].getItemData(uiItemList[i]);
            // With a game controller present, the shown name is replaced by its localized form.
            // The name field itself stays the Inventory lookup key.
            if (GC != null) uiItemList[i].transform.GetChild(1).GetComponent<Text>().text = GC.locales.getLocalizatedString(itemList[i].name, 0);
            uiItemList[i].SetActive(true);
        }
        
        for (int i = 0; i < itemCount.Count; i++) {
            uiItemList[i].transform.GetChild(3).GetComponent<Text>().text = itemCount[i].ToString();
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so the references are looked up here
    /// too. Later calls refresh the counts whenever the panel is reopened.
    /// </summary>
    void OnEnable() {
        if (GC == null) GC = GameObject.FindObjectOfType<gameController>();
        if (inventory == null) inventory = GameObject.FindObjectOfType<Inventory>();
        if (inventory != null) updateCount();
    }

    void updateCount() {
        itemCount.Clear();
        for (int i = 0; i < itemList.Length; i++) {
            itemCount.Add(inventory.FindItem(itemList[i].name).amount);
        }
        for (int i = 0; i < itemCount.Count; i++) {
            uiItemList[i].transform.GetChild(3).GetComponent<Text>().text = itemCount[i].ToString();
        }
    }

    public void closeButton() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A purchase needs enough bits and fewer than 50 owned. Example: with 300 bits and a cost of
    /// 120, 180 bits remain and one more item is added.
    /// </summary>
    public void buttonPress(int buttonID) {
        if (inventory == null || GC == null)
            return;

        if (GC.bitsAmount >= itemList[buttonID].cost && itemCount[buttonID] < 50) {
            uiController uIC = GameObject.FindObjectOfType<uiController>();

            GC.SAC.playSound(buySound, false, false, false);

            GC.bitsAmount -= itemList[buttonID].cost;

            itemCount[buttonID] = Mathf.Min(itemCount[buttonID] + 1, 50);

            // The item is added under the id Inventory reports for its name, then saved.
            // updateCount rereads Inventory, so the shown count comes from Inventory rather than
            // from the local increment.
            inventory.AddItem(inventory.FindItemID(itemList[buttonID].name));
            inventory.SaveInventory();

            updateCount();

            if (uIC != null) {
                uIC.UpdateText("BITS", GC.bitsAmount.ToString());
                uIC.UpdateText("RUBY", GC.rubiesAmount.ToString());
            }

            // Only in Construction_ProcedureRoom, the procedure room controller is told
            // changeCategory(100) after a purchase.
            if (SceneManager.GetActiveScene().name == "Construction_ProcedureRoom") {
                procedureRoomController PRC = GameObject.FindObjectOfType<procedureRoomController>();

                if (PRC != null) {
                    PRC.changeCategory(100);
                }
            }
        }
    }

}
