using Belrorel.Framework.Services.Abstractions;
using UnityEngine;

namespace Belrorel.Framework.Services
{
    /// <summary>
    /// Plays sounds loaded by name from Resources, and the game's music, looping, on the music source of the scene.
    /// </summary>
    public class AudioPlayer : IAudioPlayer
    {
        /// <summary>
        /// Source of the sound effects.
        /// </summary>
        public readonly AudioSource soundSource;

        /// <summary>
        /// Source of the music.
        /// </summary>
        public readonly AudioSource musicSource;

        private readonly string soundsPath;
        private bool soundMuted;

        /// <param name="soundsPath">Resources folder of the sounds, ending with a slash.</param>
        public AudioPlayer(string soundsPath, bool soundMuted, bool musicMuted)
        {
            this.soundsPath = soundsPath;
            var go = new GameObject("AudioPlayer");
            soundSource = go.AddComponent<AudioSource>();
            musicSource = go.AddComponent<AudioSource>();
            musicSource.loop = true;
            musicSource.clip = Resources.Load<AudioClip>(soundsPath + "Music");
            musicSource.Play();
            MuteSound(soundMuted);
            MuteMusic(musicMuted);
        }

        /// <summary>
        /// Plays the named sound once, unless sound is muted.
        /// </summary>
        public void PlaySound(string name)
        {
            if (soundMuted)
            {
                return;
            }

            AudioClip clip = Resources.Load<AudioClip>(soundsPath + name);
            if (clip != null)
            {
                soundSource.PlayOneShot(clip);
            }
        }

        public void MuteSound(bool muted)
        {
            soundMuted = muted;
            soundSource.mute = muted;
        }

        public void MuteMusic(bool muted)
        {
            musicSource.mute = muted;
        }
    }
}
