/*
 * Plays the first clip whose asset name matches through the gameController's SAC, and does nothing
 * when either is missing or no name matches.
 */
using UnityEngine;

public class audioList : MonoBehaviour {
    public string usage;
    public AudioClip[] clips;

    public void playSoundByName(string name, bool overlap = false, bool loop = false) {
        gameController GC = FindObjectOfType<gameController>();
        if (GC == null || GC.SAC == null) return;
        for (int i = 0; i < clips.Length; i++) {
            if (clips[i] != null && clips[i].name == name) {
                GC.SAC.playSound(clips[i], overlap, loop);
                return;
            }
        }
    }
}
