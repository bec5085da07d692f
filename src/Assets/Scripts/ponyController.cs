/*
 * Runs one pony in the scene. Its stats, looks and outfit live in a serializable state struct,
 * which is saved to PlayerPrefs and loaded back under keys ending in a pony ID. Start either fills
 * in defaults or keeps state that was already loaded, then fits the hair sprites. Each frame,
 * Update sets depth and scale for the active scene, snaps a seated pony to its sit point, drains
 * needs for non-patients, pushes the stored colors onto the sprite armature and shows the chosen
 * hat and glasses. UI buttons, eating timers, feed and cure events, leg joints and floor contacts
 * set the flags and values that Update and the save code read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ponyController : MonoBehaviour
{
    /// <summary>
    /// Per-pony data that saveState writes and loadState reads field by field. Need values run from
    /// 0 to 100: feeding caps them at 100 and the per-frame drain floors them at 0. An outfit index
    /// of -1 means nothing is worn in that slot, and Update hides the matching sprite.
    /// </summary>
    [System.Serializable]
    public struct ponyState
    {
        public int idValue;
        public int animalType;
        public bool isPatient;
        public float hpValue;
        public float bloodValue;
        public float foodValue;
        public float waterValue;
        public float sleepValue;
        public float toiletValue;
        public float moodValue;
        public float xpValue;
        public int lvlValue;
        public string nameValue;
        public int currentHat;
        public int currentHair;
        public int currentGlasses;
        public int currentCloth;
        public int lastSelectedHat;
        public int lastSelectedGlasses;
        public int lastSelectedCloth;
        public int selectedColorPreset;
        public Color32 ponyHairColor;
        public Color32 ponyEyesColor;
        public Color32 ponyBodyColor;
        public int layer;
        public int transitionState;
        

        public bool isDead()
        {
            return false;
        }

        /// <summary>
        /// Fresh-pony values, used by Start when no saved state was loaded. idValue comes from the
        /// "poniesNum" PlayerPrefs key, and PlayerPrefs.GetInt returns 0 when that key is absent.
        /// The three colors here match the fallback colors in loadState, so a new pony and a pony
        /// loaded without saved colors look the same.
        /// </summary>
        public void setDefaults()
        {
            idValue = PlayerPrefs.GetInt("poniesNum");
            hpValue = 100; 
            bloodValue = 100;
            foodValue = 100;
            waterValue = 100;
            sleepValue = 100;
            toiletValue = 100;
            moodValue = 100;
            xpValue = 0;
            lvlValue = 1;
            nameValue = "Pony";
            currentHair = 0;
            currentHat = -1;
            currentCloth = -1;
            currentGlasses = -1;
            // The remembered selections start equal to the empty (-1) slots, so nothing counts as
            // previously chosen.
            lastSelectedHat = currentHat;
            lastSelectedCloth = currentCloth;
            lastSelectedGlasses = currentGlasses;
            ponyHairColor = new Color32(124, 114, 252, 255);
            ponyEyesColor = new Color32(0, 153, 255, 255);
            ponyBodyColor = new Color32(252, 175, 237, 255);
            layer = 0;
            transitionState = 0;
        }
    }

    /// <summary>
    /// Inspector references to the separately rendered body parts. The struct's methods fan one
    /// setting out across these parts, so callers don't touch each part themselves.
    /// </summary>
    [System.Serializable]
    public struct ponyRagdoll
    {
        public GameObject hair;
        public GameObject hairBack;
        public GameObject head;
        public GameObject leftEar;
        public GameObject rightEar;
        public GameObject leftEye;
        public GameObject leftEyeBlink;
        public GameObject rightEye;
        public GameObject rightEyeBlink;
        public GameObject body;
        public GameObject leftHand;
        public GameObject rightHand;
        public GameObject leftLeg;
        public GameObject rightLeg;

        /// <summary>
        /// A Kinematic request puts the body into Static instead. Every other type is applied
        /// unchanged. Only the body's Rigidbody2D changes; the legs keep their own bodies.
        /// </summary>
        public void setRBType(RigidbodyType2D type)
        {
            if (type == RigidbodyType2D.Kinematic)
            {
                body.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            }
            else
            {
                body.GetComponent<Rigidbody2D>().bodyType = type;
            }
        }

        public RigidbodyType2D getRBType()
        {
            return body.GetComponent<Rigidbody2D>().bodyType;
        }

        /// <summary>
        /// Moves only the physical parts (head, body, hands and legs) to the new physics layer.
        /// Hair, ears and eyes keep their layers.
        /// </summary>
        public void setLayer(int newLayer)
        {
            head.layer = newLayer;
            body.layer = newLayer;
            leftHand.layer = newLayer;
            rightHand.layer = newLayer;
            leftLeg.layer = newLayer;
            rightLeg.layer = newLayer;
        }

        /// <summary>
        /// Update calls this every frame with the colors in currentPonyState. The eye colors are
        /// skipped when either eye object is unassigned, and the head, body and limbs all share the
        /// body color.
        /// </summary>
        public void setColor(Color32 hairColor, Color32 bodyColor, Color32 eyesColor)
        {
            hair.GetComponent<SpriteRenderer>().color = hairColor;
            if (leftEye != null && rightEye != null)
            {
                leftEye.GetComponent<SpriteRenderer>().color = eyesColor;
                rightEye.GetComponent<SpriteRenderer>().color = eyesColor; 
            }

            head.GetComponent<SpriteRenderer>().color = bodyColor;
            body.GetComponent<SpriteRenderer>().color = bodyColor;
            leftHand.GetComponent<SpriteRenderer>().color = bodyColor;
            rightHand.GetComponent<SpriteRenderer>().color = bodyColor;
            leftLeg.GetComponent<SpriteRenderer>().color = bodyColor;
            rightLeg.GetComponent<SpriteRenderer>().color = bodyColor;
        }
    }

    /// <summary>
    /// Clip pools for each kind of sound. Callers check Length before picking a random entry, so an
    /// empty array just means silence for that event.
    /// </summary>
    [System.Serializable]
    public struct animalSounds
    {
        public AudioClip[] idleSounds;
        public AudioClip[] grabSounds;
        public AudioClip[] bumpSounds;
        public AudioClip[] chewSounds;
        public AudioClip[] sleepSounds;
    }

    public ponyState currentPonyState;
    public ponyRagdoll armature;

    /// <summary>
    /// Pairs a name with an animator controller. setAnimation looks controllers up by this name.
    /// </summary>
    [System.Serializable]
    public struct ponyAnimation
    {
        public string name;
        public RuntimeAnimatorController controller;
    }
    public ponyAnimation[] animationList;

    public GameObject sitPoint;

    /// <summary>
    /// Must be true before Start runs when state has been loaded, or Start overwrites the loaded
    /// values with defaults.
    /// </summary>
    public bool isLoaded;
    public bool isDeadTimerStarted;
    public float deadTimer = 20;

    /* Some stuff */
    public bool isOnGround = true;
    public bool isOnToilet;
    public bool isEating;
    /// <summary>
    /// 0 during the first two seconds of eating, 1 for the last second. See startEatingState.
    /// </summary>
    public int eatingPhase;
    public bool isFollowMode;

    public GameObject DTC;
    public bool isSitDown;

    public SpriteRenderer hatSprite;
    public SpriteRenderer glassesSprite;
    public ponyHealthStats healthStats;
    public ponyDragController PDC;

    private gameController GC;
    public ponyAI AIController;
    public animalSounds soundList;
    public audioController soundEmitter;

    /// <summary>
    /// Seconds left until the next idle sound. It is kept between 0 and 30 and reset to a random 5
    /// to 30 seconds after each sound.
    /// </summary>
    private float idleSoundTimer;

    public bool isAdvancedSitPoint;

    public GameObject followButton;
    public GameObject deathTimerObject;

    /// <summary>
    /// The controller lookup has to come first, because setHairs reads the hair list through it.
    /// </summary>
    private void Start()
    {
        GC = FindObjectOfType<gameController>();

        // Loaded ponies keep the state loadState put in. All others get fresh values.
        if (!isLoaded)
        {
            currentPonyState.setDefaults();
        }

        AIController = GetComponent<ponyAI>();
        idleSoundTimer = Random.Range(5f, 30f);

        // Applies the saved or default hair style, so offsets, scales, sprites and ear sorting are
        // right from the first frame.
        SpriteRenderer frontHair = armature.hair.GetComponent<SpriteRenderer>();
        SpriteRenderer backHair = armature.hairBack.GetComponent<SpriteRenderer>();
        setHairs(currentPonyState.currentHair, ref backHair, ref frontHair);
    }

    /// <summary>
    /// Does nothing when no audio emitter is assigned.
    /// </summary>
    public void playSound(AudioClip clip)
    {
        if (soundEmitter != null)
        {
            soundEmitter.playSound(clip, false, false, false);
        }
    }

    /// <summary>
    /// An open UI module that claims the screen blocks this action.
    /// </summary>
    public void followPonyPressed()
    {
        if (FindObjectOfType<uiOverlapController>().checkModules())
        {
            return;
        }

        var cameraController = FindObjectOfType<cameraController>();
        var UIC = FindObjectOfType<uiController>();


        // The pony's physical root is the grandchild of this object. The same path is used to save
        // its position and to mark sit points, so the hierarchy must keep that shape.
        GC.draggableObject = transform.GetChild(0).GetChild(0).gameObject;
        GC.draggablePony = transform.GetChild(0).GetChild(0).gameObject;
        GC.isPonyFollow = true;
        cameraController.customFollowMode = true;
        cameraController.customTarget = transform.GetChild(0).GetChild(0).gameObject;
        // Gives each pony its own sorting band from its ID. For example, ID 3 gives 32500 - (15000
        // + 300) = 17200.
        transform.GetChild(0).GetComponent<ponySortingController>().setOffsetSorting(32500 - (15000 + (currentPonyState.idValue * 100)));
        UIC.followPonyWindow.GetComponent<uiFollowPony>().PC = this;
        UIC.followPonyBackground.SetActive(true);
        UIC.followPonyWindow.SetActive(true);
    }

    /// <summary>
    /// Picks random RGB channels for all three colors and leaves alpha as it was. The change only
    /// appears on screen when the next Update pushes the colors to the armature.
    /// </summary>
    public void setRandomColor()
    {
        currentPonyState.ponyBodyColor.r = (byte)Random.Range(0, 255);
        currentPonyState.ponyBodyColor.g = (byte)Random.Range(0, 255);
        currentPonyState.ponyBodyColor.b = (byte)Random.Range(0, 255);

        currentPonyState.ponyEyesColor.r = (byte)Random.Range(0, 255);
        currentPonyState.ponyEyesColor.g = (byte)Random.Range(0, 255);
        currentPonyState.ponyEyesColor.b = (byte)Random.Range(0, 255);

        currentPonyState.ponyHairColor.r = (byte)Random.Range(0, 255);
        currentPonyState.ponyHairColor.g = (byte)Random.Range(0, 255);
        currentPonyState.ponyHairColor.b = (byte)Random.Range(0, 255);
    }

    /// <summary>
    /// Color converts implicitly to the stored Color32 values. As with setRandomColor, the sprites
    /// pick up the new colors on the next Update.
    /// </summary>
    public void setColor(Color hairColor, Color bodyColor, Color eyesColor)
    {
        currentPonyState.ponyHairColor = hairColor;
        currentPonyState.ponyBodyColor = bodyColor;
        currentPonyState.ponyEyesColor = eyesColor;
    }

    /// <summary>
    /// Reads style hairID from the controller's hair list. Offset and scale index 0 go to the front
    /// sprite and index 1 to the back sprite. An out-of-range hairID throws.
    /// </summary>
    public void setHairs(int hairID, ref SpriteRenderer backSprite, ref SpriteRenderer frontSprite)
    {
        frontSprite.transform.localPosition = GC.hairList[hairID].offset[0];
        backSprite.transform.localPosition = GC.hairList[hairID].offset[1];

        frontSprite.transform.localScale = GC.hairList[hairID].scale[0];
        backSprite.transform.localScale = GC.hairList[hairID].scale[1];
        
        frontSprite.sprite = GC.hairList[hairID].mainLayer;

        // Styles without a second layer clear the back sprite, so the sprite from an earlier style
        // doesn't stay visible.
        if (GC.hairList[hairID].hasSecondLayer)
        {
            backSprite.sprite = GC.hairList[hairID].secondLayer;
        }
        else
        {
            backSprite.sprite = null;

        }

        // Sorting is only changed for animal type 0. Higher sortingOrder draws in front, and the
        // front hair sits at 15084.
        if (currentPonyState.animalType == 0)
        {
            frontSprite.sortingOrder = 15084;
            if (GC.hairList[hairID].isOverlapping)
            {
                // With overlapping hair, one ear and its eye-blink are raised above the hair
                // (15085 and 15086) and the other side stays below it (15081 and 15082). Without
                // overlap, both sides stay behind the hair.
                if (GC.hairList[hairID].isLeftSided)
                {
                    armature.leftEar.GetComponent<SpriteRenderer>().sortingOrder = 15085;
                    armature.rightEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                    armature.leftEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15086;
                    armature.rightEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
                }
                else
                {
                    armature.leftEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                    armature.rightEar.GetComponent<SpriteRenderer>().sortingOrder = 15085;
                    armature.leftEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
                    armature.rightEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15086;
                }
            }
            else
            {
                armature.leftEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                armature.rightEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                armature.leftEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
                armature.rightEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
            }
        }
    }

    /// <summary>
    /// Writes every state field under a key ending in "_" plus ponyID, then flushes the store with
    /// PlayerPrefs.Save. loadState reads the same keys, so a key renamed here must be renamed there
    /// too. The controller is looked up again here in case this runs before Start.
    /// </summary>
    public void saveState(int ponyID)
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }

        PlayerPrefs.SetInt($"idValue_{ponyID}", currentPonyState.idValue);
        PlayerPrefs.SetInt($"animalType_{ponyID}", currentPonyState.animalType);
        PlayerPrefs.SetInt($"isPatient_{ponyID}", currentPonyState.isPatient ? 1 : 0);
        PlayerPrefs.SetFloat($"hpValue_{ponyID}", currentPonyState.hpValue);
        PlayerPrefs.SetFloat($"bloodValue_{ponyID}", currentPonyState.bloodValue);
        PlayerPrefs.SetFloat($"foodValue_{ponyID}", currentPonyState.foodValue);
        PlayerPrefs.SetFloat($"waterValue_{ponyID}", currentPonyState.waterValue);
        PlayerPrefs.SetFloat($"sleepValue_{ponyID}", currentPonyState.sleepValue);
        PlayerPrefs.SetFloat($"toiletValue_{ponyID}", currentPonyState.toiletValue);
        PlayerPrefs.SetFloat($"moodValue_{ponyID}", currentPonyState.moodValue);
        PlayerPrefs.SetFloat($"xpValue_{ponyID}", currentPonyState.xpValue);
        PlayerPrefs.SetInt($"lvlValue_{ponyID}", currentPonyState.lvlValue);
        PlayerPrefs.SetString($"nameValue_{ponyID}", currentPonyState.nameValue);
        PlayerPrefs.SetInt($"currentHat_{ponyID}", currentPonyState.currentHat);
        PlayerPrefs.SetInt($"currentHair_{ponyID}", currentPonyState.currentHair);
        PlayerPrefs.SetInt($"currentCloth_{ponyID}", currentPonyState.currentCloth);
        PlayerPrefs.SetInt($"currentGlasses_{ponyID}", currentPonyState.currentGlasses);
        PlayerPrefs.SetInt($"lastSelectedHat_{ponyID}", currentPonyState.lastSelectedHat);
        PlayerPrefs.SetInt($"lastSelectedCloth_{ponyID}", currentPonyState.lastSelectedCloth);
        PlayerPrefs.SetInt($"lastSelectedGlasses_{ponyID}", currentPonyState.lastSelectedGlasses);
        PlayerPrefs.SetInt($"selectedColorPreset_{ponyID}", currentPonyState.selectedColorPreset);
        PlayerPrefs.SetInt($"isSit_{ponyID}", isSitDown ? 1 : 0);
        
        // The sit point is stored as "parent/name". loadState hands that string to
        // GameObject.Find, which accepts a slash path, so the saved seat can be told apart from
        // another seat with the same name.
        if (sitPoint != null)
        {
            PlayerPrefs.SetString($"sitPoint_{ponyID}", $"{sitPoint.transform.parent.gameObject.name}/{sitPoint.name}");
        }

        // The position comes from the physical root grandchild, not from this transform. Z stores
        // the controller's current layer value instead of a coordinate.
        PlayerPrefs.SetFloat($"positionX_{ponyID}", transform.GetChild(0).GetChild(0).position.x);
        PlayerPrefs.SetFloat($"positionY_{ponyID}", transform.GetChild(0).GetChild(0).position.y);
        PlayerPrefs.SetFloat($"positionZ_{ponyID}", GC.getCurrentZLayer());
        // Only the RGB channels are stored. loadState rebuilds each color with alpha 255.
        PlayerPrefs.SetInt($"ponyHairColor_r_{ponyID}", currentPonyState.ponyHairColor.r);
        PlayerPrefs.SetInt($"ponyHairColor_g_{ponyID}", currentPonyState.ponyHairColor.g);
        PlayerPrefs.SetInt($"ponyHairColor_b_{ponyID}", currentPonyState.ponyHairColor.b);
        PlayerPrefs.SetInt($"ponyEyesColor_r_{ponyID}", currentPonyState.ponyEyesColor.r);
        PlayerPrefs.SetInt($"ponyEyesColor_g_{ponyID}", currentPonyState.ponyEyesColor.g);
        PlayerPrefs.SetInt($"ponyEyesColor_b_{ponyID}", currentPonyState.ponyEyesColor.b);
        PlayerPrefs.SetInt($"ponyBodyColor_r_{ponyID}", currentPonyState.ponyBodyColor.r);
        PlayerPrefs.SetInt($"ponyBodyColor_g_{ponyID}", currentPonyState.ponyBodyColor.g);
        PlayerPrefs.SetInt($"ponyBodyColor_b_{ponyID}", currentPonyState.ponyBodyColor.b);
        PlayerPrefs.SetInt($"ponyLayer_{ponyID}", currentPonyState.layer);
        PlayerPrefs.SetInt($"transitionState_{ponyID}", currentPonyState.transitionState);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each read supplies its own fallback when the key is missing. For example, a pony never saved
    /// with ponyID 4 gets idValue 4 and starts as a patient, because the isPatient fallback is 1.
    /// </summary>
    public void loadState(int ponyID)
    {
        currentPonyState.idValue = PlayerPrefs.GetInt($"idValue_{ponyID}", ponyID);
        currentPonyState.animalType = PlayerPrefs.GetInt($"animalType_{ponyID}", 0);
        currentPonyState.isPatient = PlayerPrefs.GetInt($"isPatient_{ponyID}", 1) == 1 ? true : false;
        currentPonyState.hpValue = PlayerPrefs.GetFloat($"hpValue_{ponyID}", 100);
        currentPonyState.bloodValue = PlayerPrefs.GetFloat($"bloodValue_{ponyID}", 100);
        currentPonyState.foodValue = PlayerPrefs.GetFloat($"foodValue_{ponyID}", 100);
        currentPonyState.waterValue = PlayerPrefs.GetFloat($"waterValue_{ponyID}", 100);
        currentPonyState.sleepValue = PlayerPrefs.GetFloat($"sleepValue_{ponyID}", 100);
        currentPonyState.toiletValue = PlayerPrefs.GetFloat($"toiletValue_{ponyID}", 0);
        currentPonyState.moodValue = PlayerPrefs.GetFloat($"moodValue_{ponyID}", 100);
        currentPonyState.xpValue = PlayerPrefs.GetFloat($"xpValue_{ponyID}", 0);
        currentPonyState.lvlValue = PlayerPrefs.GetInt($"lvlValue_{ponyID}", 1);
        currentPonyState.nameValue = PlayerPrefs.GetString($"nameValue_{ponyID}", "Pony");
        currentPonyState.currentHat = PlayerPrefs.GetInt($"currentHat_{ponyID}", -1);
        currentPonyState.currentHair = PlayerPrefs.GetInt($"currentHair_{ponyID}", 0);
        currentPonyState.currentCloth = PlayerPrefs.GetInt($"currentCloth_{ponyID}", -1);
        currentPonyState.currentGlasses = PlayerPrefs.GetInt($"currentGlasses_{ponyID}", -1);
        currentPonyState.lastSelectedHat = PlayerPrefs.GetInt($"lastSelectedHat_{ponyID}", -1);
        currentPonyState.lastSelectedCloth = PlayerPrefs.GetInt($"lastSelectedCloth_{ponyID}", -1);
        currentPonyState.lastSelectedGlasses = PlayerPrefs.GetInt($"lastSelectedGlasses_{ponyID}", -1);
        currentPonyState.selectedColorPreset = PlayerPrefs.GetInt($"selectedColorPreset_{ponyID}", -1);
        
        // Restoring a seat only happens when the seat object still exists. Gravity is turned off,
        // the seat records this pony's physical root as its user, and the AI switches to sitting
        // on a chair. If the seat is not found, the pony stays unseated.
        if (PlayerPrefs.GetInt($"isSit_{ponyID}", 0) == 1)
        {
            var foundSitPoint = GameObject.Find(PlayerPrefs.GetString($"sitPoint_{ponyID}", string.Empty));

            if (foundSitPoint != null)
            {
                Debug.Log($"SitPoint: Found");
                sitPoint = foundSitPoint;
                armature.body.GetComponent<Rigidbody2D>().gravityScale = 0f;
                sitPoint.GetComponent<sitPointController>().usedBy = transform.GetChild(0).GetChild(0).gameObject;
                AIController.setAIState(ponyAI.AIStateList.SittingOnChair);
                isSitDown = true;
                isOnGround = false;
            }
        }

        // Saved ints are cast back to bytes. The fallbacks are the same colors that setDefaults
        // uses.
        currentPonyState.ponyHairColor = new Color32((byte)PlayerPrefs.GetInt($"ponyHairColor_r_{ponyID}", 124),
                                                     (byte)PlayerPrefs.GetInt($"ponyHairColor_g_{ponyID}", 114),
                                                     (byte)PlayerPrefs.GetInt($"ponyHairColor_b_{ponyID}", 252),
                                                     255);
        currentPonyState.ponyEyesColor = new Color32((byte)PlayerPrefs.GetInt($"ponyEyesColor_r_{ponyID}", 0),
                                                     (byte)PlayerPrefs.GetInt($"ponyEyesColor_g_{ponyID}", 153),
                                                     (byte)PlayerPrefs.GetInt($"ponyEyesColor_b_{ponyID}", 255),
                                                     255);
        currentPonyState.ponyBodyColor = new Color32((byte)PlayerPrefs.GetInt($"ponyBodyColor_r_{ponyID}", 252),
                                                     (byte)PlayerPrefs.GetInt($"ponyBodyColor_g_{ponyID}", 175),
                                                     (byte)PlayerPrefs.GetInt($"ponyBodyColor_b_{ponyID}", 237),
                                                     255);

        currentPonyState.layer = PlayerPrefs.GetInt($"ponyLayer_{ponyID}", 0);
        currentPonyState.transitionState = PlayerPrefs.GetInt($"transitionState_{ponyID}", 0);

        // Health data is loaded with the restored idValue, which may differ from the ponyID
        // argument.
        healthStats.loadPonyHealthState(currentPonyState.idValue);
    }

    /// <summary>
    /// Starts a timed sequence: phase 0 now, phase 1 after two seconds, and isEating false one
    /// second after that, three seconds in total. nameof keeps the Invoke strings in step if the
    /// methods are renamed.
    /// </summary>
    public void startEatingState()
    {
        isEating = true;
        eatingPhase = 0;
        Invoke(nameof(nextEatingState), 2);
    }

    public void nextEatingState()
    {
        eatingPhase = 1;
        Invoke(nameof(endEatingState), 1);
    }

    public void endEatingState()
    {
        isEating = false;
    }

    /// <summary>
    /// An open UI module blocks the stats window, just as it blocks following.
    /// </summary>
    public void onStatsPressed()
    {
        if (FindObjectOfType<uiOverlapController>().checkModules())
        {
            return;
        }

        uiController UIC = FindObjectOfType<uiController>();

        if (UIC != null)
        {


            UIC.followPonyWindow.SetActive(true);
            uiFollowPony UIW = UIC.followPonyWindow.GetComponent<uiFollowPony>();
            Debug.Log("followPonyPressed");
            // Hides every child panel of the window before statsPressed runs, so only the panel
            // that call enables is visible.
            for (int i = 0; i < UIW.transform.childCount; ++i)
            {
                UIW.transform.GetChild(i).gameObject.SetActive(false);
            }
            UIW.PC = this;
            UIW.gameObject.SetActive(true);
            UIW.statsPressed();
        }
    }

    /// <summary>
    /// Events are matched by exact name. Unknown names do nothing.
    /// </summary>
    public void eventTrigger(string eventName = "NULL", float eventValue = 0f, string eventString = "")
    {
        if (currentPonyState.isDead()) { return; }

        /* Dead check */
        if (!currentPonyState.isDead())
        {
            /* We need to eat something */
            if (eventName == "EAT")
            {
                // Both values are capped at 100. For example, food 90 with eventValue 20 gives
                // 100, and mood 80 gives 100 after adding 25.
                currentPonyState.foodValue = Mathf.Min(currentPonyState.foodValue + eventValue, 100);
                currentPonyState.moodValue = Mathf.Min(currentPonyState.moodValue + 25, 100);
                if (soundList.chewSounds.Length > 0)
                {
                    playSound(soundList.chewSounds[Random.Range(0, soundList.chewSounds.Length)]);
                }
            }

            // Needs both the health stats component and a cure list in the scene. Without either
            // one, the event is dropped.
            if (eventName == "EAT_CURE")
            {
                if (healthStats == null)
                {
                    return;
                }

                if (FindObjectOfType<ponyCureList>() == null)
                {
                    return;
                }

                int duplicateID = 0;
                ponyCureList.CureProfile DupeCure = new ponyCureList.CureProfile();
                // A cure whose name matches one the pony already has raises that entry's amount by
                // one. The changed profile is written back at duplicateID. Either way, the cures
                // are saved and injuries refreshed under the pony's idValue.
                if (FindObjectOfType<ponyCureList>().GetDuplicateCure(healthStats.cureList, eventString, out duplicateID, out DupeCure))
                {
                    /* Its duplicate, don't check type and simply inc. value */
                    DupeCure.cureAmount++;
                    healthStats.cureList[duplicateID] = DupeCure;
                    healthStats.savePonyCures(currentPonyState.idValue);
                    healthStats.updateInjures(currentPonyState.idValue);
                    return;
                }
                else
                {
                    /* Not duplicate, do smth else */
                    healthStats.cureList.Add(FindObjectOfType<ponyCureList>().GetCureByName(eventString));
                    healthStats.savePonyCures(currentPonyState.idValue);
                    healthStats.updateInjures(currentPonyState.idValue);
                    return;
                }            
            }
        }

    }

    /// <summary>
    /// Scans the whole list, so with duplicate names the last match wins. A name with no match
    /// leaves the current controller in place.
    /// </summary>
    public void setAnimation(string name)
    {
        Animator bodyAnimator = transform.GetComponent<Animator>();
        for (int i = 0; i < animationList.Length; ++i)
        {
            if (animationList[i].name == name)
            {
                bodyAnimator.runtimeAnimatorController = animationList[i].controller;
            }
        }
    }

    /// <summary>
    /// Floors are matched by object name, not by reference, so any collider that has the same name
    /// as one of the map's floor colliders sets the ground flag. The two extra floors are optional.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == FindObjectOfType<mapInfo>().FloorCollision.name)
        {
            isOnGround = true;
        }
        if (FindObjectOfType<mapInfo>().additionFloorCollision != null)
        {
            if (collision.gameObject.name == FindObjectOfType<mapInfo>().additionFloorCollision.name)
            {
                isOnGround = true;
            }
        }
        if (FindObjectOfType<mapInfo>().additionFloorCollision2 != null)
        {
            if (collision.gameObject.name == FindObjectOfType<mapInfo>().additionFloorCollision2.name)
            {
                isOnGround = true;
            }
        }
    }

    /// <summary>
    /// Mirrors OnCollisionEnter2D: leaving a collider named like any floor clears the ground flag.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.name == FindObjectOfType<mapInfo>().FloorCollision.name)
        {
            isOnGround = false;
        }
        if (FindObjectOfType<mapInfo>().additionFloorCollision != null)
        {
            if (collision.gameObject.name == FindObjectOfType<mapInfo>().additionFloorCollision.name)
            {
                isOnGround = false;
            }
        }
        if (FindObjectOfType<mapInfo>().additionFloorCollision2 != null)
        {
            if (collision.gameObject.name == FindObjectOfType<mapInfo>().additionFloorCollision2.name)
            {
                isOnGround = false;
            }
        }
    }

    /// <summary>
    /// Any position within one unit of a map wall, or past it, is pulled back to two units inside.
    /// For example, with walls at x = -10 and 10, x = -9.5 fails the test and becomes -8. Nothing
    /// happens when the scene has no map info.
    /// </summary>
    private void clampCoords()
    {
        mapInfo map = FindObjectOfType<mapInfo>();
        if (map != null)
        {
            Vector3 currentPosition = gameObject.transform.position;

            if ((currentPosition.x < (map.LeftCollision.transform.position.x + 1)) || (currentPosition.x > (map.RightCollision.transform.position.x - 1)))
            {
                Debug.Log("Invalid x-coord, fixing...");
                currentPosition.x = Mathf.Clamp(currentPosition.x, map.LeftCollision.transform.position.x + 2, map.RightCollision.transform.position.x - 2);
            }
            if ((currentPosition.y < (map.FloorCollision.transform.position.y + 1)) || (currentPosition.y > (map.CeilingCollision.transform.position.y - 1)))
            {
                Debug.Log("Invalid y-coord, fixing...");
                currentPosition.y = Mathf.Clamp(currentPosition.y, map.FloorCollision.transform.position.y + 2, map.CeilingCollision.transform.position.y - 2);
            }

            // Writes the position back even when neither axis needed fixing.
            transform.position = currentPosition;

        }
    }

    /* Ragdoll system */

    public void breakRagdoll()
    {
        // Each leg loses its hinge joint before its Rigidbody2D, because Unity won't remove a
        // Rigidbody2D while a joint on the same object still requires it.
        if (armature.leftLeg.GetComponent<Rigidbody2D>() != null)
        {
            if (armature.leftLeg.GetComponent<HingeJoint2D>() != null)
            {
                Destroy(armature.leftLeg.GetComponent<HingeJoint2D>());
            }
            Destroy(armature.leftLeg.GetComponent<Rigidbody2D>());
        }

        if (armature.rightLeg.GetComponent<Rigidbody2D>() != null)
        {
            if (armature.rightLeg.GetComponent<HingeJoint2D>() != null)
            {
                Destroy(armature.rightLeg.GetComponent<HingeJoint2D>());
            }
            Destroy(armature.rightLeg.GetComponent<Rigidbody2D>());
        }
    }

    /// <summary>
    /// Rebuilds the physics for each leg that has lost its Rigidbody2D: a unit-mass body with
    /// continuous collision, hinged to the body's Rigidbody2D at a fixed anchor with angle limits.
    /// The left and right anchors mirror each other in x.
    /// </summary>
    public void restoreRagdoll()
    {
        if (armature.leftLeg.GetComponent<Rigidbody2D>() == null)
        {
            var RB = armature.leftLeg.AddComponent<Rigidbody2D>();
            RB.mass = 1;
            RB.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

            if (armature.leftLeg.GetComponent<HingeJoint2D>() == null)
            {
                var HJ = armature.leftLeg.AddComponent<HingeJoint2D>();
                HJ.connectedBody = armature.body.GetComponent<Rigidbody2D>();
                HJ.autoConfigureConnectedAnchor = false;
                HJ.connectedAnchor = new Vector2(-0.2850001f, -0.96f);
                HJ.useLimits = true;
                HJ.limits = new JointAngleLimits2D
                {
                    min = 31.54f,
                    max = 0
                };
            }


        }

        if (armature.rightLeg.GetComponent<Rigidbody2D>() == null)
        {
            var RB = armature.rightLeg.AddComponent<Rigidbody2D>();
            RB.mass = 1;
            RB.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

            if (armature.rightLeg.GetComponent<HingeJoint2D>() == null)
            {
                var HJ = armature.rightLeg.AddComponent<HingeJoint2D>();
                HJ.connectedBody = armature.body.GetComponent<Rigidbody2D>();
                HJ.autoConfigureConnectedAnchor = false;
                HJ.connectedAnchor = new Vector2(0.2850001f, -0.96f);
                HJ.useLimits = true;
                HJ.limits = new JointAngleLimits2D
                {
                    min = -38f,
                    max = 0
                };
            }

        }
    }

    private void processIdleSoundTimer()
    {
        // Counts down by frame time and never goes below zero, so the equality check below hits
        // exactly once per cycle.
        idleSoundTimer = Mathf.Clamp(idleSoundTimer - Time.deltaTime, 0f, 30f);
        if (idleSoundTimer == 0)
        {
            if (soundList.idleSounds.Length > 0)
            {
                playSound(soundList.idleSounds[Random.Range(0, soundList.idleSounds.Length)]);
            }
            idleSoundTimer = Random.Range(5f, 30f);
        }
    }

    private void Update()
    {
        if (currentPonyState.isDead() && !isDeadTimerStarted)
        {
            if (sitPoint != null)
            {
                sitPoint.GetComponent<sitPointController>().usedBy = null;
                isSitDown = false;
                sitPoint = null;
            }

            if (GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = false;
            }

            isDeadTimerStarted = true;
        }

        if (currentPonyState.isDead() && isDeadTimerStarted)
        {           
            deadTimer = Mathf.Clamp(deadTimer - Time.deltaTime, 0, 20);

            if (deathTimerObject != null)
            {
                deathTimerObject.transform.GetChild(1).GetComponent<MeshRenderer>().sortingOrder = 29900;
                deathTimerObject.transform.GetChild(1).GetComponent<TextMesh>().text = Mathf.FloorToInt(deadTimer).ToString();
            }

            if (deadTimer == 0)
            {
                uiSelectPonyModule focusedModule = FindObjectOfType<uiSelectPonyModule>();

                GC.RemovePony(currentPonyState.idValue);
                Destroy(gameObject);

                if (focusedModule != null)
                {
                    focusedModule.updateModule();
                }
            }
        }

        if (deathTimerObject != null)
        {
            deathTimerObject.SetActive(currentPonyState.isDead());
        }

        // The follow button shows only while no pony is being followed and this one isn't being
        // dragged. The patient flag picks between two button positions. The world rotation is
        // reset every frame, so the button stays level whatever its parents do.
        followButton.SetActive(!GC.isPonyFollow && !PDC.isDragging && !currentPonyState.isDead());
        followButton.transform.localPosition = currentPonyState.isPatient ? new Vector3(-2.48f, 7.51f, 0) : new Vector3(0, 8.11f, 0);
        followButton.transform.rotation = Quaternion.Euler(Vector3.zero);

        // Position is clamped before the scene-specific depth and scale are applied, on every
        // frame.
        clampCoords();

        // A free-standing pony gets its depth and scale from the active scene. The street and
        // beach maps use z 0 and scale 0.3, the barbershop uses z 10.3 and scale 0.3, and every
        // other scene uses z 10.3 and scale 0.22. Each value is only rewritten when it differs.
        if (!isSitDown)
        {
            if (SceneManager.GetActiveScene().name == "TestMapStreet" || SceneManager.GetActiveScene().name == "TestMapBeach")
            {

                if (transform.position.z != 0 || transform.GetChild(0).GetChild(0).localPosition.z != 0)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 0);
                    transform.GetChild(0).GetChild(0).localPosition = new Vector3(0, 0, 0);
                }

                if (transform.localScale.x != 0.3f)
                {
                    transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                }
                if (transform.GetChild(0).localScale.x != 1)
                {
                    transform.GetChild(0).localScale = new Vector3(1, 1, 1);
                }
            }
            else
            {

                if (transform.position.z != 10.3f || transform.GetChild(0).GetChild(0).localPosition.z != 0)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 10.3f);
                    transform.GetChild(0).GetChild(0).localPosition = new Vector3(0, 0, 0);
                }

                if (SceneManager.GetActiveScene().name == "TestMapBarbershop")
                {
                    if (transform.localScale.x != 0.3f)
                    {
                        transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                    }
                }
                else
                {
                    if (transform.localScale.x != 0.22f)
                    {
                        transform.localScale = new Vector3(0.22f, 0.22f, 0.22f);
                    }
                }

                if (transform.GetChild(0).localScale.x != 1)
                {
                    transform.GetChild(0).localScale = new Vector3(1, 1, 1);
                }
            }
        }
        else
        {
            // A seated pony takes a z just below its seat's z. Its inner scale is the seat z
            // divided by 10.3, so a seat at z 10.3 gives scale 1 and a seat at z 5.15 gives 0.5.
            if (sitPoint != null)
            {
                if (transform.localPosition.z != sitPoint.transform.position.z - 0.001f)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, sitPoint.transform.position.z-0.001f);
                    // The body's Rigidbody2D is moved to the seat too, so physics doesn't pull the
                    // pony back to its old spot.
                    armature.body.GetComponent<Rigidbody2D>().position = new Vector3(sitPoint.transform.position.x, sitPoint.transform.position.y);
                    
                }

                if (transform.GetChild(0).localScale.x != 1*(sitPoint.transform.position.z/10.3f))
                {
                    transform.GetChild(0).localScale = new Vector3(1*(sitPoint.transform.position.z / 10.3f), 1 * (sitPoint.transform.position.z / 10.3f), 1 * (sitPoint.transform.position.z / 10.3f));
                }
            }
        }

        // Pushes the stored colors every frame, which is how setColor and setRandomColor become
        // visible.
        armature.setColor(currentPonyState.ponyHairColor,
                          currentPonyState.ponyBodyColor,
                          currentPonyState.ponyEyesColor);

        if (!currentPonyState.isDead())
        {
            processIdleSoundTimer();
            
            // A pony that holds its seat is snapped onto it each frame. The seat's action buttons
            // appear when it has any and the seat either isn't patient-only or this pony is a
            // patient.
            if (isSitDown)
            {
                if (sitPoint != null)
                {
                    if (sitPoint.GetComponent<sitPointController>().usedBy == transform.GetChild(0).GetChild(0).gameObject)
                    {
                        gameObject.transform.position = new Vector3(sitPoint.transform.position.x, sitPoint.transform.position.y, sitPoint.transform.position.z);
                        if (sitPoint.GetComponent<sitPointController>().actionButtons.Length > 0 && (!sitPoint.GetComponent<sitPointController>().isPatientOnly || currentPonyState.isPatient))
                        {
                            for (int i = 0; i < sitPoint.GetComponent<sitPointController>().actionButtons.Length; ++i)
                            {
                                sitPoint.GetComponent<sitPointController>().actionButtons[i].SetActive(true);
                            }
                        }
                    }
                }

                // Sitting turns off dynamic physics through setRBType, and standing switches it
                // back to Dynamic.
                if (armature.getRBType() != RigidbodyType2D.Kinematic)
                {
                    armature.setRBType(RigidbodyType2D.Kinematic);
                }
            }
            else
            {
                if (armature.getRBType() != RigidbodyType2D.Dynamic)
                {
                    armature.setRBType(RigidbodyType2D.Dynamic);
                }
            }

            if (isSitDown)
            {
                armature.setLayer(11);
            }
            else
            {
                armature.setLayer(9);
            }

            // Non-patients lose 0.15 points per second in five needs, floored at 0. At that rate a
            // full 100 empties in about 667 seconds. Patients don't drain.
            if (!currentPonyState.isPatient)
            {
                currentPonyState.foodValue = Mathf.Max(0, currentPonyState.foodValue - 0.15f * Time.deltaTime);
                currentPonyState.waterValue = Mathf.Max(0, currentPonyState.waterValue - 0.15f * Time.deltaTime);
                currentPonyState.sleepValue = Mathf.Max(0, currentPonyState.sleepValue - 0.15f * Time.deltaTime);
                currentPonyState.toiletValue = Mathf.Max(0, currentPonyState.toiletValue - 0.15f * Time.deltaTime);
                currentPonyState.moodValue = Mathf.Max(0, currentPonyState.moodValue - 0.15f * Time.deltaTime);
            }

            // A worn hat is shown with the sprite, offset, rotation and scale of its hat-list
            // entry. The sprite is only reassigned when it changed, but the transform is set every
            // frame. -1 hides the hat.
            if (currentPonyState.currentHat != -1)
            {
                if (!hatSprite.gameObject.activeSelf)
                {
                    hatSprite.gameObject.SetActive(true);
                }

                if (hatSprite.sprite != GC.hatList[currentPonyState.currentHat].icon)
                {
                    hatSprite.sprite = GC.hatList[currentPonyState.currentHat].icon;
                }

                hatSprite.transform.localPosition = GC.hatList[currentPonyState.currentHat].platformerOffset;
                hatSprite.transform.localRotation = Quaternion.Euler(GC.hatList[currentPonyState.currentHat].platformerRotation);
                hatSprite.transform.localScale = GC.hatList[currentPonyState.currentHat].platformerScale;
            }
            else
            {
                if (hatSprite.gameObject.activeSelf)
                {
                    hatSprite.gameObject.SetActive(false);
                }
            }

            if (currentPonyState.currentGlasses != -1)
            {
                if (!glassesSprite.gameObject.activeSelf)
                {
                    glassesSprite.gameObject.SetActive(true);
                }

                if (glassesSprite.sprite != GC.glassesList[currentPonyState.currentGlasses].icon)
                {
                    glassesSprite.sprite = GC.glassesList[currentPonyState.currentGlasses].icon;
                }

                // Glasses use their list entry's UI offset shifted down by 3.14 units, no
                // rotation, and the entry's UI scale. -1 hides them.
                glassesSprite.transform.localPosition = GC.glassesList[currentPonyState.currentGlasses].uiOffset - new Vector3(0, 3.14f, 0);
                glassesSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
                glassesSprite.transform.localScale = GC.glassesList[currentPonyState.currentGlasses].uiScale;
            }
            else
            {
                if (glassesSprite.gameObject.activeSelf)
                {
                    glassesSprite.gameObject.SetActive(false);
                }
            }
        }
    }
}
