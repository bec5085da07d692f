/*
 * Each frame, switches a monitor's heart and state line sprites to the death or alive set, based
 * on the ponyTransition found at Start; each array needs two sprites.
 */
using UnityEngine;

public class surgeryMachine : MonoBehaviour
{

    public Sprite[] aliveLineSprites;
    public Sprite[] deathLineSprites;
    public SpriteRenderer heartLineRenderer;
    public SpriteRenderer stateLineRenderer;
    ponyTransition PTC;

    void Start()
    {
        PTC = FindObjectOfType<ponyTransition>();
    }

    void Update()
    {
        // If none was found at Start, the monitor never updates.
        if (PTC == null)
        {
            return;
        }

        if (PTC.currentPonyState.isDead())
        {
            heartLineRenderer.sprite = deathLineSprites[0];
            stateLineRenderer.sprite = deathLineSprites[1];
        }
        else
        {
            heartLineRenderer.sprite = aliveLineSprites[0];
            stateLineRenderer.sprite = aliveLineSprites[1];
        }
    }
}
