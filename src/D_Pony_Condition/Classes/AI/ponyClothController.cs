/*
 * Dresses a pony's layered sprites every frame, either in a lying pose that reads state from the
 * scene's ponyTransition or in an upright pose that reads it from the assigned ponyController. If
 * there is no cloth and no patient flag, or the scene is the operation room, it hides every
 * clothing layer. Otherwise patients get the gameController's patient outfit and optional colour
 * preset. Other ponies get an entry from the gameController's cloth list, rewriting each layer
 * only when it differs. Upright poses place every layer at fixed offsets above the body's sorting
 * order.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ponyClothController : MonoBehaviour
{
    public GameObject shirtBaseLayer;
    public GameObject shirtLeftLayer;
    public GameObject shirtRightLayer;
    public GameObject legsBaseLayer;
    public GameObject legsLeftLayer;
    public GameObject legsRightLayer;
    public GameObject pampers;
    private gameController GC;
    public ponyController PC;
    private ponyTransition PTC;
    /// <summary>
    /// When true, state comes from the ponyTransition found at Start. When false, it comes from PC,
    /// which must then be assigned.
    /// </summary>
    public bool isLaying = true;

    private void Start()
    {
        GC = FindObjectOfType<gameController>();
        if (isLaying)
        {
            PTC = FindObjectOfType<ponyTransition>();
        }
        setClothes();
    }

    public void setClothes()
    {
        // All three values come from the same source. cloth -1 means no cloth, and colour preset
        // -1 means keep the current colours.
        int clothID = ((!this.isLaying) ? this.PC.currentPonyState.currentCloth : this.PTC.currentPonyState.currentCloth);
        int colorPreset = ((!this.isLaying) ? this.PC.currentPonyState.selectedColorPreset : this.PTC.currentPonyState.selectedColorPreset);
        bool isPatient = ((!this.isLaying) ? this.PC.currentPonyState.isPatient : this.PTC.currentPonyState.isPatient);
        // && binds tighter than ||. The whole outfit is hidden when there is no cloth and no
        // patient flag, or always in the operation room.
        if (clothID == -1 && !isPatient || SceneManager.GetActiveScene().name == "Construction_OperationRoom")
        {
            this.shirtBaseLayer.SetActive(false);
            this.legsBaseLayer.SetActive(false);
            this.shirtLeftLayer.SetActive(false);
            this.shirtRightLayer.SetActive(false);
            this.legsLeftLayer.SetActive(false);
            this.legsRightLayer.SetActive(false);
            // Pampers show for an unclothed pony anywhere except the operation room, where they
            // are hidden too.
            this.pampers.SetActive(SceneManager.GetActiveScene().name != "Construction_OperationRoom");
            return;
        }
        if (isPatient)
        {
            if (this.isLaying)
            {
                // Lying poses use fixed sorting orders and change only the shirt base layer. The
                // other layers keep their existing order.
                this.shirtBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = ((!this.GC.patientCloth.overrideBodySorting) ? 9950 : 10005);
            }
            else
            {
                // Offsets are taken from the body. With the body at 100, this gives shirt base
                // 120, sleeves 130, leg base 140 and feet 115. With overrideBodySorting the shirt
                // base becomes 140 and the leg base 160.
                this.shirtBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = ((!this.GC.patientCloth.overrideBodySorting) ? (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 20) : (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 40));
                this.legsBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = ((!this.GC.patientCloth.overrideBodySorting) ? (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 40) : (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 60));
                this.shirtLeftLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 30;
                this.shirtRightLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 30;
                this.legsLeftLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 15;
                this.legsRightLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 15;
            }
            // The preset indexes patientClothColors. At -1, whatever colours the layers already
            // have stay.
            if (colorPreset != -1)
            {
                this.shirtBaseLayer.GetComponent<SpriteRenderer>().color = this.GC.patientClothColors[colorPreset];
                this.shirtLeftLayer.GetComponent<SpriteRenderer>().color = this.GC.patientClothColors[colorPreset];
                this.shirtRightLayer.GetComponent<SpriteRenderer>().color = this.GC.patientClothColors[colorPreset];
                this.legsLeftLayer.GetComponent<SpriteRenderer>().color = this.GC.patientClothColors[colorPreset];
                this.legsRightLayer.GetComponent<SpriteRenderer>().color = this.GC.patientClothColors[colorPreset];
                this.legsBaseLayer.GetComponent<SpriteRenderer>().color = this.GC.patientClothColors[colorPreset];
            }
            this.shirtBaseLayer.GetComponent<SpriteRenderer>().sprite = this.GC.patientCloth.shirtBodySprite;
            this.shirtBaseLayer.SetActive(true);
            // The patient outfit uses the hand sprite for both sleeves and the foot sprite for
            // both feet, and never shows the leg base layer.
            this.legsBaseLayer.SetActive(false);
            this.shirtLeftLayer.GetComponent<SpriteRenderer>().sprite = this.GC.patientCloth.shirtHandSprite;
            this.shirtLeftLayer.SetActive(true);
            this.shirtRightLayer.GetComponent<SpriteRenderer>().sprite = this.GC.patientCloth.shirtHandSprite;
            this.shirtRightLayer.SetActive(true);
            this.legsLeftLayer.GetComponent<SpriteRenderer>().sprite = this.GC.patientCloth.legsFootSprite;
            this.legsLeftLayer.SetActive(true);
            this.legsRightLayer.GetComponent<SpriteRenderer>().sprite = this.GC.patientCloth.legsFootSprite;
            this.legsRightLayer.SetActive(true);
            this.pampers.SetActive(false);
        }
        else
        {
            // Reaching here means clothID is not -1, so indexing clothList is in range and every
            // check compares against true.
            if (this.shirtBaseLayer.activeSelf != (clothID != -1) || this.shirtBaseLayer.GetComponent<SpriteRenderer>().sprite != this.GC.clothList[clothID].shirtBodySprite)
            {
                this.shirtBaseLayer.GetComponent<SpriteRenderer>().sprite = this.GC.clothList[clothID].shirtBodySprite;
                // The leg base sprite and visibility are refreshed only inside the shirt base
                // check, when the shirt base changes.
                this.legsBaseLayer.GetComponent<SpriteRenderer>().sprite = this.GC.clothList[clothID].legsBodySprite;
                this.shirtBaseLayer.SetActive(clothID != -1);
                this.legsBaseLayer.SetActive(clothID != -1 && this.GC.clothList[clothID].hasPants);
            }
            if (this.shirtLeftLayer.activeSelf != (clothID != -1) || this.shirtLeftLayer.GetComponent<SpriteRenderer>().sprite != this.GC.clothList[clothID].shirtHandSprite)
            {
                this.shirtLeftLayer.GetComponent<SpriteRenderer>().sprite = this.GC.clothList[clothID].shirtHandSprite;
                this.shirtLeftLayer.SetActive(clothID != -1);
            }
            if (this.shirtRightLayer.activeSelf != (clothID != -1) || this.shirtRightLayer.GetComponent<SpriteRenderer>().sprite != this.GC.clothList[clothID].shirtHandSprite)
            {
                this.shirtRightLayer.GetComponent<SpriteRenderer>().sprite = this.GC.clothList[clothID].shirtHandSprite;
                this.shirtRightLayer.SetActive(clothID != -1);
            }
            if (this.legsLeftLayer.activeSelf != (clothID != -1) || this.legsLeftLayer.GetComponent<SpriteRenderer>().sprite != this.GC.clothList[clothID].legsFootSprite)
            {
                this.legsLeftLayer.GetComponent<SpriteRenderer>().sprite = this.GC.clothList[clothID].legsFootSprite;
                // Feet show only when the cloth has pants. Without pants the layer stays off, so
                // its check is true every frame and the sprite is assigned again each frame.
                this.legsLeftLayer.SetActive(clothID != -1 && this.GC.clothList[clothID].hasPants);
            }
            if (this.legsRightLayer.activeSelf != (clothID != -1) || this.legsRightLayer.GetComponent<SpriteRenderer>().sprite != this.GC.clothList[clothID].legsFootSprite)
            {
                this.legsRightLayer.GetComponent<SpriteRenderer>().sprite = this.GC.clothList[clothID].legsFootSprite;
                this.legsRightLayer.SetActive(clothID != -1 && this.GC.clothList[clothID].hasPants);
            }
            if (this.isLaying)
            {
                // This uses the same fixed lying orders as the patient branch, chosen by this
                // cloth's override flag.
                this.shirtBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = ((!this.GC.clothList[clothID].overrideBodySorting) ? 9950 : 10005);
            }
            else
            {
                this.shirtBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = ((!this.GC.clothList[clothID].overrideBodySorting) ? (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 20) : (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 40));
                this.legsBaseLayer.GetComponent<SpriteRenderer>().sortingOrder = ((!this.GC.clothList[clothID].overrideBodySorting) ? (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 40) : (this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 60));
                this.shirtLeftLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 30;
                this.shirtRightLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 30;
                this.legsLeftLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 15;
                this.legsRightLayer.GetComponent<SpriteRenderer>().sortingOrder = this.PC.armature.body.transform.GetComponent<SpriteRenderer>().sortingOrder + 15;
            }
            // Pampers are hidden whenever a cloth or patient outfit is shown.
            this.pampers.SetActive(false);
        }
    }

    /// <summary>
    /// Reapplying every frame means changes to cloth, preset, patient flag or body sorting appear
    /// on the next frame.
    /// </summary>
    private void Update()
    {
        setClothes();
    }
}
