// Stand-in for the Unity engine: AudioClip and AudioSource that record what was played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public AudioClip LastOneShot { get; private set; }

        public int OneShotCount { get; private set; }

        /// <summary>
        /// Play only sets isPlaying, which then stays true until Stop; Unity clears it when a
        /// non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            LastOneShot = clip;
            OneShotCount++;
            Debug.Log("sfx: " + clip.name);
        }
    }
}
