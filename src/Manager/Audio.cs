/*
 * Plays game sound effects through one AudioSource that Awake adds to the object, loading clips by
 * name from the Sound folder under Resources. Effects go through PlayOneShot, while
 * PlayAudioRepeat sets a looping clip that runs until Stop. ResetSound turns the sound switch into
 * global listener volume.
 */
using UnityEngine;

namespace Manager
{
    class Audio : Singleton<Audio>
    {
        public AudioSource audioSource;
        // Use this for initialization
        void Awake()
        {
            // Every play method uses this source, so they depend on Awake having run first.
            audioSource = this.gameObject.AddComponent<AudioSource>();
            // The setting is applied once here; call ResetSound again after the switch changes,
            // since nothing else in this class re-reads it.
            ResetSound();
        }

        public void ResetSound()
        {
            // AudioListener.volume is global, so 0 mutes every source in the scene, music
            // included.
            if (Switcher.Get("sound"))
                AudioListener.volume = 1;
            else
                AudioListener.volume = 0;
        }

        public void PlayAudio(AudioClip audio)
        {
            // Clears the looping clip state left by PlayAudioRepeat before the effect plays.
            audioSource.clip = null;
            audioSource.loop = false;
            if (audioSource == null)
                audioSource = GetComponent<AudioSource>();
            // PlayOneShot mixes the clip over whatever is playing without replacing the source's
            // clip, so effects can overlap.
            audioSource.PlayOneShot(audio);
        }

        public void PlayAudio(string audioName)
        {
            // The path is relative to a Resources folder, e.g. "Click" loads Sound/Click.
            AudioClip audio = Resources.Load<AudioClip>("Sound/" + audioName);
            PlayAudio(audio);
        }

        public void PlayAudioRepeat(string audioName)
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/" + audioName);
            // Unlike PlayAudio, this replaces the source's own clip, so a new call swaps the
            // looped track.
            audioSource.clip = audio;
            audioSource.loop = true;
            audioSource.Play();
        }

        public void Stop()
        {
            audioSource.Stop();
        }

        public void PlaySoundClick()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/Click");
            PlayAudio(audio);
        }

        public void PlaySoundJoin()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/Join");
            PlayAudio(audio);
           
        }
        public void PlaySoundDiv()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/ChiaBai");
            PlayAudio(audio);
        }

        public void PlaySoundUpDown()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/UpDown");
            PlayAudio(audio);

        }

        public void PlaySoundHitCard()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/HitCard");
            PlayAudio(audio);
        }
        public void PlaySoundSortCard()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/SortCard");
            PlayAudio(audio);

        }

    }
}
