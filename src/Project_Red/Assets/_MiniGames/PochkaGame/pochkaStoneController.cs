/*
 * Controls one stone in the mini-game. While it is inside the trigger named "Stone Collision", it
 * registers itself as the mini-game's collisionObject. A stone that is not hit removes itself
 * after three seconds without effects, while a hit stone plays a random death sound and leaves a
 * small particle burst.
 */
using UnityEngine;

public class pochkaStoneController : MonoBehaviour
{
    public GameObject particlePrefab;
    public AudioClip[] deathSounds;

    private pochkaMiniGame PMG;
    private bool spawnParticle;
    private gameController GC;

    private void Start()
    {
        GC = FindObjectOfType<gameController>();
        PMG = FindObjectOfType<pochkaMiniGame>();
        // Stones that are never hit disappear after 3 seconds; spawnParticle stays false, so
        // OnDestroy then does nothing.
        Destroy(gameObject, 3f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Stone Collision" && PMG != null)
        {
            PMG.collisionObject = this.gameObject;
        }
    }

    public void DestroyStone()
    {
        spawnParticle = true;
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (spawnParticle)
        {
            int soundIndex = Random.Range(0, deathSounds.Length);
            if (PMG != null)
            {
                // Random.Range with ints excludes the upper bound, so soundIndex is always a valid
                // deathSounds index when the array is not empty.
                PMG.transform.GetComponent<audioController>().playSound(deathSounds[soundIndex]);
            }
            GameObject particle = Instantiate(particlePrefab, transform.position, particlePrefab.transform.rotation);
            // The burst keeps the stone's parent and is scaled to 0.25, with its first child at
            // 0.2.
            particle.transform.SetParent(transform.parent);
            particle.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            particle.transform.GetChild(0).localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // It only clears the reference if it still points to this stone, so a newer stone that has
        // entered is kept.
        if (collision.gameObject.name == "Stone Collision" && PMG != null && PMG.collisionObject == this.gameObject)
        {
            PMG.collisionObject = null;
        }
    }
}
