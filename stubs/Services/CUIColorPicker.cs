// Stand-in for the CUIColorPicker colour-picker asset: the picked colour is shown by the Image of its first child.
using UnityEngine;
using UnityEngine.UI;

public class CUIColorPicker : MonoBehaviour {
    public Color Color {
        get { return transform.GetChild(0).GetComponent<Image>().color; }
        set { transform.GetChild(0).GetComponent<Image>().color = value; }
    }
}
