/*
 * Cloth picker window that rebuilds its buttons each time it is enabled and after every pick.
 * Clicking a button maps its icon sprite back to a cloth index, stores that index on the pony and
 * saves the pony's state.
 */
using UnityEngine;
using UnityEngine.UI;
public class uiClothSelectionWindow : MonoBehaviour
{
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

    void drawButtons()
    {
        if (PC == null) { return; }
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(false);
        }
        // Button 0 is always shown, and owned clothes fill the buttons from index 1 in list order.
        // If only clothState_1 and clothState_4 are 1, buttons 1 and 2 show clothes 1 and 4, and
        // the worn one gets the selected background.
        buttons[0].transform.GetChild(1).gameObject.SetActive(true);
        buttons[0].SetActive(true);
        int buttonPosition = 0;
        for (int i = 0; i < GC.clothList.Length; i++)
        {
            if (PlayerPrefs.GetInt($"clothState_{i}", 0) == 1)
            {
                buttons[buttonPosition + 1].transform.GetChild(0).GetComponent<Image>().sprite = i == PC.currentPonyState.currentCloth ? selectedBackground : normalBackground;
                buttons[buttonPosition + 1].transform.GetChild(1).GetComponent<Image>().sprite = GC.clothList[i].icon;
                buttons[buttonPosition + 1].transform.GetChild(1).gameObject.SetActive(true);
                buttons[buttonPosition + 1].SetActive(true);
                buttonPosition++;
            }
        }
    }

    public void buttonClick(Image image)
    {
        // The last cloth whose icon equals the sprite wins, and the empty sprite gives -1. A
        // sprite that matches nothing leaves 0, as does an empty clothList.
        int cloth = 0;
        for (int i = 0; i < GC.clothList.Length; i++)
        {
            if (image.sprite == GC.clothList[i].icon)
            {
                cloth = i;
            }
            else
            {
                if (image.sprite == emptySprite)
                {
                    cloth = -1;
                }
            }
        }
        PC.currentPonyState.currentCloth = cloth;
        PC.saveState(PC.currentPonyState.idValue);
        drawButtons();
    }

    public void closeClick()
    {
        gameObject.SetActive(false);
    }
}
