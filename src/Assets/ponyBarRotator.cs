using UnityEngine;

public class ponyBarRotator : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Zeroes the raw quaternion z, not the Euler z angle, every frame.
        gameObject.transform.rotation = new Quaternion(gameObject.transform.rotation.x, gameObject.transform.rotation.y, 0, gameObject.transform.rotation.w);
    }
}
