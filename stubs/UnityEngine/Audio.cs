// Stand-in for UnityEngine's AudioClip and AudioSource (the engine is not available here): there is
// no sound; a source keeps its settings and reports what it plays on Engine.output.
using System;

namespace UnityEngine
{
    /// <summary>A sound, known by its name (the audio files are missing).</summary>
    public class AudioClip : Object
    {
        public float length;   // seconds
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;
        public float minDistance = 1;
        [NonSerialized] float playing = -1;   // Time.time when Play started, -1 when stopped

        /// <summary>A looping clip plays until Stop; another until its length has passed.</summary>
        public bool isPlaying { get { return playing >= 0 && clip != null && (loop || Time.time < playing + clip.length); } }

        public void Play()
        {
            if (clip == null) return;
            playing = Time.time;
            Engine.output("sound " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            if (oneShot != null) Engine.output("sound " + oneShot.name);
        }

        public void Stop()
        {
            if (playing >= 0 && clip != null) Engine.output("sound stop " + clip.name);
            playing = -1;
        }
    }
}
