/*
 * On Start, records each renderer's sorting order and shifts every renderer by 100 times the
 * parent pony's idValue, so ponies draw in separate order bands. For example, idValue 2 turns
 * order 5 into 205.
 */
using System.Collections.Generic;
using UnityEngine;

public class ponySortingController : MonoBehaviour
{
    public SpriteRenderer[] ponyRenderers;
    public List<int> ponyRenderOrders;
    // Start is called before the first frame update
    void Start()
    {
        ponyController PC = transform.parent.GetComponent<ponyController>();
        getSortingDefaults();
        setOffsetSorting(100 * PC.currentPonyState.idValue);
    }
    public void setOffsetSorting(int orderOffset)
    {
        for (int i = 0; i < ponyRenderers.Length; i++)
        {
            ponyRenderers[i].sortingOrder = ponyRenderOrders[i] + orderOffset;
        }
    }

    public void getSortingDefaults()
    {
        // Calling this after an offset has been applied captures the offset orders as the new
        // defaults.
        ponyRenderOrders = new List<int>();
        for (int i = 0; i < ponyRenderers.Length; i++)
        {
            ponyRenderOrders.Add(ponyRenderers[i].sortingOrder);
        }
    }
}
