/*
 * Drives a laying animal's mouth and body animators and its eye blinks from the game state. Each
 * frame Update may trigger a blink. When a ponyTransition and a layingPonyController exist, it
 * then picks a mouth emote by name: wait-for-food while the gameController's uiObjectHandler is
 * set, happy or sad by mood otherwise, and eat or eat-end while eating. setEmote looks the name up
 * in emoteList, tints the mouth and swaps the animator controllers. It is only called when the
 * name differs from currentEmote, so the controllers are not reset every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class layingPonyEmoteController : MonoBehaviour
{
    public bool isTrunkated;
    [System.Serializable]
    public struct ponyEmote
    {
        public string name;
        public RuntimeAnimatorController animation;
        public bool coloredTexture;
        public bool hasBodyAnimation;
        public RuntimeAnimatorController bodyAnimation;
    }
    [System.Serializable]
    public struct ponyEmoteList
    {
        public ponyEmote[] emotes;
        /// <summary>
        /// Linear search by name; an unknown name returns the first emote, so emotes must not be
        /// empty.
        /// </summary>
        public ponyEmote getInstanceByName(string name)
        {
            for (int i = 0; i < emotes.Length; i++)
            {
                if (emotes[i].name == name)
                {
                    return emotes[i];
                }
            }
            return emotes[0];
        }
        /// <summary>
        /// Unlike getInstanceByName, an unknown name here yields null.
        /// </summary>
        public RuntimeAnimatorController getAnimByName(string name)
        {
            for (int i = 0; i < emotes.Length; i++)
            {
                if (emotes[i].name == name)
                {
                    return emotes[i].animation;
                }
            }
            return null;
        }
    }
    public ponyEmoteList emoteList;
    private ponyEmote currentEmote;
    public Animator mouthAnimator;
    public Animator bodyAnimator;
    public RuntimeAnimatorController defaultBodyAnimation;
    public GameObject leftEye;
    public GameObject rightEye;
    private ponyTransition PTC;
    private gameController GC;
    public bool disableBlinking = false;
    void OnEnable()
    {
        GC = FindObjectOfType<gameController>();
        // Truncated instances skip the ponyTransition lookup, so PTC stays null and both setEmote
        // and the emote choice in Update do nothing.
        if (isTrunkated == false)
        {
            PTC = FindObjectOfType<ponyTransition>();
        }
        // The three color-layer objects keep their Animator as it is; every other object has its
        // own Animator turned off in the operation room scene and on elsewhere.
        if (gameObject.name != "Laying Pony Color" && gameObject.name != "Laying Pig Color" && gameObject.name != "Laying Cat Color")
        {
            transform.GetComponent<Animator>().enabled = SceneManager.GetActiveScene().name != "Construction_OperationRoom";
        }
    }
    //emotion controller
    public void setEmote(string emote)
    {
        if (PTC == null) { return; }
        currentEmote = emoteList.getInstanceByName(emote);
        // animalType 1 always gets a white mouth; other types take the body color only for emotes
        // marked coloredTexture.
        if (PTC.currentPonyState.animalType != 1)
        {
            mouthAnimator.transform.GetComponent<SpriteRenderer>().color = currentEmote.coloredTexture ? (Color)PTC.currentPonyState.ponyBodyColor : new Color32(255, 255, 255, 255);
        }
        else
        {
            mouthAnimator.transform.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        }
        mouthAnimator.runtimeAnimatorController = currentEmote.animation;
        // Restores normal speed in case freezeEmote left it at 0.
        mouthAnimator.speed = 1f;
        bodyAnimator.runtimeAnimatorController = currentEmote.hasBodyAnimation ? currentEmote.bodyAnimation : defaultBodyAnimation;
    }
    public void freezeEmote()
    {
        // Pauses the mouth animation on its current frame until the next setEmote.
        mouthAnimator.GetComponent<Animator>().speed = 0f;
    }
    //Eye Blink controller
    public void eyeBlink()
    {
        if (disableBlinking == true) { return; }
        if (SceneManager.GetActiveScene().name == "Construction_OperationRoom") { return; }
        // Blinking only sets animEnabled to true; this method never sets it back to false.
        if (leftEye != null && rightEye != null)
        {
            if (leftEye.GetComponent<Animator>().GetBool("animEnabled") == false)
            {
                leftEye.GetComponent<Animator>().SetBool("animEnabled", true);
            }
            if (rightEye.GetComponent<Animator>().GetBool("animEnabled") == false)
            {
                rightEye.GetComponent<Animator>().SetBool("animEnabled", true);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Random.Range(0, 128) returns 0 to 127, so about 3 frames in 128 (about 2.3%) try a
        // blink.
        if (Random.Range(0, 128) < 3)
        {
            eyeBlink();
        }
        // Stops before choosing emotes when the list is empty, since getInstanceByName would index
        // emotes[0].
        if (emoteList.emotes.Length == 0) { return; }
        if (PTC != null)
        {
            layingPonyController LPC = FindObjectOfType<layingPonyController>();
            if (LPC != null)
            {
                if (LPC.isEating == false)
                {
                    if (GC.uiObjectHandler == true)
                    {
                        if (currentEmote.name != "MOUTH_IDLE_WAITFOOD")
                        {
                            setEmote("MOUTH_IDLE_WAITFOOD");
                        }
                        else
                        {
                            // Once the wait-food emote is showing, a random waiting sound plays
                            // whenever the emitter is idle.
                            if (LPC.soundEmitter.isPlayed() == false && LPC.soundList.waitingFoodSounds.Length > 0)
                            {
                                int id = Random.Range(0, LPC.soundList.waitingFoodSounds.Length);
                                Debug.Log($"Sound #:{id}");
                                LPC.playSound(LPC.soundList.waitingFoodSounds[id], false, false, true);
                            }
                        }
                    }
                    else
                    {
                        // Mood above 25 picks happy and 25 or below picks sad; for example, mood
                        // 25 gives sad and 25.5 gives happy.
                        if (PTC.currentPonyState.moodValue > 25 && currentEmote.name != "MOUTH_IDLE_HAPPY")
                        {
                            setEmote("MOUTH_IDLE_HAPPY");
                        }
                        else
                        {
                            if (PTC.currentPonyState.moodValue <= 25 && currentEmote.name != "MOUTH_IDLE_SAD")
                            {
                                setEmote("MOUTH_IDLE_SAD");
                            }
                        }
                    }
                }
                else
                {

                    // eatingPhase 0 shows the eating mouth; any other phase shows the
                    // end-of-eating mouth.
                    if (LPC.eatingPhase == 0)
                    {
                        if (currentEmote.name != "MOUTH_IDLE_EATFOOD")
                        {
                            setEmote("MOUTH_IDLE_EATFOOD");
                        }
                    }
                    else
                    {
                        if (currentEmote.name != "MOUTH_IDLE_EATFOODEND")
                        {
                            setEmote("MOUTH_IDLE_EATFOODEND");
                        }
                    }
                }
            }
        }
    }
}
