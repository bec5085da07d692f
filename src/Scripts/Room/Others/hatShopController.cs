/*
 * Runs a shop screen that sells hats, clothes and glasses on a preview pony with random colours.
 * The current category picks which gameController list feeds the three icon slots shown per page.
 * updateIcons fills the slots for hatPage, and selectHat turns a slot into a list index. selectHat
 * then shows the price, or hides it when PlayerPrefs marks the item as owned, and dresses the
 * preview. buyHat charges bits or rubies for the selected item, flags it in the matching opened
 * array and saves. Paging clears the selection and changing category resets it to slot 0, so
 * buyHat acts on whatever selectHat last chose.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class hatShopController : MonoBehaviour
{
    public GameObject fadeOutPrefab;
    public int currentPonyID;
    public SpriteRenderer mainHairLayer;
    public SpriteRenderer secondHairLayer;
    public SpriteRenderer mainBodyLayer;
    public SpriteRenderer mainEyesLayer;
    private gameController GC;
    /// <summary>
    /// 0 shows hats, 1 shows clothes and 2 shows glasses; other values make updateIcons, nextPage,
    /// selectHat and buyHat do nothing.
    /// </summary>
    public int currentCategory;
    public Color32 eyesColor = new Color32(255, 0, 0, 255);
    public Color32 bodyColor = new Color32(255, 255, 0, 255);
    public Color32 hairColor = new Color32(255, 0, 0, 255);
    /// <summary>
    /// Zero-based page of three items; item index = hatPage * 3 + slot.
    /// </summary>
    public int hatPage;
    /// <summary>
    /// Slot index within the current page (0 to 2), or -1 when nothing is selected, in which case
    /// buyHat returns at once.
    /// </summary>
    public int selectedHatID = -1;
    public GameObject buyHatButton;
    public GameObject hatPrice;
    public Image hatPriceIcon;
    /// <summary>
    /// Index 1 is used for ruby prices and index 0 for bits prices.
    /// </summary>
    public Sprite[] hatPriceIconList;
    /// <summary>
    /// Exactly three slots are read; child 0 of each slot is the selection marker toggled by
    /// hideSelectors and selectHat.
    /// </summary>
    public Image[] hatSlots;
    public GameObject previousPageButton;
    public GameObject nextPageButton;
    public SpriteRenderer hatSprite;
    public SpriteRenderer glassSprite;
    public GameObject shirtBaseLayer;
    public GameObject shirtLeftLayer;
    public GameObject shirtRightLayer;
    public GameObject legsBaseLayer;
    public GameObject legsLeftLayer;
    public GameObject legsRightLayer;
    //audio
    public AudioClip buySound;

    /// <summary>
    /// GC must be found before getPonyColor and updateIcons run, because updateIcons returns
    /// without filling the slots when GC is null.
    /// </summary>
    void Start()
    {
        GC = FindObjectOfType<gameController>();
        getPonyColor();
        hatPrice.SetActive(false);
        hatPriceIcon.gameObject.SetActive(false);
        hideSelectors();
        updateIcons();
    }

    /// <summary>
    /// Index 0 of the hair entry's uiOffset and uiScale drives the front sprite, and index 1 drives
    /// the back sprite.
    /// </summary>
    public void setHairs(int hairID, ref SpriteRenderer backSprite, ref SpriteRenderer frontSprite)
    {
        frontSprite.transform.localPosition = GC.hairList[hairID].uiOffset[0];
        backSprite.transform.localPosition = GC.hairList[hairID].uiOffset[1];
        frontSprite.transform.localScale = GC.hairList[hairID].uiScale[0];
        backSprite.transform.localScale = GC.hairList[hairID].uiScale[1];
        frontSprite.sprite = GC.hairList[hairID].mainLayer;
        if (GC.hairList[hairID].hasSecondLayer)
        {
            backSprite.sprite = GC.hairList[hairID].secondLayer;
        }
        else
        {
            // Clearing the back sprite stops a previous hair's second layer from staying on screen
            // under a single-layer hair.
            backSprite.sprite = null;
        }
    }

    /// <summary>
    /// Picks a new random colour for hair, body and eyes on each call, with alpha fixed at 255 so
    /// every layer stays opaque, then pushes the colours to the renderers.
    /// </summary>
    void getPonyColor()
    {
        hairColor = new Color32((byte) UnityEngine.Random.Range(0, 255), (byte) UnityEngine.Random.Range(0, 255), (byte) UnityEngine.Random.Range(0, 255), 255);
        bodyColor = new Color32((byte) UnityEngine.Random.Range(0, 255), (byte) UnityEngine.Random.Range(0, 255), (byte) UnityEngine.Random.Range(0, 255), 255);
        eyesColor = new Color32((byte) UnityEngine.Random.Range(0, 255), (byte) UnityEngine.Random.Range(0, 255), (byte) UnityEngine.Random.Range(0, 255), 255);
        updateColor();
    }

    private void updateColor()
    {
        mainHairLayer.color = hairColor;
        mainBodyLayer.color = bodyColor;
        mainEyesLayer.color = eyesColor;
    }


    /// <summary>
    /// Refreshes the three slots and the preview layers for the current category and page, leaving
    /// them unchanged when GC is missing.
    /// </summary>
    private void updateIcons()
    {
        if (GC == null)
        {
            return;
        }

        // The layer toggles inside each branch repeat for every slot; only the slot icon depends
        // on i.
        for (int i = 0; i < 3; i++)
        {
            if (currentCategory == 0)
            {
                //disable clothes visibility
                shirtBaseLayer.SetActive(false);
                shirtLeftLayer.SetActive(false);
                shirtRightLayer.SetActive(false);
                legsBaseLayer.SetActive(false);
                legsLeftLayer.SetActive(false);
                legsRightLayer.SetActive(false);
                glassSprite.gameObject.SetActive(false);
                hatSprite.gameObject.SetActive(true);
                
                //show hats
                if (hatPage * 3 + i < GC.hatList.Length)
                {
                    hatSlots[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100,100);
                    hatSlots[i].sprite = GC.hatList[hatPage * 3 + i].icon;
                    hatSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    hatSlots[i].gameObject.SetActive(false);
                }
            }
            else if (currentCategory == 1)
            {
                // The clothing layers are left untouched here, so the outfit that setClothes
                // activated stays on the preview.
                glassSprite.gameObject.SetActive(false);
                hatSprite.gameObject.SetActive(false);
                if (hatPage * 3 + i < GC.clothList.Length)
                {
                    hatSlots[i].GetComponent<RectTransform>().sizeDelta = new Vector2(100,100);
                    hatSlots[i].sprite = GC.clothList[hatPage * 3 + i].icon;
                    hatSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    hatSlots[i].gameObject.SetActive(false);
                }
            }
            else if (currentCategory == 2)
            {
                shirtBaseLayer.SetActive(false);
                shirtLeftLayer.SetActive(false);
                shirtRightLayer.SetActive(false);
                legsBaseLayer.SetActive(false);
                legsLeftLayer.SetActive(false);
                legsRightLayer.SetActive(false);
                glassSprite.gameObject.SetActive(true);
                hatSprite.gameObject.SetActive(false);
                
                //show glasses
                if (hatPage * 3 + i < GC.glassesList.Length)
                {
                    hatSlots[i].sprite = GC.glassesList[hatPage * 3 + i].guiIcon;
                    // Glasses icons take their sprite's own size, while hat and cloth icons are
                    // forced to 100 by 100.
                    hatSlots[i].SetNativeSize();
                    hatSlots[i].gameObject.SetActive(true);
                }
                else
                {
                    hatSlots[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void hideSelectors()
    {
        for (int i = 0; i < 3; i++)
        {
            hatSlots[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Drops the selection and hides the price and buy button, because the old slot index would
    /// point at a different item on the new page.
    /// </summary>
    public void previousPage()
    {
        selectedHatID = -1;
        hideSelectors();
        hatPrice.SetActive(false);
        hatPriceIcon.gameObject.SetActive(false);
        buyHatButton.SetActive(false);
        // Clamped at 0, so pressing on the first page just refreshes it and hides the previous
        // button.
        hatPage = Mathf.Max(0, hatPage - 1);
        if (hatPage == 0)
        {
            previousPageButton.SetActive(false);
        }

        nextPageButton.SetActive(true);
        updateIcons();
    }

    /// <summary>
    /// Advances one page in the current category's list, clamped to the last page, and clears the
    /// selection the same way previousPage does.
    /// </summary>
    public void nextPage()
    {
        if (GC == null)
        {
            return;
        }
        selectedHatID = -1;
        hideSelectors();
        hatPrice.SetActive(false);
        hatPriceIcon.gameObject.SetActive(false);
        buyHatButton.SetActive(false);
        if (currentCategory == 0)
        {
            // The last page is (Length - 1) / 3 in integer division, e.g. 7 hats give (7 - 1) / 3
            // = 2, so pages 0, 1 and 2; an empty list gives -1 / 3 = 0.
            hatPage = Mathf.Min(Mathf.FloorToInt((GC.hatList.Length - 1) / 3), hatPage + 1);
            if (hatPage == Mathf.FloorToInt((GC.hatList.Length - 1) / 3))
            {
                nextPageButton.SetActive(false);
            }

            previousPageButton.SetActive(true);
        }
        else if (currentCategory == 1)
        {
            hatPage = Mathf.Min(Mathf.FloorToInt((GC.clothList.Length - 1) / 3), hatPage + 1);
            if (hatPage == Mathf.FloorToInt((GC.clothList.Length - 1) / 3))
            {
                nextPageButton.SetActive(false);
            }

            previousPageButton.SetActive(true);
        }
        else if (currentCategory == 2)
        {
            hatPage = Mathf.Min(Mathf.FloorToInt((GC.glassesList.Length - 1) / 3), hatPage + 1);
            if (hatPage == Mathf.FloorToInt((GC.glassesList.Length - 1) / 3))
            {
                nextPageButton.SetActive(false);
            }

            previousPageButton.SetActive(true);
        }
        updateIcons();
    }

    /// <summary>
    /// Hides all six clothing layers first, so passing -1 leaves the preview without clothes.
    /// </summary>
    public void setClothes(int currentCloth)
    {
        shirtBaseLayer.SetActive(false);
        shirtLeftLayer.SetActive(false);
        shirtRightLayer.SetActive(false);
        legsBaseLayer.SetActive(false);
        legsLeftLayer.SetActive(false);
        legsRightLayer.SetActive(false);
        if (currentCloth != -1)
        {
            // With overrideBodySorting the shirt uses 10050 and the legs 10090, otherwise 9950 and
            // 9990; either way the legs sort 40 above the shirt.
            shirtBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = GC.clothList[currentCloth].overrideBodySorting ? 10050 : 9950;
            legsBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = GC.clothList[currentCloth].overrideBodySorting ? 10090 : 9990;
            shirtBaseLayer.GetComponent<SpriteRenderer>().sprite = GC.clothList[currentCloth].shirtBodySprite;
            shirtLeftLayer.GetComponent<SpriteRenderer>().sprite = GC.clothList[currentCloth].shirtHandSprite;
            // Both hand layers share one sprite, and both foot layers share another.
            shirtRightLayer.GetComponent<SpriteRenderer>().sprite = GC.clothList[currentCloth].shirtHandSprite;
            legsBaseLayer.GetComponent<SpriteRenderer>().sprite = GC.clothList[currentCloth].legsBodySprite;
            legsLeftLayer.GetComponent<SpriteRenderer>().sprite = GC.clothList[currentCloth].legsFootSprite;
            legsRightLayer.GetComponent<SpriteRenderer>().sprite = GC.clothList[currentCloth].legsFootSprite;
            shirtBaseLayer.SetActive(true);
            shirtLeftLayer.SetActive(true);
            shirtRightLayer.SetActive(true);
            // The legs layers receive sprites either way but appear only when the item has pants.
            legsBaseLayer.SetActive(GC.clothList[currentCloth].hasPants);
            legsLeftLayer.SetActive(GC.clothList[currentCloth].hasPants);
            legsRightLayer.SetActive(GC.clothList[currentCloth].hasPants);
        }
    }

    /// <summary>
    /// Marks the chosen slot, then shows the price and buy button for an unowned item or hides them
    /// for an owned one, and puts the item on the preview.
    /// </summary>
    public void selectHat(int buttonID)
    {
        if (GC == null)
        {
            return;
        }
        
        selectedHatID = buttonID;
        hideSelectors();
        hatSlots[buttonID].transform.GetChild(0).gameObject.SetActive(true);
        // For example, page 2 with slot 1 gives 2 * 3 + 1 = 7; the index must exist in the current
        // list or the lookups below fail.
        int targetHatID = hatPage * 3 + selectedHatID;
        if (currentCategory == 0)
        {
            // Ownership is read from PlayerPrefs keys such as hatState_7, where 1 means owned and
            // a missing key counts as 0.
            if (PlayerPrefs.GetInt(string.Format("hatState_{0}", targetHatID), 0) == 1)
            {
                hatPrice.SetActive(false);
                hatPriceIcon.gameObject.SetActive(false);
                buyHatButton.SetActive(false);
            }
            else
            {
                if (GC.hatList[targetHatID].isRubies)
                {
                    hatPriceIcon.sprite = hatPriceIconList[1];
                }
                else
                {
                    hatPriceIcon.sprite = hatPriceIconList[0];
                }
                
                hatPrice.SetActive(true);
                hatPriceIcon.gameObject.SetActive(true);
                // The same cost text goes into child 1 and child 2 of the price object.
                hatPrice.transform.GetChild(1).GetComponent<Text>().text = GC.hatList[targetHatID].cost.ToString();
                hatPrice.transform.GetChild(2).GetComponent<Text>().text = GC.hatList[targetHatID].cost.ToString();
                buyHatButton.SetActive(true);
            }

            // The preview hat is posed even when the hat is already owned, so owned items can
            // still be tried on.
            hatSprite.sprite = GC.hatList[targetHatID].icon;
            hatSprite.transform.localPosition = GC.hatList[targetHatID].uiOffset;
            hatSprite.transform.localRotation = Quaternion.identity;
            hatSprite.transform.localScale = GC.hatList[targetHatID].uiScale;
        }
        else if (currentCategory == 1)
        {
            if (PlayerPrefs.GetInt(string.Format("clothState_{0}", targetHatID), 0) == 1)
            {
                hatPrice.SetActive(false);
                hatPriceIcon.gameObject.SetActive(false);
                buyHatButton.SetActive(false);
            }
            else
            {
                if (GC.clothList[targetHatID].isRubies)
                {
                    hatPriceIcon.sprite = hatPriceIconList[1];
                }
                else
                {
                    hatPriceIcon.sprite = hatPriceIconList[0];
                }
                
                hatPrice.SetActive(true);
                hatPriceIcon.gameObject.SetActive(true);
                hatPrice.transform.GetChild(1).GetComponent<Text>().text = GC.clothList[targetHatID].cost.ToString();
                hatPrice.transform.GetChild(2).GetComponent<Text>().text = GC.clothList[targetHatID].cost.ToString();
                buyHatButton.SetActive(true);
            }
            setClothes(targetHatID);
        }
        else if (currentCategory == 2)
        {
            if (PlayerPrefs.GetInt(string.Format("glassesState_{0}", targetHatID), 0) == 1)
            {
                hatPrice.SetActive(false);
                hatPriceIcon.gameObject.SetActive(false);
                buyHatButton.SetActive(false);
            }
            else
            {
                if (GC.glassesList[targetHatID].isRubies)
                {
                    hatPriceIcon.sprite = hatPriceIconList[1];
                }
                else
                {
                    hatPriceIcon.sprite = hatPriceIconList[0];
                }
                
                hatPrice.SetActive(true);
                hatPriceIcon.gameObject.SetActive(true);
                hatPrice.transform.GetChild(1).GetComponent<Text>().text = GC.glassesList[targetHatID].cost.ToString();
                hatPrice.transform.GetChild(2).GetComponent<Text>().text = GC.glassesList[targetHatID].cost.ToString();
                buyHatButton.SetActive(true);
            }

            glassSprite.sprite = GC.glassesList[targetHatID].icon;
            glassSprite.transform.localPosition = GC.glassesList[targetHatID].uiOffset;
            glassSprite.transform.localRotation = Quaternion.identity;
            glassSprite.transform.localScale = GC.glassesList[targetHatID].uiScale;
        }
    }

    /// <summary>
    /// Spends bits or rubies on the item in the selected slot; when the balance is short, nothing
    /// changes and the buy UI stays visible.
    /// </summary>
    public void buyHat()
    {
        if (GC != null)
        {
            if (selectedHatID == -1)
            {
                return;
            }

            // Uses the same page * 3 + slot mapping as selectHat, so it buys the item currently
            // shown in the preview.
            int targetHatID = hatPage * 3 + selectedHatID;
            if (currentCategory == 0)
            {
                // Entries without an icon cannot be bought.
                if (GC.hatList[targetHatID].icon == null)
                {
                    return;
                }
                if (GC.hatList[targetHatID].isRubies)
                {
                    if (GC.rubiesAmount >= GC.hatList[targetHatID].cost)
                    {
                        GC.rubiesAmount -= GC.hatList[targetHatID].cost;
                        // Marks the hat in GC.openedHats, then saves the world before the buy UI
                        // is hidden.
                        GC.openedHats[targetHatID] = 1;
                        GC.SAC.playSound(buySound, false, false, false);
                        GC.SaveWorld();
                        buyHatButton.SetActive(false);
                        hatPrice.SetActive(false);
                        hatPriceIcon.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (GC.bitsAmount >= GC.hatList[targetHatID].cost)
                    {
                        GC.bitsAmount -= GC.hatList[targetHatID].cost;
                        GC.openedHats[targetHatID] = 1;
                        GC.SAC.playSound(buySound, false, false, false);
                        GC.SaveWorld();
                        buyHatButton.SetActive(false);
                        hatPrice.SetActive(false);
                        hatPriceIcon.gameObject.SetActive(false);
                    }
                }
            }
            else if (currentCategory == 1)
            {
                if (GC.clothList[targetHatID].icon == null)
                {
                    return;
                }
                if (GC.clothList[targetHatID].isRubies)
                {
                    if (GC.rubiesAmount >= GC.clothList[targetHatID].cost)
                    {
                        GC.rubiesAmount -= GC.clothList[targetHatID].cost;
                        GC.openedClothes[targetHatID] = 1;
                        GC.SAC.playSound(buySound, false, false, false);
                        GC.SaveWorld();
                        buyHatButton.SetActive(false);
                        hatPrice.SetActive(false);
                        hatPriceIcon.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (GC.bitsAmount >= GC.clothList[targetHatID].cost)
                    {
                        GC.bitsAmount -= GC.clothList[targetHatID].cost;
                        GC.openedClothes[targetHatID] = 1;
                        GC.SAC.playSound(buySound, false, false, false);
                        GC.SaveWorld();
                        buyHatButton.SetActive(false);
                        hatPrice.SetActive(false);
                        hatPriceIcon.gameObject.SetActive(false);
                    }
                }
            }
            else if (currentCategory == 2)
            {
                if (GC.glassesList[targetHatID].icon == null)
                {
                    return;
                }
                if (GC.glassesList[targetHatID].isRubies)
                {
                    if (GC.rubiesAmount >= GC.glassesList[targetHatID].cost)
                    {
                        GC.rubiesAmount -= GC.glassesList[targetHatID].cost;
                        GC.openedGlasses[targetHatID] = 1;
                        GC.SAC.playSound(buySound, false, false, false);
                        GC.SaveWorld();
                        buyHatButton.SetActive(false);
                        hatPrice.SetActive(false);
                        hatPriceIcon.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (GC.bitsAmount >= GC.glassesList[targetHatID].cost)
                    {
                        GC.bitsAmount -= GC.glassesList[targetHatID].cost;
                        GC.openedGlasses[targetHatID] = 1;
                        GC.SAC.playSound(buySound, false, false, false);
                        GC.SaveWorld();
                        buyHatButton.SetActive(false);
                        hatPrice.SetActive(false);
                        hatPriceIcon.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets to page 0 and selects slot 0, so the first item of the new category is previewed and
    /// priced straight away.
    /// </summary>
    public void selectCategory(int newCategory)
    {
        currentCategory = newCategory;
        hatPage = 0;
        previousPageButton.SetActive(false);
        nextPageButton.SetActive(true);
        selectedHatID = 0;
        // selectHat runs before updateIcons, which then turns the hat, glasses and clothing layers
        // on or off to match the new category.
        selectHat(0);
        updateIcons();
    }

    /// <summary>
    /// Spawns the fade prefab under the object named Foreground Canvas and gives it the street
    /// scene name.
    /// </summary>
    public void exitClick()
    {
        GameObject tempFade = Instantiate(fadeOutPrefab, GameObject.Find("Foreground Canvas").gameObject.transform, false);
        tempFade.GetComponent<FadeOutController>().setSceneName("TestMapStreet");
    }
    
}
