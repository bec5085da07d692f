/*
 * Holds a tool's sprites, target and label; checkupController writes live thermometer readings
 * into toolLabel.
 */
using UnityEngine;
using UnityEngine.UI;

public class genericTool : MonoBehaviour {
    public bool isUsed = false;

    public Sprite[] toolSprites;
    public Transform target;
    public GameObject toolLabel;

    void FixedUpdate () {
		
	}
}
