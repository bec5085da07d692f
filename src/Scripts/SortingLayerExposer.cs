using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour
{
    /// <summary>
    /// Sets the sort order for the renderer on the game object.
    /// </summary>
    public int SortingOrder;
    /// <summary>
    /// Sets the sorting layer name on the game object's renderer.
    /// </summary>
    public string SortingLayerName = "Default";

    /// <summary>
    /// Sorting layer and order are reapplied every frame, in edit mode too, so inspector changes
    /// show at once. A MeshRenderer is required.
    /// </summary>
    void Update()
    {
        gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
        gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }
}
