/*
 * Stores a cure name and a dose amount set in the inspector; Start does nothing.
 */
using UnityEngine;

public class genericCure : MonoBehaviour {
    public string cureName;
    public float amount = 0.05f;

    void Start ()
	{

    }
}
