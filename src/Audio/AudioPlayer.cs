using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Audio
{
    /// <summary>
    /// Plays sound effects through the AudioSource on the same object.
    /// </summary>
    public class AudioPlayer : Singleton<AudioPlayer>
    {
        // played by PlaySFX(volume), the button sound
        public AudioClip defaultClip;

        private AudioSource audioSource;

        protected override void Awake()
        {
            base.Awake();

            audioSource = GetComponent<AudioSource>();
        }

        public void PlaySFX(float volume)
        {
            PlaySFX(defaultClip, volume);
        }

        public void PlaySFX(AudioClip clip, float volume)
        {
            audioSource.PlayOneShot(clip, volume);
        }
    }
}
