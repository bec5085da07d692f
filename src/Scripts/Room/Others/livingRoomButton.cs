/*
 * Holds the prefab that a living-room list button spawns.
 */
using UnityEngine;
using UnityEngine.UI;

public class livingRoomButton : MonoBehaviour
{
    public GameObject spawnPrefab;
}
