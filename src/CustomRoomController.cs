/*
 * Drives an editing panel for one pony's eye, hair and body colors and its hairstyle. init must
 * run first: it binds the pony controller, takes the hair renderers from its armature, copies the
 * stored colors and opens eye mode. setMode picks which of the three colors the CUIColorPicker
 * edits. Update and changeColor read the picker's swatch into that color and push all three colors
 * to the pony, while nextHair and prevHair step through the game controller's hair list via
 * setHairs. confirmClick writes the colors to PlayerPrefs, unlocks the camera and hands control
 * back to the main GUI layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class customRoomController : MonoBehaviour
{
    /// <summary>
    /// Front and back hair renderers; init replaces the Inspector values with the renderers of the
    /// pony armature's hair and hairBack objects.
    /// </summary>
    public SpriteRenderer mainHairLayer, secondHairLayer;
    /// <summary>
    /// Working colors; init overwrites them from the pony's state, so these initializers only
    /// matter before init runs.
    /// </summary>
    public Color32 eyesColor = new Color32(255,0,0,255);
    public Color32 bodyColor = new Color32(255,255,0,255);
    public Color32 hairColor = new Color32(255,0,0,255);
    
    public Button eyesButton, bodyButton, hairButton;

    public GameObject hairSelectorObject;
    
    /// <summary>
    /// Color the picker edits: 0 eyes, 1 hair, 2 body. Any other value makes the switches in
    /// setMode, changeColor and Update do nothing.
    /// </summary>
    private int colorMode = 0;

    public int currentPonyID = 0;
    public GameObject mainGUILayer;
    /// <summary>
    /// The picked color is read from the Image on this picker's first child, not from its Color
    /// property.
    /// </summary>
    public CUIColorPicker CCP;

    private ponyController PC;
    private gameController GC;

    /// <summary>
    /// isLeftSide mirrors the panel's first child with flip(-1); otherwise it gets flip(1).
    /// </summary>
    public void init(ponyController ponyC, bool isLeftSide)
    {
        GC = FindObjectOfType<gameController>();
        this.PC = ponyC;
        this.mainHairLayer = this.PC.armature.hair.GetComponent<SpriteRenderer>();
        this.secondHairLayer = this.PC.armature.hairBack.GetComponent<SpriteRenderer>();
        this.eyesColor = this.PC.currentPonyState.ponyEyesColor;
        this.bodyColor = this.PC.currentPonyState.ponyBodyColor;
        this.hairColor = this.PC.currentPonyState.ponyHairColor;
        // Runs before the mirror and button setup, so the picker already shows the eye color and
        // the hair selector is hidden.
        setMode(0);
        if (isLeftSide)
        {
            transform.GetChild(0).GetComponent<uiMirrorGUI>().flip(-1);
        } else
        {
            transform.GetChild(0).GetComponent<uiMirrorGUI>().flip(1);
        }
        if (PC != null)
        {
            currentPonyID = this.PC.currentPonyState.idValue;
            // Hair sprites are applied only for animalType 0.
            if (this.PC.currentPonyState.animalType == 0)
            {
               setHairs(PC.currentPonyState.currentHair, ref secondHairLayer, ref mainHairLayer);
            }
            // Type 0 enables both the hair and body buttons, type 1 disables both, and any other
            // type enables body only.
            hairButton.interactable = this.PC.currentPonyState.animalType == 0;
            bodyButton.interactable = this.PC.currentPonyState.animalType != 1;
        }
    }

    /// <summary>
    /// Applies entry hairID of GC.hairList to the two renderers: index 0 of uiOffset and uiScale
    /// belongs to the front sprite, index 1 to the back. A style without a second layer leaves the
    /// back renderer empty. hairID must be a valid index into hairList.
    /// </summary>
    public void setHairs(int hairID, ref SpriteRenderer backSprite, ref SpriteRenderer frontSprite)
    {

        frontSprite.transform.localPosition = GC.hairList[hairID].uiOffset[0];
        backSprite.transform.localPosition = GC.hairList[hairID].uiOffset[1];
        frontSprite.transform.localScale = GC.hairList[hairID].uiScale[0];
        backSprite.transform.localScale = GC.hairList[hairID].uiScale[1];
        frontSprite.sprite = GC.hairList[hairID].mainLayer;
        backSprite.sprite = (GC.hairList[hairID].hasSecondLayer) ? GC.hairList[hairID].secondLayer : null;
        // For animalType 0 the front hair sits at sorting order 15084, and the ears and eye blinks
        // are ranked around it.
        if (PC != null && PC.currentPonyState.animalType == 0)
        {
            frontSprite.sortingOrder = 15084;
            // An overlapping left-sided style puts the left ear (15085) and left blink (15086)
            // above the hair and keeps the right pair below it at 15081 and 15082. A right-sided
            // style swaps the two sides.
            if (GC.hairList[hairID].isOverlapping)
            {
                if (GC.hairList[hairID].isLeftSided)
                {
                    PC.armature.leftEar.GetComponent<SpriteRenderer>().sortingOrder = 15085;
                    PC.armature.rightEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                    PC.armature.leftEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15086;
                    PC.armature.rightEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
                }
                else
                {
                    PC.armature.leftEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                    PC.armature.rightEar.GetComponent<SpriteRenderer>().sortingOrder = 15085;
                    PC.armature.leftEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
                    PC.armature.rightEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15086;
                }
            }
            else
            {
                // Non-overlapping styles keep both ears and both blinks under the hair.
                PC.armature.leftEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                PC.armature.rightEar.GetComponent<SpriteRenderer>().sortingOrder = 15081;
                PC.armature.leftEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
                PC.armature.rightEyeBlink.GetComponent<SpriteRenderer>().sortingOrder = 15082;
            }
        }

        // Persists the pony's currentHair under a per-pony key, for example currentHair_3 for pony
        // 3.
        PlayerPrefs.SetInt(string.Format("currentHair_{0}", PC.currentPonyState.idValue), PC.currentPonyState.currentHair);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves the red, green and blue of each color as separate ints keyed by pony id, for example
    /// ponyBodyColor_g_2; alpha is not stored.
    /// </summary>
    private void setPonyColor(int ponyID)
    {
        PlayerPrefs.SetInt(string.Format("ponyHairColor_r_{0}", ponyID), hairColor.r);
        PlayerPrefs.SetInt(string.Format("ponyHairColor_g_{0}", ponyID), hairColor.g);
        PlayerPrefs.SetInt(string.Format("ponyHairColor_b_{0}", ponyID), hairColor.b);

        PlayerPrefs.SetInt(string.Format("ponyEyesColor_r_{0}", ponyID), eyesColor.r);
        PlayerPrefs.SetInt(string.Format("ponyEyesColor_g_{0}", ponyID), eyesColor.g);
        PlayerPrefs.SetInt(string.Format("ponyEyesColor_b_{0}", ponyID), eyesColor.b);

        PlayerPrefs.SetInt(string.Format("ponyBodyColor_r_{0}", ponyID), bodyColor.r);
        PlayerPrefs.SetInt(string.Format("ponyBodyColor_g_{0}", ponyID), bodyColor.g);
        PlayerPrefs.SetInt(string.Format("ponyBodyColor_b_{0}", ponyID), bodyColor.b);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the hair selector and sets its fourth child's text to a 1-based position: currentHair
    /// 0 of 12 styles reads 1/12.
    /// </summary>
    private void activateHairBlock()
    {
        hairSelectorObject.SetActive(true);
        hairSelectorObject.transform.GetChild(3).GetComponent<Text>().text = string.Format("{0}/{1}", PC.currentPonyState.currentHair + 1, GC.hairList.Length);
    }

    /// <summary>
    /// Clamps rather than wraps: with 12 styles at index 11, Clamp(12, 0, 11) stays 11. The label
    /// is refreshed before setHairs applies the sprites.
    /// </summary>
    public void nextHair()
    {
        PC.currentPonyState.currentHair = Mathf.Clamp(PC.currentPonyState.currentHair + 1, 0, GC.hairList.Length - 1);
        hairSelectorObject.transform.GetChild(3).GetComponent<Text>().text = string.Format("{0}/{1}", PC.currentPonyState.currentHair + 1, GC.hairList.Length);
        setHairs(PC.currentPonyState.currentHair, ref secondHairLayer, ref mainHairLayer);
    }

    /// <summary>
    /// Mirror of nextHair; at index 0 the index stays 0.
    /// </summary>
    public void prevHair()
    {
        PC.currentPonyState.currentHair = Mathf.Clamp(PC.currentPonyState.currentHair - 1, 0, GC.hairList.Length - 1);
        hairSelectorObject.transform.GetChild(3).GetComponent<Text>().text = string.Format("{0}/{1}", PC.currentPonyState.currentHair + 1, GC.hairList.Length);
        setHairs(PC.currentPonyState.currentHair, ref secondHairLayer, ref mainHairLayer);
    }

    /// <summary>
    /// Eyes are always randomized. Hair is randomized only for animalType 0 and body unless
    /// animalType is 1; otherwise those colors become white (255,255,255). Alpha is left unchanged.
    /// </summary>
    public void randomColor()
    {
        eyesColor.r = (byte)UnityEngine.Random.Range(0, 255);
        eyesColor.g = (byte)UnityEngine.Random.Range(0, 255);
        eyesColor.b = (byte)UnityEngine.Random.Range(0, 255);

        hairColor.r = PC.currentPonyState.animalType == 0 ? (byte)UnityEngine.Random.Range(0, 255): (byte)255;
        hairColor.g = PC.currentPonyState.animalType == 0 ? (byte)UnityEngine.Random.Range(0, 255): (byte)255;
        hairColor.b = PC.currentPonyState.animalType == 0 ? (byte)UnityEngine.Random.Range(0, 255): (byte)255;

        bodyColor.r = PC.currentPonyState.animalType != 1 ? (byte)UnityEngine.Random.Range(0, 255): (byte)255;
        bodyColor.g = PC.currentPonyState.animalType != 1 ? (byte)UnityEngine.Random.Range(0, 255): (byte)255;
        bodyColor.b = PC.currentPonyState.animalType != 1 ? (byte)UnityEngine.Random.Range(0, 255): (byte)255;

        // Reloads the active color into the picker and re-applies all three colors to the pony.
        setMode(colorMode);
    }

    /// <summary>
    /// Reads the picker swatch into the active color slot and applies all three colors to the pony,
    /// the same work Update does each frame.
    /// </summary>
    public void changeColor()
    {
        switch (colorMode)
        {
            case 0:
                this.eyesColor = this.CCP.transform.GetChild(0).GetComponent<Image>().color;
                break;
            case 1:
                this.hairColor = this.CCP.transform.GetChild(0).GetComponent<Image>().color;
                break;
            case 2:
                this.bodyColor = this.CCP.transform.GetChild(0).GetComponent<Image>().color;
                break;
        }
        PC.setColor(this.hairColor, this.bodyColor, this.eyesColor);
    }

    /// <summary>
    /// The picker is loaded from the stored color before the pony is repainted, so switching modes
    /// does not carry the previous mode's color over.
    /// </summary>
    public void setMode(int newMode)
    {
        colorMode = newMode;
        switch (colorMode)
        {
            case 0:
                this.CCP.Color = this.eyesColor;
                break;
            case 1:
                this.CCP.Color = this.hairColor;
                break;
            case 2:
                this.CCP.Color = this.bodyColor;
                break;
        }
        PC.setColor(this.hairColor, this.bodyColor, this.eyesColor);
        // The hair selector is visible only in hair mode.
        if (newMode == 1)
        {
            activateHairBlock();
        } else
        {
            hairSelectorObject.SetActive(false);
        }
    }

    /// <summary>
    /// Colors are saved under the pony's idValue; each setHairs call has already saved the hair
    /// index. The panel then deactivates itself and the main GUI layer comes back.
    /// </summary>
    public void confirmClick()
    {
        var CC = FindObjectOfType<cameraController>();
        if(CC != null)
        {
            CC.isLocked = false;
        }
        setPonyColor(PC.currentPonyState.idValue);
        mainGUILayer.SetActive(true);
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the picker swatch into the active color every frame, so the pony previews edits
        // live.
        switch (colorMode)
        {
            case 0:
                this.eyesColor = this.CCP.transform.GetChild(0).GetComponent<Image>().color;
                break;
            case 1:
                this.hairColor = this.CCP.transform.GetChild(0).GetComponent<Image>().color;
                break;
            case 2:
                this.bodyColor = this.CCP.transform.GetChild(0).GetComponent<Image>().color;
                break;
        }
        PC.setColor(this.hairColor, this.bodyColor, this.eyesColor);
    }
}
