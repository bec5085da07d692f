/*
 * Drives the customization panel for one wall, floor or ceiling surface. Init receives the
 * surface's wallController, snapshots its current material and color as defaults and shows the
 * panel; next/prev material and the per-frame color sync then edit currentWall live through
 * InitWall. confirmClick charges customCost bits and saves the world and the wall, while
 * cancelClick restores the snapshot; both re-show the hidden buttons, clear the custom flags on
 * the game controller, hide the panel and show the banner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class uiRoomCustom : MonoBehaviour
{
    public GameObject colorPicker;
    /// <summary>
    /// Index into the mapInfo material and icon arrays for the current surface type.
    /// </summary>
    public int selectedMaterial;
    public Image selectedMaterialIcon;
    public Image bitsIcon;
    public GameObject costTextParent;
    public Button confirmButton;
    /// <summary>
    /// Bits charged on confirm; also written into the cost texts and compared in Init to decide
    /// whether confirm is offered.
    /// </summary>
    public int customCost = 200;
    public AudioClip buySound;
    public mapInfo MI;
    public wallController WC;
    public gameController GC;
    private uiController UIC;
    /// <summary>
    /// Buttons hidden while editing and shown again by confirm or cancel.
    /// </summary>
    public Button[] hiddenButtons;

    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
        MI = FindObjectOfType<mapInfo>();
    }

    /// <summary>
    /// The initByClick value is recomputed below from PlayerPrefs before it is read.
    /// </summary>
    public void Init( wallController wc_, bool initByClick = false )
    {
        if( MI == null )
            MI = FindObjectOfType<mapInfo>( );
        if( GC == null )
            GC = FindObjectOfType<gameController>( );
        if( UIC == null )
            UIC = FindObjectOfType<uiController>( );
        WC = wc_;
        if (UIC != null)
        {
            UIC.ponySelectorPressed(true);
        }
        for (int i = 0; i < hiddenButtons.Length; i++)
        {
            hiddenButtons[i].gameObject.SetActive(false);
        }
        // Confirm is only shown when bitsAmount already covers customCost at the time Init runs.
        confirmButton.gameObject.SetActive(GC.bitsAmount >= customCost);
        // Children from index 1 onward receive the cost text; child 0 is left untouched.
        for (int i = 1; i < costTextParent.transform.childCount; i++)
        {
            costTextParent.transform.GetChild(i).GetComponent<Text>().text = customCost.ToString();
        }
        selectedMaterial = WC.currentWall.materialID;
        // Each surface type has its own icon list; a prefix other than these three leaves the icon
        // sprite unchanged.
        switch(wc_.currentWall.wallPrefix)
        {
            case "Wall":
                selectedMaterialIcon.sprite = MI.selectedMaterialIconList[selectedMaterial];
                break;
            case "Floor":
                selectedMaterialIcon.sprite = MI.floorMaterialIconList[selectedMaterial];
                break;
            case "Ceiling":
                selectedMaterialIcon.sprite = MI.ceilingMaterialIconList[selectedMaterial];
                break;
        }
        // True when no saved material key exists for this surface; location Lobby, wallID 2 and
        // prefix Floor give the key Lobby_wall2_pFloor_matID.
        initByClick = !PlayerPrefs.HasKey(string.Format("{0}_wall{1}_p{2}_matID",
                wc_.currentWall.locationName,
                wc_.currentWall.wallID,
                wc_.currentWall.wallPrefix));
        // Unsaved surfaces show a preset color from GC.presetButtons at index 0, 5 or 8 by prefix;
        // saved ones show the wall's current color.
        if (initByClick)
        {
            if (WC.currentWall.wallPrefix == "Wall")
                selectedMaterialIcon.color = GC.presetButtons[0];
            else if (WC.currentWall.wallPrefix == "Floor")
                selectedMaterialIcon.color = GC.presetButtons[5];
            else if (WC.currentWall.wallPrefix == "Ceiling")
                selectedMaterialIcon.color = GC.presetButtons[8];
        }
        else
        {
            selectedMaterialIcon.color = WC.currentWall.materialColor;
        }
        this.gameObject.SetActive(true);
        // The picker starts from the wall's current color; Update then copies the color of the
        // picker's first child Image back each frame.
        colorPicker.GetComponent<CUIColorPicker>().Color = WC.currentWall.materialColor;
        // Snapshot used by cancelClick; with materialID -1 the earlier defaults are left as they
        // were, and cancel restores those, or nothing if they are also -1.
        if (WC.currentWall.materialID != -1)
        {
            WC.currentWall.defaultColor = WC.currentWall.materialColor;
            WC.currentWall.defaultMaterialID = WC.currentWall.materialID;
        }
        WC.InitWall();
    }

    /// <summary>
    /// Copies the color of the picker's first child Image onto the wall and the selected icon, then
    /// rebuilds the wall; does nothing until Init has set WC.
    /// </summary>
    public void setColor()
    {
        if (WC == null)
            return;
        if (GC == null)
            GC = FindObjectOfType<gameController>( );
        WC.currentWall.materialColor = colorPicker.transform.GetChild(0).GetComponent<Image>().color;
        selectedMaterialIcon.color = WC.currentWall.materialColor;
        WC.InitWall();
    }

        /// <summary>
        /// Cycles forward through the surface type's materials with wrap-around: with 4 wall
        /// materials, index 3 goes to 0. The wall is rebuilt with the new material but keeps its
        /// color.
        /// </summary>
        public void nextMaterial()
    {
        if (WC == null)
            return;
        if (MI == null)
            MI = FindObjectOfType<mapInfo>();
        WC.currentWall.materialID = selectedMaterial;
        switch (WC.currentWall.wallPrefix)
        {
            case "Wall":
                if (selectedMaterial >= MI.wallMaterials.Length - 1)
                    selectedMaterial = 0;
                else
                    selectedMaterial++;
                selectedMaterialIcon.sprite = MI.selectedMaterialIconList[selectedMaterial];
                selectedMaterialIcon.color = WC.currentWall.materialColor;
                WC.currentWall.materialID = selectedMaterial;
                WC.InitWall();
                break;
            case "Floor":
                if (selectedMaterial >= MI.floorMaterials.Length - 1)
                    selectedMaterial = 0;
                else
                    selectedMaterial++;
                selectedMaterialIcon.sprite = MI.floorMaterialIconList[selectedMaterial];
                selectedMaterialIcon.color = WC.currentWall.materialColor;
                WC.currentWall.materialID = selectedMaterial;
                WC.InitWall();
                break;
            case "Ceiling":
                if (selectedMaterial >= MI.ceilingMaterials.Length - 1)
                    selectedMaterial = 0;
                else
                    selectedMaterial++;
                selectedMaterialIcon.sprite = MI.ceilingMaterialIconList[selectedMaterial];
                selectedMaterialIcon.color = WC.currentWall.materialColor;
                WC.currentWall.materialID = selectedMaterial;
                WC.InitWall();
                break;
        }
    }

    /// <summary>
    /// Mirror of nextMaterial: index 0 wraps to Length - 1, so with 4 materials 0 goes to 3.
    /// </summary>
    public void prevMaterial()
    {
        if (WC == null)
            return;
        if (MI == null)
            MI = FindObjectOfType<mapInfo>();
        switch (WC.currentWall.wallPrefix)
        {
            case "Wall":
                if (selectedMaterial <= 0)
                    selectedMaterial = MI.wallMaterials.Length - 1;
                else
                    selectedMaterial--;
                selectedMaterialIcon.sprite = MI.selectedMaterialIconList[selectedMaterial];
                selectedMaterialIcon.color = WC.currentWall.materialColor;
                WC.currentWall.materialID = selectedMaterial;
                WC.InitWall();
                break;
            case "Floor":
                if (selectedMaterial <= 0)
                    selectedMaterial = MI.floorMaterials.Length - 1;
                else
                    selectedMaterial--;
                selectedMaterialIcon.sprite = MI.floorMaterialIconList[selectedMaterial];
                selectedMaterialIcon.color = WC.currentWall.materialColor;
                WC.currentWall.materialID = selectedMaterial;
                WC.InitWall();
                break;
            case "Ceiling":
                if (selectedMaterial <= 0)
                    selectedMaterial = MI.ceilingMaterials.Length - 1;
                else
                    selectedMaterial--;
                selectedMaterialIcon.sprite = MI.ceilingMaterialIconList[selectedMaterial];
                selectedMaterialIcon.color = WC.currentWall.materialColor;
                WC.currentWall.materialID = selectedMaterial;
                WC.InitWall();
                break;
        }
    }

    /// <summary>
    /// Commits the edit: plays the buy sound, subtracts customCost, saves the world, refreshes the
    /// BITS text and saves the wall before closing the panel.
    /// </summary>
    public void confirmClick()
    {
        if (WC == null)
            return;
        if (GC == null)
            GC = FindObjectOfType<gameController>();
        if (UIC == null)
            UIC = FindObjectOfType<uiController>();
        GameObject customButtonGroup = GameObject.Find("Custom Buttons Group");
        GC.SAC.playSound(buySound, false, false, false);
        GC.bitsAmount-=customCost;
        GC.SaveWorld();
        UIC.UpdateText("BITS", GC.bitsAmount.ToString());
        WC.currentWall.SaveWall();
        // The button layout is restored only when a cameraRaycaster exists, and its
        // wallEventStarted flag is cleared there.
        cameraRaycaster cr = FindObjectOfType<cameraRaycaster>();
        if (cr != null)
        {
            cr.wallEventStarted = false;
            for (int i = 0; i < UIC.customButtons.Length; i++)
            {
                UIC.customButtons[i].gameObject.SetActive(false);
            }
            UIC.mainCustomButton.gameObject.SetActive(true);
            UIC.ponySelectorLayer.SetActive(true);
        }
        // All four custom flags are cleared regardless of which surface was edited.
        GC.isCustomPressed = false;
        GC.isCustomCeilingPressed = false;
        GC.isCustomFloorPressed = false;
        GC.isCustomWallPressed = false;
        for (int i = 0; i < hiddenButtons.Length; i++)
        {
            hiddenButtons[i].gameObject.SetActive(true);
        }
        this.gameObject.SetActive(false);
        // Only the group's first child is hidden; the group itself stays active.
        if(customButtonGroup != null)
            customButtonGroup.transform.GetChild(0).gameObject.SetActive(false);
        GC.adC.showBanner();
    }

    /// <summary>
    /// Discards the edit without charging: restores the material and color snapshot taken by Init
    /// when one exists, then performs the same close-down as confirmClick.
    /// </summary>
    public void cancelClick()
    {
        if (WC == null)
            return;
        if (GC == null)
            GC = FindObjectOfType<gameController>();
        if (UIC == null)
            UIC = FindObjectOfType<uiController>();
        GameObject customButtonGroup = GameObject.Find("Custom Buttons Group");
        GC.SAC.playButtonSound();
        //Deny material
        if (WC.currentWall.defaultMaterialID != -1)
        {
            WC.currentWall.materialID = WC.currentWall.defaultMaterialID;
            WC.currentWall.materialColor = WC.currentWall.defaultColor;
            WC.InitWall();
        }
        cameraRaycaster cr = FindObjectOfType<cameraRaycaster>();
        if (cr != null)
        {
            cr.wallEventStarted = false;
            for (int i = 0; i < UIC.customButtons.Length; i++)
            {
                UIC.customButtons[i].gameObject.SetActive(false);
            }
            UIC.mainCustomButton.gameObject.SetActive(true);
            UIC.ponySelectorLayer.SetActive(true);
        }
        GC.isCustomPressed = false;
        GC.isCustomCeilingPressed = false;
        GC.isCustomFloorPressed = false;
        GC.isCustomWallPressed = false;
        for (int i = 0; i < hiddenButtons.Length; i++)
        {
            hiddenButtons[i].gameObject.SetActive(true);
        }
        this.gameObject.SetActive(false);
        if (customButtonGroup != null)
            customButtonGroup.transform.GetChild(0).gameObject.SetActive(false);
        GC.adC.showBanner();
    }

    /// <summary>
    /// Keeps the wall in step with the color picker every frame while this panel is active.
    /// </summary>
    void Update()
    {
        setColor();
    }
}
