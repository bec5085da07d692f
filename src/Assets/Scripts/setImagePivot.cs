using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode too. It needs an Image that has a sprite assigned.
/// </summary>
[ExecuteInEditMode]
public class setImagePivot : MonoBehaviour {
    // Use this for initialization
    void Awake() {
        Vector2 imageSize = GetComponent<Image>().sprite.rect.size; // your image size
        Vector2 imagePivot = GetComponent<Image>().sprite.pivot; // your image pivot

        // A sprite pivot in pixels becomes a 0–1 fraction. For example, (32,16) on a 64x64 sprite
        // gives (0.5,0.25).
        Vector2 resultPivot = new Vector2(imagePivot.x / imageSize.x, imagePivot.y / imageSize.y); // convert pivot to 0 - 1 range

        GetComponent<RectTransform>().pivot = resultPivot; // set the pivot
    }
}
