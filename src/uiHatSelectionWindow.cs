/*
 * Shows a row of buttons for the hats the player has unlocked and lets the player put one on the
 * current pony. A hat counts as unlocked when PlayerPrefs holds 1 under "hatState_" plus its
 * index. Button 0 is always shown as a fixed first option, and unlocked hats fill the later
 * buttons in list order, with the worn hat on the selected background. A click maps the sprite
 * back to a hat index, saves the pony state and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiHatSelectionWindow : MonoBehaviour {

    public ponyController PC;
    public gameController GC;

    public GameObject[] buttons;
    public Sprite normalBackground;
    public Sprite selectedBackground;

    public Sprite emptySprite;

    private void OnEnable()
    {
        drawButtons();
    }

    /// <summary>
    /// Does nothing until PC is set. buttons needs one more entry than the number of unlocked hats,
    /// and hat icons keep their button's size rather than being resized to the sprite.
    /// </summary>
    private void drawButtons()
    {
        if (PC == null)
        {
            return;
        }
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(false);
        }

        buttons[0].transform.GetChild(1).gameObject.SetActive(true);
        buttons[0].SetActive(true);
        int buttonPosition = 0;
        for (int i = 0; i < GC.hatList.Length; i++)
        {
            if (PlayerPrefs.GetInt("hatState_" + i, 0) == 1)
            {
                buttons[buttonPosition + 1].transform.GetChild(0).GetComponent<Image>().sprite = i == PC.currentPonyState.currentHat ? selectedBackground : normalBackground;
                buttons[buttonPosition + 1].transform.GetChild(1).GetComponent<Image>().sprite = GC.hatList[i].icon;
                buttons[buttonPosition + 1].transform.GetChild(1).gameObject.SetActive(true);
                buttons[buttonPosition + 1].SetActive(true);
                buttonPosition++;
            }
        }
    }

    /// <summary>
    /// Matching is by sprite reference. The last hatList entry whose icon equals the sprite wins,
    /// the empty sprite gives -1 and no match leaves 0.
    /// </summary>
    public void buttonClick(Image image)
    {
        int hat = 0;
        for (int i = 0; i < GC.hatList.Length; i++)
        {
            if (image.sprite == GC.hatList[i].icon)
            {
                hat = i;
            }
            else if (image.sprite == emptySprite)
            {
                hat = -1;
            }
        }
        PC.currentPonyState.currentHat = hat;
        PC.saveState(PC.currentPonyState.idValue);
        drawButtons();
    }

    public void closeClick()
    {
        gameObject.SetActive(false);
    }
}
