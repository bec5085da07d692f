/*
 * Marks any pony with a ponyAI that touches this object as being in a custom SittingOnChair event,
 * and clears isCustomEvent when contact ends while leaving the state value as it is.
 */
using UnityEngine;

public class gorkaController : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.GetComponent<ponyAI>() != null)
        {
            collision.transform.GetComponent<ponyAI>().customAIState = ponyAI.AIStateList.SittingOnChair;
            collision.transform.GetComponent<ponyAI>().isCustomEvent = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.transform.GetComponent<ponyAI>() != null)
        {
            collision.transform.GetComponent<ponyAI>().customAIState = ponyAI.AIStateList.SittingOnChair;
            collision.transform.GetComponent<ponyAI>().isCustomEvent = false;
        }
    }
}
