/*
 * Each frame, copies the main layer's world position, rotation and color onto every object in
 * syncLayers, with each part gated by its own flag. Color comes from an Image when uiObject is
 * set, from the MeshRenderer material when isMaterialColor is set, and from a SpriteRenderer
 * otherwise. The same component type is read on mainLayer and written on each sync layer, so every
 * object must carry that component.
 */
using UnityEngine;
using UnityEngine.UI;
public class SyncLayerPosition : MonoBehaviour
{
    public GameObject mainLayer;
    public GameObject[] syncLayers;
    public bool syncPosition = true;
    public bool syncRotation = true;
    public bool syncColor;
    public bool isMaterialColor;
    public bool uiObject;
    // Update is called once per frame
    void Update()
    {
        if (syncLayers.Length > 0)
        {
            for (int i = 0; i < syncLayers.Length; i++)
            {
                if (syncPosition == true)
                {
                    syncLayers[i].transform.position = mainLayer.transform.position;
                }
                if (syncRotation == true)
                {
                    syncLayers[i].transform.rotation = mainLayer.transform.rotation;
                }
                if (syncColor == true)
                {
                    if (uiObject == true)
                    {
                        syncLayers[i].GetComponent<Image>().color = mainLayer.GetComponent<Image>().color;
                    }
                    else
                    {
                        if (isMaterialColor)
                        {
                            // Reading renderer.material gives each renderer its own material
                            // instance, so this color change does not spread to other objects that
                            // share the original material.
                            syncLayers[i].GetComponent<MeshRenderer>().material.color = mainLayer.GetComponent<MeshRenderer>().material.color;
                        }
                        else
                        {
                            syncLayers[i].GetComponent<SpriteRenderer>().color = mainLayer.GetComponent<SpriteRenderer>().color;
                        }
                    }
                }
            }
        }
    }
}
