/*
 * An empty MonoBehaviour that declares no fields or methods, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;
public class GLxUtils: MonoBehaviour
{
}
