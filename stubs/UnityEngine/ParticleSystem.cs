// Stand-in for the Unity engine (not the engine): ParticleSystem (play state only).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
