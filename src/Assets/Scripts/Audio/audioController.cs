/*
 * Plays sound effects and music through one AudioSource, so any new clip replaces whatever was
 * playing, music included. Each play is gated by the gameController's soundEnabled or musicEnabled
 * flag, and that controller is looked up lazily. With no gameController in the scene, every play
 * goes through.
 */
using UnityEngine;

public class audioController : MonoBehaviour {
    public AudioClip buttonSound;
    public AudioClip doorTransitionSound;
    public AudioClip bedTransitionSound;
    public AudioClip lastAudioSource; //last music clip, replayed when music is switched on

    private AudioSource source;
    private gameController GC;

    void Awake() {
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// A flag counts as on only when it equals exactly 1.
    /// </summary>
    bool isEnabled(bool music) {
        if (GC == null) GC = FindObjectOfType<gameController>();
        if (GC == null) return true;
        return (music ? GC.musicEnabled : GC.soundEnabled) == 1;
    }

    /// <summary>
    /// waitForPlay skips while anything plays. Without overlap, only a replay of the clip already
    /// playing is skipped, so a different clip still cuts the current one.
    /// </summary>
    public void playSound(AudioClip clip, bool overlap = false, bool loop = false, bool waitForPlay = false) {
        if (clip == null || !isEnabled(false)) return;
        if (waitForPlay && source.isPlaying) return;
        if (!overlap && source.isPlaying && source.clip == clip) return;
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    public void playMusic(AudioClip clip, bool loop) {
        // Recorded before the enabled check, so a muted track is still remembered.
        lastAudioSource = clip;
        if (clip == null || !isEnabled(true)) return;
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    public void playButtonSound() {
        playSound(buttonSound, true);
    }

    public void playTransitionSound(bool isBedTransition) {
        playSound(isBedTransition ? bedTransitionSound : doorTransitionSound, true);
    }

    public void StopSound() {
        source.Stop();
    }

    public bool isPlayed() {
        return source.isPlaying;
    }

    public AudioClip getCurrentClip() {
        return source.clip;
    }
}
