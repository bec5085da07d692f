// Unity engine stand-in: AudioClip (name, length) and AudioSource (plays on the frame clock, no sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { objName = ""; }
        public AudioClip(string name, float length) { objName = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f;
        bool playing;
        double startTime;

        public void Play() { playing = clip != null; startTime = Engine.time; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        /// <summary>
        /// PlayOneShot plays nothing here; Unity plays the clip once over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public bool isPlaying => playing && clip != null && (loop || Engine.time + Engine.Eps < startTime + clip.length);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
