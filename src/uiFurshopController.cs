/*
 * Runs a furniture shop panel that pages through one category of the controller's furniture list
 * and lets the player buy locked items with bits. setCategory resets to item 0, and setItem fills
 * in the name, price and icon. Both end in setBuyLayerState, which hides the buy button and price
 * once the item is opened. buyFurniture deducts the price, refreshes the bits display through
 * uiController and unlocks the item through its category.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class uiFurshopController : MonoBehaviour {

    public Text itemName;
    public Text itemPrice;
    public Image itemImage;
    public Text categoryName;
    public int currentCategory;
    public int currentItem;

    public Button buyButton;

    public AudioClip buySound;

    private gameController GC;

    void Start()
    {
        GC = FindObjectOfType<gameController>();
        if (GC != null)
        {
            setCategory(0);
            setBuyLayerState();
        }
    }


    /// <summary>
    /// Both elements are hidden for items already opened, so a bought item shows only its name and
    /// image.
    /// </summary>
    public void setBuyLayerState()
    {
        buyButton.gameObject.SetActive(!GC.furnitureList[currentCategory].isOpened(currentItem));
        itemPrice.gameObject.SetActive(!GC.furnitureList[currentCategory].isOpened(currentItem));
    }

    public void nextItem()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (GC != null)
        {
            // Clamped, not wrapped, so next at the last item changes nothing: with 4 items, index
            // 3 stays 3.
            currentItem = Mathf.Clamp(currentItem + 1, 0, GC.furnitureList[currentCategory].items.Length - 1);
            setItem(currentItem);
        }
    }

    public void prevItem()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (GC != null)
        {
            currentItem = Mathf.Clamp(currentItem - 1, 0, GC.furnitureList[currentCategory].items.Length - 1);
            setItem(currentItem);
        }
    }

    public void setItem(int itemID)
    {
        if(GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if(GC != null)
        {
            currentItem = itemID;
            itemImage.sprite = GC.furnitureList[currentCategory].items[itemID].icon;
            // Resizes the image to the sprite's own pixel size, so icons of different sizes
            // display correctly.
            itemImage.SetNativeSize();
            itemName.text = GC.furnitureList[currentCategory].items[itemID].name;
            itemPrice.text = GC.furnitureList[currentCategory].items[itemID].price.ToString();
            setBuyLayerState();
        }
    }

    public void setCategory(int newCategoryID)
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (GC != null)
        {
            currentCategory = newCategoryID;
            // The category name goes through locale lookup, but item names are shown as stored.
            categoryName.text = GC.locales.getLocalizatedString(GC.furnitureList[newCategoryID].name, 0);
            setItem(0);
        }
    }

    public void buyFurniture()
    {
        if(GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        if (GC != null)
        {
            // A purchase needs the item still locked and bits at least equal to the price. For
            // example, 100 bits buys a 100-price item and leaves 0. In any other case nothing
            // happens and no sound plays.
            if (!GC.furnitureList[currentCategory].isOpened(currentItem))
            {
                if (GC.bitsAmount >= GC.furnitureList[currentCategory].items[currentItem].price)
                {
                    uiController UIC = FindObjectOfType<uiController>();
                    GC.SAC.playSound(buySound, false, false, false);
                    GC.bitsAmount -= GC.furnitureList[currentCategory].items[currentItem].price;
                    if(UIC != null)
                    {
                        UIC.UpdateText("BITS", GC.bitsAmount.ToString());
                    }
                    GC.furnitureList[currentCategory].buyItem(currentItem);
                    setBuyLayerState();
                }
            }
        }
    }

    public void closePressed()
    {
        gameObject.SetActive(false);
    }
}
