/*
 * Runs a timed gift window. Once giftTimer hours have passed since the time stored under
 * "giftLastSavedTime" in PlayerPrefs, the player can open a gift that adds a random entry from
 * giftList to the inventory. Until a gift is opened, Update redraws the main window every frame,
 * showing either a countdown or an animated ready gift. openGift stores the current time as the
 * new start, and reduceTime spends one ruby to move the stored time back by an hour. OnEnable
 * resets the panel to the main window each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiGiftWindow : MonoBehaviour {
    [System.Serializable]
    public struct giftItem
    {
        public int inventoryID;
        public int maxAmount;
    }

    public giftItem[] giftList;

    public GameObject mainWindow;
    public GameObject receivedGiftWindow;
    /// <summary>
    /// Cooldown between gifts, in hours.
    /// </summary>
    public int giftTimer = 6;
    private System.DateTime currentTime;
    private System.DateTime savedTime;
    private System.TimeSpan timeInterval;
    private bool isPageChanged;

    public Sprite normalSprite;
    public Sprite blackSprite;

    private int itemID;
    private int itemAmount = 1;
    public RuntimeAnimatorController giftAnimation;

    public setLocaleText timerSLT;
    public setLocaleText rewardSLT;

    public GameObject rubyButton;

    private Inventory inventory;
    private gameController GC;

    private void Start()
    {
        GC = FindObjectOfType<gameController>();
        inventory = FindObjectOfType<Inventory>();
    }

    private void OnEnable()
    {
        isPageChanged = false;
        mainWindow.SetActive(true);
        receivedGiftWindow.SetActive(false);
    }

    /// <summary>
    /// With no stored key, no gift has been opened yet, so the gift counts as ready at once.
    /// </summary>
    private bool isFirstRun()
    {
        return !PlayerPrefs.HasKey("giftLastSavedTime");
    }

    private void setRemainingTime()
    {
        if (isFirstRun())
        {
            savedTime = System.DateTime.Now;
            currentTime = System.DateTime.Now;
            timeInterval = System.TimeSpan.Zero;
        }
        else
        {
            savedTime = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("giftLastSavedTime")));
            currentTime = System.DateTime.Now;
            // Remaining time is giftTimer hours minus the time elapsed since the saved moment. For
            // example, giftTimer 6 with the save 4h30m ago leaves 1h30m. A negative result is
            // clamped to zero, which means ready.
            timeInterval = (new System.TimeSpan(giftTimer, 0, 0)).Subtract(currentTime.Subtract(savedTime));
            if (timeInterval <= System.TimeSpan.Zero)
            {
                timeInterval = System.TimeSpan.Zero;
            }
        }
    }

    private void setupMainWindow()
    {
        setRemainingTime();
        // Whether an Animator is present records which state is drawn, so each branch's setup runs
        // only on a switch, not every frame.
        if (timeInterval == System.TimeSpan.Zero)
        {
            if (mainWindow.transform.GetChild(0).GetComponent<Animator>() == null)
            {
                Animator anim = mainWindow.transform.GetChild(0).gameObject.AddComponent<Animator>();
                anim.runtimeAnimatorController = giftAnimation;
                mainWindow.transform.GetChild(0).GetComponent<Image>().sprite = normalSprite;
                timerSLT.stringID = 124;
                mainWindow.transform.GetChild(2).GetComponent<Text>().text = timerSLT.getText();
                rubyButton.SetActive(false);
            }
        }
        else
        {
            // The countdown text is rebuilt every frame as HH:MM:SS from the remaining interval.
            mainWindow.transform.GetChild(2).GetComponent<Text>().text = timerSLT.getText() + string.Format("{0:D2}:{1:D2}:{2:D2}", timeInterval.Hours, timeInterval.Minutes, timeInterval.Seconds);
            if (mainWindow.transform.GetChild(0).GetComponent<Animator>() != null)
            {
                // Removing the Animator and resetting the scale returns the icon to a still state
                // before the dark sprite is applied.
                Destroy(mainWindow.transform.GetChild(0).GetComponent<Animator>());
                mainWindow.transform.GetChild(0).GetComponent<Image>().sprite = blackSprite;
                mainWindow.transform.GetChild(0).transform.localScale = Vector3.one;
                timerSLT.stringID = 123;
                rubyButton.SetActive(true);
            }
        }
    }

    public void setupGiftWindow()
    {
        if(inventory == null)
        {
            inventory = FindObjectOfType<Inventory>();
        }
        generateGift();
        receivedGiftWindow.transform.GetChild(1).GetComponent<Image>().sprite = inventory.FindItem(giftList[itemID].inventoryID).icon;
        receivedGiftWindow.transform.GetChild(2).GetComponent<Text>().text = rewardSLT.getText() + GC.locales.getLocalizatedString(inventory.FindItem(giftList[itemID].inventoryID).name, 0) + " x" + itemAmount.ToString();
        mainWindow.SetActive(false);
        receivedGiftWindow.SetActive(true);
    }

    /// <summary>
    /// Ignored when the gift is ready or no rubies remain. It shifts the stored start back one
    /// hour, so 1h30m left becomes 30m, then saves the world and prefs and recomputes the remaining
    /// time.
    /// </summary>
    public void reduceTime()
    {
        if(timeInterval == System.TimeSpan.Zero)
        {
            return;
        }
        if(GC.rubiesAmount <= 0)
        {
            return;
        }
        uiController UIC = FindObjectOfType<uiController>();
        GC.rubiesAmount -= 1;
        UIC.UpdateText("RUBY", GC.rubiesAmount.ToString());
        savedTime = (System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("giftLastSavedTime")))).Subtract(new System.TimeSpan(1, 0, 0));
        PlayerPrefs.SetString("giftLastSavedTime", savedTime.ToBinary().ToString());
        GC.SaveWorld();
        PlayerPrefs.Save();
        setRemainingTime();
    }

    public void openGift()
    {
        // Opens only when ready. currentTime is the moment read by the last setRemainingTime call,
        // and it becomes the new start.
        if (timeInterval != System.TimeSpan.Zero)
        {
            return;
        }
        PlayerPrefs.SetString("giftLastSavedTime", currentTime.ToBinary().ToString());
        savedTime = currentTime;
        PlayerPrefs.Save();
        // Setting this flag stops Update from redrawing the main window while the received-gift
        // window is shown.
        isPageChanged = true;
        setupGiftWindow();
    }

    private void generateGift()
    {
        if(inventory == null)
        {
            inventory = FindObjectOfType<Inventory>();
        }
        // The integer Random.Range excludes its upper bound, so any giftList index can be picked.
        // The amount runs from 1 to maxAmount, so maxAmount 3 gives 1, 2 or 3, each copy added
        // separately.
        itemID = Random.Range(0, giftList.Length);
        Debug.Log(inventory.inventoryContent[itemID].name);
        Debug.Log(inventory.inventoryContent[giftList[itemID].inventoryID].name);
        itemAmount = Random.Range(1, giftList[itemID].maxAmount + 1);
        for (int i = 0; i < itemAmount; i++)
        {
            inventory.AddItem(giftList[itemID].inventoryID);
        }
    }

    void Update()
    {
        if (!isPageChanged)
        {
            setupMainWindow();
        }
    }
}
