using UnityEngine;
using System.Collections;

namespace game
{
    public static class CSoundManager
    {
        const float SOFT_VOLUME = 0.3f;
        static AudioSource cartuneMusic;

        public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip)
        {
            source.clip = clip;
            source.Play();
        }

        /// <summary>
        /// Plays the clip and stops it after the time, by a coroutine on the owner.
        /// </summary>
        public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float time)
        {
            StartSound(owner, source, clip);
            owner.StartCoroutine(stopSound(source, clip, time));
        }

        static IEnumerator stopSound(AudioSource source, AudioClip clip, float time)
        {
            yield return new WaitForSeconds(time);
            // A later clip on the same source keeps playing.
            if (source.clip == clip)
                source.Stop();
        }

        /// <summary>
        /// Starts the cartoon music, soft or loud; it plays on across scenes.
        /// </summary>
        public static void startCartuneSoftPlay(bool isSoft)
        {
            if (!cartuneMusic)
            {
                GameObject music = new GameObject("CartuneMusic");
                Object.DontDestroyOnLoad(music);
                cartuneMusic = music.AddComponent<AudioSource>();
                cartuneMusic.clip = Resources.Load<AudioClip>("cartoon_music");
                cartuneMusic.loop = true;
            }
            setCartuneSoftPlay(isSoft);
            if (!cartuneMusic.isPlaying)
                cartuneMusic.Play();
        }

        public static void setCartuneSoftPlay(bool isSoft)
        {
            if (cartuneMusic)
                cartuneMusic.volume = isSoft ? SOFT_VOLUME : 1f;
        }
    }
}
