// Stand-in for UnityEngine's AudioClip and AudioSource (Unity is not here): nothing is heard. A clip
// has a name and a length (AudioClip.Create, as in Unity, makes one); a source keeps its settings,
// and Play / PlayOneShot set isPlaying.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Linear }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }
        [field: NonSerialized] public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { isPlaying = true; }
    }
}
