/*
 * Swings the object back and forth about its z axis between two angle limits. Start applies an
 * initial tilt, then each Update picks a direction from the current angle and rotates one fixed
 * step.
 */
using UnityEngine;

public class iconRotator : MonoBehaviour {
    public bool invertRotation;
          
    public float startRotation = 5;
    public float minRotationLimit = 5;
    public float maxRotationLimit = 90;
    public float rotationSpeed = 2.5f;   
    
    private bool forwardRotation = true;   
    
    private void Start()
    {
	    transform.Rotate(0, 0, invertRotation ? -startRotation : startRotation);
    }
    
    private void Update()
    {        
        if(invertRotation)
        {
            // Unity reports eulerAngles.z as 0 to 360, so a negative tilt of 5 reads as 355; 360
            // minus that gives 5, which reaches minRotationLimit and swings outward.
            if (360 - transform.rotation.eulerAngles.z >= maxRotationLimit)
            {
                forwardRotation = true;
            }
            if (360 - transform.rotation.eulerAngles.z <= minRotationLimit)
            {
                forwardRotation = false;
            }
        }
        else
        {
            if (transform.rotation.eulerAngles.z >= maxRotationLimit)
            {
                forwardRotation = false;
            }
            if (transform.rotation.eulerAngles.z <= minRotationLimit)
            {
                forwardRotation = true;
            }
        }
        
        // Each step is per frame, not scaled by time, so swing speed follows frame rate.
        if (forwardRotation)
        {
            transform.Rotate(0, 0, rotationSpeed);
        } 
        else
        {
            transform.Rotate(0, 0, -rotationSpeed);
        }
        
    }
}
