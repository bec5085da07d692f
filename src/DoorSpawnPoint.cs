/*
 * Marker component holding one public name string; it defines no behaviour.
 */
using UnityEngine;

public class doorSpawnPoint : MonoBehaviour
{
    public string name;
}
