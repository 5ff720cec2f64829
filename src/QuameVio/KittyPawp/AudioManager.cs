using System;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Plays sound effects and background music through the AudioSourcePool.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance { get; private set; }

        public float sfxVolume { get; private set; }
        public float bgmVolume { get; private set; }

        void Awake()
        {
            instance = this;
            sfxVolume = 1f;
            bgmVolume = 1f;
        }

        public void SetSoundEffectsVolume(float volume) { throw new NotImplementedException("issue 3"); }
        public void SetBackgroundMusicVolume(float volume) { throw new NotImplementedException("issue 3"); }
        public int PlaySoundEffect(AudioClip clip) { throw new NotImplementedException("issue 3"); }
        public bool IsSoundEffectPlaying(int id) { throw new NotImplementedException("issue 3"); }
        public void PlayBackgroundMusic(AudioClip clip) { throw new NotImplementedException("issue 3"); }
    }
}
