using Dalsaza.Helper.Singleton;
using UnityEngine;

namespace Dalsaza.Client.Sound
{
    /// <summary>
    /// Plays the game's effects once and its music; the clips are in the order of their enums.
    /// </summary>
    public class SoundController : Singleton<SoundController>
    {
        public AudioSource sfxSource;
        public AudioSource audioSource;
        public AudioClip[] sfx;
        public AudioClip[] audios;

        public void Play(SpecialData.Sound.Sfx _sfx)
        {
            sfxSource.PlayOneShot(sfx[(int)_sfx]);
        }

        public void Play(SpecialData.Sound.Audio _audio)
        {
            audioSource.clip = audios[(int)_audio];
            audioSource.Play();
        }
    }
}
