/*
 * Destroys its object once the attached particle system's main duration has passed since Start.
 */
using UnityEngine;

public class particleDestroyer : MonoBehaviour
{
    private float startTime;

    private void Start() {
        startTime = Time.time;
    }

    void Update() {
        if(Time.time - startTime >= GetComponent<ParticleSystem>().main.duration)
            Destroy(gameObject);
    }
}
