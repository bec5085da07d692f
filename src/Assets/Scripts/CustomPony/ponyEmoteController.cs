/*
 * Drives a pony's mouth animation and eye blinks from its ponyController state, which must be on
 * the same object. Each frame Update may trigger a blink, then chooses a mouth emote. Eating takes
 * precedence: phase 0 uses MOUTH_IDLE_EATFOOD and any other phase uses MOUTH_IDLE_EATFOODEND.
 * Otherwise, a mood above 25 is happy and a mood at or below 25 is sad. setEmote runs only when
 * the chosen name differs from the current one, so the animator is not reassigned every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ponyEmoteController : MonoBehaviour
{
    [System.Serializable]
    public struct ponyEmote
    {
        public string name;
        public RuntimeAnimatorController animation;
        public bool coloredTexture;
    }

    [System.Serializable]
    public struct ponyEmoteList
    {
        public ponyEmote[] emotes;

        /// <summary>
        /// Falls back to the first emote when no name matches. An empty emotes array throws here.
        /// </summary>
        public ponyEmote getInstanceByName(string name)
        {
            for (int i = 0; i < emotes.Length; i++)
            {
                if (emotes[i].name == name) return emotes[i];
            }
            return emotes[0];
        }

        public RuntimeAnimatorController getAnimByName(string name)
        {
            for (int i = 0; i < emotes.Length; i++)
            {
                if (emotes[i].name == name) return emotes[i].animation;
            }
            // Unlike getInstanceByName, a miss here returns null rather than a fallback.
            return null;
        }
    }

    public ponyEmoteList emoteList;
    ponyEmote currentEmote;

    public Animator mouthAnimator;

    public GameObject leftEye;

    public GameObject rightEye;

    ponyController PC;

    // Start is called before the first frame update
    void Start()
    {
        PC = transform.GetComponent<ponyController>();
    }

    public void setEmote(string emote)
    {
        currentEmote = emoteList.getInstanceByName(emote);

        // Colored emotes take the pony's body color, and the others are drawn untinted white.
        mouthAnimator.transform.GetComponent<SpriteRenderer>().color = currentEmote.coloredTexture ? PC.currentPonyState.ponyBodyColor : new Color32(255, 255, 255, 255);
        mouthAnimator.runtimeAnimatorController = currentEmote.animation;
        // Speed is restored to 1 because freezeEmote may have set it to 0.
        mouthAnimator.speed = 1f;
    }

    public void freezeEmote()
    {
        mouthAnimator.GetComponent<Animator>().speed = 0f;
    }

    public void eyeBlink()
    {
        // No blink while the pony is dead or when the active scene is
        // "Construction_OperationRoom".
        if (PC.currentPonyState.isDead()) return;
        if (SceneManager.GetActiveScene().name == "Construction_OperationRoom") return;

        // Only sets animEnabled on each eye's Animator; nothing in this class clears it.
        if (!leftEye.GetComponent<Animator>().GetBool("animEnabled"))
        {
            leftEye.GetComponent<Animator>().SetBool("animEnabled", true);
        }

        if (!rightEye.GetComponent<Animator>().GetBool("animEnabled"))
        {
            rightEye.GetComponent<Animator>().SetBool("animEnabled", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The integer range is 0 to 127, so the chance is 3 in 128, about 2.3% per frame, or
        // roughly 1.4 blink attempts per second at 60 frames per second.
        int blinkChance = Random.Range(0, 128);

        if (blinkChance < 3)
        {
            eyeBlink();
        }

        // The blink check runs before this guard, so blinking still works with no emotes
        // configured.
        if (emoteList.emotes.Length == 0) return;

        if (PC != null)
        {
            if (PC.isEating)
            {
                if (PC.eatingPhase == 0)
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
            else
            if (PC.currentPonyState.moodValue > 25.0f)
            {
                if (currentEmote.name != "MOUTH_IDLE_HAPPY")
                {
                    setEmote("MOUTH_IDLE_HAPPY");
                }
            }
            else
            if (PC.currentPonyState.moodValue <= 25.0f)
            {
                if (currentEmote.name != "MOUTH_IDLE_SAD")
                {
                    setEmote("MOUTH_IDLE_SAD");
                }
            }
        }
    }
}
