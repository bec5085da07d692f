/*
 * Sets the start colour of every ParticleSystem in the scene, not only this object's own.
 */
using UnityEngine;

public class woodChunksController : MonoBehaviour
{
    public void setParticleColor(Color color)
    {
        var particles = FindObjectsOfType<ParticleSystem>();

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].startColor = color;
        }
    }
}
