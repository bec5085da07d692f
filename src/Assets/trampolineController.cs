/*
 * Launches a pony's Body Layer upward on contact, replacing its vertical velocity with 30 times
 * bounceCoeff while keeping horizontal speed (for example 45 at 1.5), and plays jumpSound when a
 * game controller exists.
 */
using UnityEngine;

public class trampolineController : MonoBehaviour
{
	public AudioClip jumpSound;
    gameController GC;
    public float bounceCoeff = 1;

    void Start()
    {
        GC = FindObjectOfType<gameController>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && collision.gameObject.name == "Body Layer")
        {
            Rigidbody2D ponyRigidBody = collision.gameObject.GetComponent<Rigidbody2D>();
            ponyRigidBody.velocity = new Vector2(ponyRigidBody.velocity.x, 30 * bounceCoeff);
            if (GC != null)
            {
				GC.SAC.playSound(jumpSound, false, false, false);
            }
        }
    }
}
