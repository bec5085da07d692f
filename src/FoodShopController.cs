/*
 * Runs a shop screen that sells inventory items for bits. Start copies the game controller's bits
 * and rubies into paired labels, loads each item's owned count from the Inventory, and fills the
 * UI rows with icon, localized name, price and count. buttonPress charges the price, adds one item
 * to the inventory, saves it and refreshes the labels. closeButton fades back to the street scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class foodShopController : MonoBehaviour
{
    [System.Serializable]
    public struct shopItem
    {
        public Sprite icon;
        public string name;
        public int cost;

        /// <summary>
        /// Fills one row: child 0 gets the icon, child 1 the name, and child 2 the price with a B
        /// suffix, so cost 30 shows 30B.
        /// </summary>
        public void getItemData(GameObject go)
        {
            go.transform.GetChild(0).GetComponent<Image>().sprite = icon;
            go.transform.GetChild(1).GetComponent<Text>().text = name;
            go.transform.GetChild(2).GetComponent<Text>().text = string.Format("{0}B", cost);
        }
    }

    private gameController GC;
    private Inventory inventory;

    public Text[] moneyLabel, rubyLabel;
    public GameObject fadeOutPrefab;
    public GameObject[] uiItemList;
    public shopItem[] itemList;

    /// <summary>
    /// Owned amount for each itemList entry, in the same index order; buttonPress uses it to
    /// enforce the cap of 50.
    /// </summary>
    public List<int> itemCount = new List<int>();

    public AudioClip buySound;

    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
        inventory = FindObjectOfType<Inventory>();
        if (GC != null && inventory != null)
        {
            moneyLabel[0].text = GC.bitsAmount.ToString();
            moneyLabel[1].text = GC.bitsAmount.ToString();
            rubyLabel[0].text = GC.rubiesAmount.ToString();
            rubyLabel[1].text = GC.rubiesAmount.ToString();

            itemCount.Clear();

            for (int i = 0;i < itemList.Length; i++)
            {
                itemCount.Add(inventory.FindItem(itemList[i].name).amount);
            }
        }
        for (int i = 0; i < uiItemList.Length; i++)
        {
            itemList[i].getItemData(uiItemList[i]);
            // Overwrites the raw name just written by getItemData with its localized string.
            uiItemList[i].transform.GetChild(1).GetComponent<Text>().text = GC.locales.getLocalizatedString(itemList[i].name,0);
        }
        for (int i = 0; i < itemCount.Count; i++)
        {
            uiItemList[i].transform.GetChild(3).GetComponent<Text>().text = itemCount[i].ToString();
        }
    }

    private void updateCount()
    {
        moneyLabel[0].text = GC.bitsAmount.ToString();
        moneyLabel[1].text = GC.bitsAmount.ToString();
        rubyLabel[0].text = GC.rubiesAmount.ToString();
        rubyLabel[1].text = GC.rubiesAmount.ToString();
        for (int i = 0; i < itemCount.Count; i++)
        {
            uiItemList[i].transform.GetChild(3).GetComponent<Text>().text = itemCount[i].ToString();
        }
    }

    public void closeButton()
    {
        GameObject go = Instantiate(fadeOutPrefab, FindObjectOfType<Canvas>().gameObject.transform, false);
        go.GetComponent<FadeOutController>().setSceneName("TestMapStreet");
    }

    public void buttonPress(int buttonID)
    {
        if (inventory == null || GC == null){
            return;
        }
        // A purchase needs bits >= cost and fewer than 50 owned: 100 bits and cost 30 leaves 70
        // bits, and a count of 4 becomes 5. If either check fails, nothing happens.
        if (GC.bitsAmount >= this.itemList[buttonID].cost && itemCount[buttonID] < 50)
        {
            GC.SAC.playSound(buySound, false, false, false);
            GC.bitsAmount -= this.itemList[buttonID].cost;
            itemCount[buttonID] = Mathf.Min(itemCount[buttonID] + 1, 50);
            inventory.AddItem(inventory.FindItemID(itemList[buttonID].name));
            inventory.SaveInventory();
            updateCount();
        }
    }
}
