/*
 * Static helpers for the angle of the line from vec1 to vec2 against the x axis, ignoring z; e.g.
 * (0,0) to (0,1) gives π/2 radians, 90 degrees.
 */
using UnityEngine;

public class Mathf2 : MonoBehaviour {
    public static float AngleInRad(Vector3 vec1, Vector3 vec2) {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }
 
    public static float AngleInRad(Vector2 vec1, Vector2 vec2) {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }
 
 
    public static float AngleInDeg(Vector3 vec1, Vector3 vec2) {
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }
 
    public static float AngleInDeg(Vector2 vec1, Vector2 vec2) {
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }
}
