/*
 * Shows only the prefab whose index matches the transferred animalType and hides the rest.
 */
using UnityEngine;

public class layingPonySelector : MonoBehaviour
{
    public GameObject[] prefabs;
    ponyTransition PTC;
    // Start is called before the first frame update
    void Start()
    {
        PTC = FindObjectOfType<ponyTransition>();
        if (PTC != null)
        {
            setPrefab(PTC.currentPonyState.animalType);
        }
    }
    public void setPrefab(int ID)
    {
        // IDs above the array length are ignored; an ID equal to the length hides every prefab.
        if (prefabs.Length < ID) { return; }
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetActive(i == ID);
        }
    }
}
