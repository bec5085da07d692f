/*
 * Shows up to five warning icons above a pony, one for each need whose value drops below 25: food,
 * water, sleep, toilet and mood. Each frame Update raises or clears a flag per need. It then
 * rebuilds the list of shown sprites in need order and fills the slot objects from index 0, hiding
 * the rest. Patients skip all of this, and dead ponies have their shown slots hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class ponyBarController : MonoBehaviour
{
    private ponyController controller;
    /// <summary>
    /// These slot objects are filled from index 0. There must be at least as many as there are
    /// raised warnings, which can be up to five.
    /// </summary>
    public List<GameObject> warningSlotInstances;
    public List<Sprite> warningSlotSpriteList;
    /// <summary>
    /// Holds one sprite per need: 0 food, 1 water, 2 sleep, 3 toilet, 4 mood. Update reads indices
    /// 0 to 4.
    /// </summary>
    public List<Sprite> warningSlotSprites;
    /// <summary>
    /// Holds a per-need raised flag, with the same indices as warningSlotSprites.
    /// </summary>
    public List<bool> isChangedSprite;

    public ponyBarController()
    {
        this.warningSlotInstances = new List<GameObject>();
        this.warningSlotSpriteList = new List<Sprite>(5);
        this.warningSlotSprites = new List<Sprite>();
        // Five false entries make indices 0 to 4 valid before the first Update.
        List<bool> changedFlags = new List<bool>(5);
        changedFlags.Add(false);
        changedFlags.Add(false);
        changedFlags.Add(false);
        changedFlags.Add(false);
        changedFlags.Add(false);
        this.isChangedSprite = changedFlags;
    }

    private void Start()
    {
        // The ponyController sits five levels up the hierarchy. Without it, Update does nothing.
        this.controller = base.transform.parent.parent.parent.parent.parent.GetComponent<ponyController>();
    }

    /// <summary>
    /// Returns the position of a need's sprite in the list shown last frame, or -1 if it is not
    /// shown.
    /// </summary>
    private int getSlotNum(int spriteIndex)
    {
        for (int i = 0; i < this.warningSlotSpriteList.Count; i++)
        {
            if (this.warningSlotSpriteList[i] == this.warningSlotSprites[spriteIndex])
            {
                return i;
            }
        }
        return -1;
    }

    private void Update()
    {
        if (this.controller != null)
        {
            if (controller.currentPonyState.isPatient)
            {
                // Returns before touching any slot, so a patient keeps whatever icons were last
                // shown.
                return;
            }
            if (this.controller.currentPonyState.isDead())
            {
                // Hides only as many slots as last frame's shown list held.
                for (int i = 0; i < this.warningSlotSpriteList.Count; i++)
                {
                    this.warningSlotInstances[i].SetActive(false);
                }
            }
            else
            {
                if (this.controller.currentPonyState.moodValue < 25f)
                {
                    if (!this.isChangedSprite[4])
                    {
                        this.isChangedSprite[4] = true;
                    }
                }
                else if (this.isChangedSprite[4] && this.getSlotNum(4) != -1)
                {
                    this.isChangedSprite[4] = false;
                }
                if (this.controller.currentPonyState.toiletValue < 25f)
                {
                    if (!this.isChangedSprite[3])
                    {
                        this.isChangedSprite[3] = true;
                    }
                }
                else if (this.isChangedSprite[3] && this.getSlotNum(3) != -1)
                {
                    this.isChangedSprite[3] = false;
                }
                if (this.controller.currentPonyState.sleepValue < 25f)
                {
                    if (!this.isChangedSprite[2])
                    {
                        this.isChangedSprite[2] = true;
                    }
                }
                else if (this.isChangedSprite[2] && this.getSlotNum(2) != -1)
                {
                    this.isChangedSprite[2] = false;
                }
                if (this.controller.currentPonyState.waterValue < 25f)
                {
                    if (!this.isChangedSprite[1])
                    {
                        this.isChangedSprite[1] = true;
                    }
                }
                else if (this.isChangedSprite[1] && this.getSlotNum(1) != -1)
                {
                    this.isChangedSprite[1] = false;
                }
                if (this.controller.currentPonyState.foodValue < 25f)
                {
                    if (!this.isChangedSprite[0])
                    {
                        this.isChangedSprite[0] = true;
                    }
                }
                else if (this.isChangedSprite[0] && this.getSlotNum(0) != -1)
                {
                    this.isChangedSprite[0] = false;
                }
                this.warningSlotSpriteList.Clear();
                // Inserting at the front while walking from 4 down to 0 leaves the list in
                // ascending need order. For example, low sleep and low mood give [sleep, mood], so
                // slot 0 shows sleep and slot 1 shows mood.
                for (int j = 4; j >= 0; j--)
                {
                    if (this.isChangedSprite[j])
                    {
                        this.warningSlotSpriteList.Insert(0, this.warningSlotSprites[j]);
                    }
                }
                for (int k = 0; k < this.warningSlotInstances.Count; k++)
                {
                    this.warningSlotInstances[k].SetActive(false);
                }
                for (int l = 0; l < this.warningSlotSpriteList.Count; l++)
                {
                    this.warningSlotInstances[l].GetComponent<SpriteRenderer>().sprite = this.warningSlotSpriteList[l];
                    // A slot whose sprite is null is left hidden after the reset above.
                    if (this.warningSlotSpriteList[l] != null)
                    {
                        this.warningSlotInstances[l].SetActive(true);
                    }
                }
            }
        }
    }
}
