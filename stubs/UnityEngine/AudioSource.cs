// Stand-in for the Unity engine (not the engine): AudioSource, playing for the clip's length (until Stop when the length is 0).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        double endsAt;

        public bool isPlaying
        {
            get { return playing && (loop || clip == null || clip.length <= 0 || Time.unscaledD < endsAt); }
        }

        public void Play()
        {
            playing = true;
            endsAt = Time.unscaledD + (clip == null ? 0 : clip.length);
        }

        public void Stop() { playing = false; }
    }
}
