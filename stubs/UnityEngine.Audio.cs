// Stand-in for Unity audio (AudioSource, AudioListener): nothing is heard; each Play/PlayOneShot prints "[sound] <clip>"
// (with " (muted)" while AudioListener.volume is 0) and isPlaying stays true for the clip's length on simulated time.
using System;

namespace UnityEngine
{
    public static class AudioListener
    {
        static AudioListener() { Engine.Resetting += () => volume = 1f; }
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        [NonSerialized] double playingUntil;

        public bool isPlaying => Time.time < playingUntil - 1e-6;

        public void Play()
        {
            if (clip == null) return;
            Sound(clip);
            playingUntil = loop ? double.MaxValue : Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            Sound(oneShot);
            playingUntil = Math.Max(playingUntil, Time.time + oneShot.length);
        }

        public void Stop() => playingUntil = 0;
        void OnDisable() => Stop();

        static void Sound(AudioClip c) => Engine.Print("[sound] " + c.name + (AudioListener.volume <= 0 ? " (muted)" : ""));
    }
}
