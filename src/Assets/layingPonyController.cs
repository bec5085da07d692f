/*
 * Drives a lying pony sprite rig. On Start it tints body parts from the current pony state, picks
 * opened or closed eyes and operation-room accessories by active scene name, and lays out the
 * hair. Each frame outside the "Construction_OperationRoom" scene, it counts down to a random idle
 * sound and keeps the hat and glasses sprites in step with the pony's chosen item indices, which
 * look up entries in the gameController lists; inside that scene both are hidden. eventTrigger
 * applies food and cure events to the shared pony state and health component, and the eating
 * methods step isEating and eatingPhase through a timed sequence.
 */
using UnityEngine;

public class layingPonyController : MonoBehaviour
{
    public ponyTransition PT;
    //One-frame world param grabber
    public gameController GC;
    //Accessories
    public SpriteRenderer hatSprite;
    public SpriteRenderer glassesSprite;
    //Graphics
    public SpriteRenderer headRenderer;
    public SpriteRenderer frontHairRenderer;
    public SpriteRenderer backHairRenderer;
    public SpriteRenderer leftEyeRenderer;
    public SpriteRenderer rightEyeRenderer;
    public SpriteRenderer openedLeftRenderer;
    public SpriteRenderer openedRightRenderer;
    public SpriteRenderer closedLeftRenderer;
    public SpriteRenderer closedRightRenderer;
    public SpriteRenderer leftEar;
    public SpriteRenderer rightEar;
    public SpriteRenderer bodyRenderer;
    public SpriteRenderer leftHandRenderer;
    public SpriteRenderer rightHandRenderer;
    public SpriteRenderer leftFootRenderer;
    public SpriteRenderer rightFootRenderer;
    //Sounds
    [System.Serializable]
    public struct animalSounds
    {
        public AudioClip[] idleSounds;
        public AudioClip[] chewSounds;
        public AudioClip[] sleepSounds;
        public AudioClip[] waitingFoodSounds;
    }
    public animalSounds soundList;
    public audioController soundEmitter;
    /// <summary>
    /// Seconds left until the next idle sound attempt; seeded between 5 and 30 and counted down in
    /// processIdleSoundTimer.
    /// </summary>
    private float idleSoundTimer;

    public GameObject operationRoomAccessoriesRoot;

    //foodDish
    public bool isEating;
    /// <summary>
    /// Set by the eating methods: phase 0 for the first 2 seconds after startEatingState, phase 1
    /// for the next second, after which isEating turns false.
    /// </summary>
    public int eatingPhase;
    // Use this for initialization
    void Start()
    {
        //Grab level params
        GC = FindObjectOfType<gameController>();
        //Grab current pony params
        PT = FindObjectOfType<ponyTransition>();
        //Set main colors
        if (PT != null) { setColor(PT); }
        //Dont blink in operation room
        if (openedLeftRenderer != null) { openedLeftRenderer.gameObject.SetActive(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Construction_OperationRoom"); }
        if (openedRightRenderer != null) { openedRightRenderer.gameObject.SetActive(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Construction_OperationRoom"); }
        // Closed eyes take the opposite scene test to the opened ones, so outside the operation
        // room the eyes show open and inside they show shut; each renderer is toggled only when
        // assigned.
        if (closedLeftRenderer != null) { closedLeftRenderer.gameObject.SetActive(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Construction_OperationRoom"); }
        if (closedRightRenderer != null) { closedRightRenderer.gameObject.SetActive(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Construction_OperationRoom"); }

        // Each instance draws its own first delay of 5 to 30 seconds.
        idleSoundTimer = Random.Range(5.0f, 30.0f);
        // Every child of the accessories root is enabled only in the operation room scene and
        // disabled in any other.
        for (int a = 0; a < operationRoomAccessoriesRoot.transform.childCount; a++)
        {
            operationRoomAccessoriesRoot.transform.GetChild(a).gameObject.SetActive(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Construction_OperationRoom");
        }
        //Update hair
        setHairs(PT.currentPonyState.currentHair, ref backHairRenderer, ref frontHairRenderer);
    }

    /// <summary>
    /// Forwards to the audioController; with no emitter assigned the call does nothing.
    /// </summary>
    public void playSound(AudioClip clip, bool overlap = false, bool loop = false, bool waitForPlay = false)
    {
        if (soundEmitter != null)
        {
            soundEmitter.playSound(clip, overlap, loop, waitForPlay);
        }
    }

    private void processIdleSoundTimer()
    {
        // The clamp keeps the timer in [0, 30], so it stops at exactly 0 instead of going negative
        // and the equality test below can fire; e.g. 0.01 left with a 0.016 s frame becomes 0.
        idleSoundTimer = Mathf.Clamp(idleSoundTimer - Time.deltaTime, 0.0f, 30.0f);
        if (idleSoundTimer == 0.0f)
        {
            //Play sound
            if (soundList.idleSounds.Length > 0 && !soundEmitter.isPlayed())
            {
                // The clip is picked at random; the sound is skipped, not delayed, when the list
                // is empty or the emitter is busy, and the timer is re-rolled either way.
                playSound(soundList.idleSounds[Random.Range(0, soundList.idleSounds.Length)]);
            }
            idleSoundTimer = Random.Range(5.0f, 30.0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // All per-frame work is split by scene name: idle sounds and accessory display only run
        // outside the operation room.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Construction_OperationRoom")
        {
            //Sound
            processIdleSoundTimer();
            //Accessories
            if (PT.currentPonyState.currentHat != -1)
            {
                // A hat index of -1 means no hat; any other value selects a GC.hatList entry.
                if (!hatSprite.gameObject.activeSelf) { hatSprite.gameObject.SetActive(true); }
                // Offset and scale are reapplied only when the sprite differs, so a changed hat
                // index updates the layout once rather than every frame.
                if (hatSprite.sprite != GC.hatList[PT.currentPonyState.currentHat].icon)
                {
                    hatSprite.sprite = GC.hatList[PT.currentPonyState.currentHat].icon;
                    hatSprite.transform.localPosition = GC.hatList[PT.currentPonyState.currentHat].uiOffset;
                    hatSprite.transform.localScale = GC.hatList[PT.currentPonyState.currentHat].uiScale;
                }
            }
            else
            {
                if (hatSprite.gameObject.activeSelf) { hatSprite.gameObject.SetActive(false); }
            }
            if (PT.currentPonyState.currentGlasses != -1)
            {
                if (!glassesSprite.gameObject.activeSelf) { glassesSprite.gameObject.SetActive(true); }
                if (glassesSprite.sprite != GC.glassesList[PT.currentPonyState.currentGlasses].icon)
                {
                    glassesSprite.sprite = GC.glassesList[PT.currentPonyState.currentGlasses].icon;
                    // Glasses sit 0.12 units lower than the list's uiOffset on this rig.
                    glassesSprite.transform.localPosition = GC.glassesList[PT.currentPonyState.currentGlasses].uiOffset - new Vector3(0.0f, 0.12f, 0.0f);
                    glassesSprite.transform.localScale = GC.glassesList[PT.currentPonyState.currentGlasses].uiScale;
                }
            }
            else
            {
                if (glassesSprite.gameObject.activeSelf) { glassesSprite.gameObject.SetActive(false); }
            }
        }
        else
        {
            // In the operation room both accessories stay hidden regardless of the pony's choices.
            if (hatSprite.gameObject.activeSelf) { hatSprite.gameObject.SetActive(false); }
            if (glassesSprite.gameObject.activeSelf) { glassesSprite.gameObject.SetActive(false); }
        }
    }

    /// <summary>
    /// Element 0 of uiOffset and uiScale belongs to the front hair layer and element 1 to the back;
    /// with no second layer the back sprite is cleared to null. Only animalType 0 gets the sorting
    /// changes below, and other types keep their existing orders.
    /// </summary>
    public void setHairs(int hairID, ref SpriteRenderer backSprite, ref SpriteRenderer frontSprite)
    {
        frontSprite.transform.localPosition = GC.hairList[hairID].uiOffset[0];
        backSprite.transform.localPosition = GC.hairList[hairID].uiOffset[1];
        frontSprite.transform.localScale = GC.hairList[hairID].uiScale[0];
        backSprite.transform.localScale = GC.hairList[hairID].uiScale[1];
        frontSprite.sprite = GC.hairList[hairID].mainLayer;
        backSprite.sprite = GC.hairList[hairID].hasSecondLayer ? GC.hairList[hairID].secondLayer : null;
        if (PT.currentPonyState.animalType == 0)
        {
            // Front hair draws at 10930: an ear or open eye set to 10931 or 10932 draws above it,
            // while 10920 and 10924 fall behind it.
            frontSprite.sortingOrder = 10930;
            if (GC.hairList[hairID].isOverlapping)
            {
                // For overlapping hair, isLeftSided true raises the left ear and left open eye
                // above the hair and keeps the right side behind, false does the reverse;
                // non-overlapping hair puts both sides behind.
                if (GC.hairList[hairID].isLeftSided)
                {
                    leftEar.GetComponent<SpriteRenderer>().sortingOrder = 10931;
                    rightEar.GetComponent<SpriteRenderer>().sortingOrder = 10920;
                    openedLeftRenderer.GetComponent<SpriteRenderer>().sortingOrder = 10932;
                    openedRightRenderer.GetComponent<SpriteRenderer>().sortingOrder = 10924;
                }
                else
                {
                    leftEar.GetComponent<SpriteRenderer>().sortingOrder = 10920;
                    rightEar.GetComponent<SpriteRenderer>().sortingOrder = 10931;
                    openedLeftRenderer.GetComponent<SpriteRenderer>().sortingOrder = 10924;
                    openedRightRenderer.GetComponent<SpriteRenderer>().sortingOrder = 10932;
                }
            }
            else
            {
                leftEar.GetComponent<SpriteRenderer>().sortingOrder = 10920;
                rightEar.GetComponent<SpriteRenderer>().sortingOrder = 10920;
                openedLeftRenderer.GetComponent<SpriteRenderer>().sortingOrder = 10924;
                openedRightRenderer.GetComponent<SpriteRenderer>().sortingOrder = 10924;
            }
        }
    }

    /// <summary>
    /// Starts the timed eating sequence; nextEatingState and endEatingState are scheduled by name
    /// through Invoke, so renaming them breaks the sequence.
    /// </summary>
    public void startEatingState()
    {
        isEating = true;
        eatingPhase = 0;
        Invoke("nextEatingState", 2.0f);
    }

    public void nextEatingState()
    {
        eatingPhase = 1;
        Invoke("endEatingState", 1.0f);
    }

    public void endEatingState()
    {
        isEating = false;
    }

    /// <summary>
    /// Event names are matched exactly; any other name, including the default "NULL", changes
    /// nothing.
    /// </summary>
    public void eventTrigger(string eventName = "NULL", float eventValue = 0.0f, string eventString = "")
    {
        if (eventName == "EAT")
        {
            //Max 100
            PT.currentPonyState.foodValue = Mathf.Min(PT.currentPonyState.foodValue + eventValue, 100.0f);
            // Food rises by eventValue and mood by a fixed 10, each capped at 100; e.g. food 95
            // with eventValue 20 ends at 100.
            PT.currentPonyState.moodValue = Mathf.Min(PT.currentPonyState.moodValue + 10.0f, 100.0f);
            if (soundList.chewSounds.Length > 0)
            {
                playSound(soundList.chewSounds[Random.Range(0, soundList.chewSounds.Length)]);
            }
        }
        // eventString names the cure; the whole branch, chew sound included, is skipped unless the
        // pony has a health component and a ponyCureList exists.
        if (eventName == "EAT_CURE")
        {
            if (PT.healthStatsComponent != null && FindObjectOfType<ponyCureList>() != null)
            {
                int duplicateID = 0;
                ponyCureList.CureProfile duplicateProfile = new ponyCureList.CureProfile();
                // When the pony already holds this cure, its amount goes up by one and the profile
                // is written back at the reported index; otherwise a fresh profile from
                // GetCureByName is appended. Either way cures are saved and updateInjures runs,
                // which can clear an injury whose required cure amount is now reached.
                if (FindObjectOfType<ponyCureList>().GetDuplicateCure(PT.healthStatsComponent.cureList, eventString, out duplicateID, out duplicateProfile))
                {
                    //Duplicate found
                    duplicateProfile.cureAmount += 1;
                    PT.healthStatsComponent.cureList[duplicateID] = duplicateProfile;
                    PT.healthStatsComponent.savePonyCures(PT.currentPonyState.idValue);
                    PT.healthStatsComponent.updateInjures(PT.currentPonyState.idValue);
                    if (FindObjectOfType<procedureRoomController>() != null)
                    {
                        FindObjectOfType<procedureRoomController>().updateCureList();
                    }
                }
                else
                {
                    //New mixture
                    PT.healthStatsComponent.cureList.Add(FindObjectOfType<ponyCureList>().GetCureByName(eventString));
                    PT.healthStatsComponent.savePonyCures(PT.currentPonyState.idValue);
                    PT.healthStatsComponent.updateInjures(PT.currentPonyState.idValue);
                    if (FindObjectOfType<procedureRoomController>() != null)
                    {
                        FindObjectOfType<procedureRoomController>().updateCureList();
                    }
                }
                if (soundList.chewSounds.Length > 0)
                {
                    playSound(soundList.chewSounds[Random.Range(0, soundList.chewSounds.Length)]);
                }
            }
        }
    }

    /// <summary>
    /// Hair colour goes to both hair layers, and body colour to the head, body and all four limbs;
    /// the eye renderers are optional and skipped when unset.
    /// </summary>
    private void setColor(ponyTransition PT)
    {
        frontHairRenderer.color = PT.currentPonyState.ponyHairColor;
        backHairRenderer.color = PT.currentPonyState.ponyHairColor;
        headRenderer.color = PT.currentPonyState.ponyBodyColor;
        if (leftEyeRenderer != null) { leftEyeRenderer.color = PT.currentPonyState.ponyEyesColor; }
        if (rightEyeRenderer != null) { rightEyeRenderer.color = PT.currentPonyState.ponyEyesColor; }
        bodyRenderer.color = PT.currentPonyState.ponyBodyColor;
        leftHandRenderer.color = PT.currentPonyState.ponyBodyColor;
        leftFootRenderer.color = PT.currentPonyState.ponyBodyColor;
        rightFootRenderer.color = PT.currentPonyState.ponyBodyColor;
        rightHandRenderer.color = PT.currentPonyState.ponyBodyColor;
    }
}
