using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paged item picker. It shows up to ITEMS_ON_PAGE buttons per page, taken from inventory items
/// whose category is in the active group, and spawns a clicked item at the cursor.
/// </summary>
public class uiInventoryController : MonoBehaviour
{
    [Serializable]
    public struct categoryGroup
    {
        /// <summary>
        /// Category IDs that are listed together under one group.
        /// </summary>
        public int[] value;
    }

    /// <summary>
    /// Needs at least ITEMS_ON_PAGE entries, because fillRows indexes 0..17. Child 0 of each button
    /// is read as the amount Text.
    /// </summary>
    public Button[] buttons;

    public Inventory inventory;

    public categoryGroup[] categoryGroupList;
    private int currentPage;
    private const int ITEMS_ON_PAGE = 18;
    private gameController gameController;

    private List<int> currentCategoriesID = new List<int>();

    public List<Inventory.InventoryItem> itemsByCategory = new List<Inventory.InventoryItem>();

    private int maxPages = 1;
    // Start is called before the first frame update
    void Start()
    {
        inventory = FindObjectOfType<Inventory>();
        gameController = FindObjectOfType<gameController>();
    }
    void OnEnable()
    {
        if( inventory == null )
            inventory = FindObjectOfType<Inventory>();
        if( gameController == null )
            gameController = FindObjectOfType<gameController>( );
        // Each time the window opens it resets to group 0 and page 0.
        setCategoryGroup( 0 );
    }
    //Disable all buttons in list
    private void disableList()
    {
        for( int i = 0; i < buttons.Length; i++ )
            buttons[ i ].gameObject.SetActive( false );
    }
    //Item button click handler
    public void itemButtonClick(int buttonID)
    {
        //Play button sound
        gameController.SAC.playButtonSound();
        //If function was invoked from button, which is empty in this moment, return
        if (itemsByCategory.Count <= currentPage * ITEMS_ON_PAGE + buttonID)
            return;
        //Get clicked item
        Inventory.InventoryItem item = itemsByCategory[currentPage * ITEMS_ON_PAGE + buttonID];
        //if object can't be placed, reject it
        if (item.amount <= 0)
            return;
        // The main camera converts the cursor to world space, and the item is spawned at z 0.
        Vector2 mPos = Camera.main.ScreenToWorldPoint( new Vector2( Input.mousePosition.x, Input.mousePosition.y ) );
        Instantiate(item.gameSpawnPrefab, new Vector3(mPos.x, mPos.y, 0), Quaternion.identity);
        //Then substract amount of clicked object
        inventory.onSpawnInventoryItem(inventory.FindItemLID(item));
        //Redraw list
        changeCategory(currentCategoriesID.ToArray());
        //Disable window
        this.gameObject.SetActive(false);
    }
    //Change category
    public void setCategoryGroup(int newCategoryGroup)
    {
        gameController.SAC.playButtonSound();
        currentPage = 0;
        changeCategory(categoryGroupList[newCategoryGroup].value);
    }
    //Change category
    public void changeCategory( int[ ] newCategory )
    {
        Debug.Log( "Category changed." );
        // Keeps the active IDs so itemButtonClick can rebuild the listing after an amount changes.
        currentCategoriesID = new List<int>(newCategory.Length);
        for( int i = 0; i < newCategory.Length; i++ )
            currentCategoriesID.Insert(i, newCategory[i]);
        //Clear listing
        itemsByCategory.Clear();
        //Sort by categories
        for (int i = 0; i < inventory.inventoryList.Count; i++)
        {
            // An item that matches several IDs in the group is added once per match, so a
            // duplicate ID gives duplicate buttons.
            for(int j = 0; j < newCategory.Length; j++ )
            {
                if (inventory.inventoryList[i].category == newCategory[j])
                {
                    itemsByCategory.Add(inventory.inventoryList[i]);
                }
            }
        }
        //Calculate amount Of pages
        maxPages = Mathf.RoundToInt((itemsByCategory.Count - 1) / ITEMS_ON_PAGE);
        fillRows();
    }

    //Fill rows by listing
    private void fillRows()
    {
        //Disable all rows
        disableList();
        //Show rows of current page if they exist
        for (int i = 0; i < ITEMS_ON_PAGE; i++)
        {
            //if currentPage * ITEMS_ON_PAGE + i is bigger than maximum exist items, do not enable buttons anymore
            if (currentPage * ITEMS_ON_PAGE + i < itemsByCategory.Count)
            {
                //Set icon of button
                buttons[i].image.sprite = itemsByCategory[currentPage * ITEMS_ON_PAGE + i].icon;
                //Find text object on button
                Text textComponent = buttons[i].transform.GetChild(0).GetComponent<Text>();
                Inventory.InventoryItem item = itemsByCategory[currentPage * ITEMS_ON_PAGE + i];
                textComponent.text = item.amount.ToString();
                //Hide text container if object is infinity
                buttons[i].transform.GetChild(0).gameObject.SetActive(!itemsByCategory[currentPage * ITEMS_ON_PAGE + i].infinityAmount);
                buttons[i].gameObject.SetActive(true);
            }
        }
    }
    //Rotate page to left
    public void prevPage()
    {
        // maxPages is the last page index, not a page count: (Count - 1) / 18 in integer math. 18
        // items give 0 and 19 give 1. An empty list also gives 0, since -1 / 18 truncates to 0.
        currentPage = Mathf.Clamp(currentPage - 1, 0, maxPages);
        fillRows();
    }
    //Rotate page to right
    public void nextPage()
    {
        // The clamp stops on the last page instead of wrapping.
        currentPage = Mathf.Clamp(currentPage + 1, 0, maxPages);
        fillRows();
    }

    public void closePressed()
    {
        gameController.SAC.playButtonSound();
        this.gameObject.SetActive(false);
    }
}
