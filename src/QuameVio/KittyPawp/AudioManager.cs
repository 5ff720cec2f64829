/*
 * Plays sound effects and background music on AudioSources taken from an AudioSourcePool. Each
 * clip's settings come from the first matching AudioConfigPair, or from a default configuration.
 * Effects are tracked by increasing ids until Update sees their source has stopped and returns it
 * to the pool. Music keeps one source for the life of the manager. Volume is the clip's configured
 * volume times either the music or the effects volume, and both volume setters reapply it to the
 * sources already in use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Plays sound effects and background music on sources from the AudioSourcePool, with the
    /// settings of the clip's AudioConfigPair. A sting plays at the music volume.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// The most recent Awake sets the instance. OnDestroy clears it only if no later manager
        /// has replaced it.
        /// </summary>
        public static AudioManager instance { get; private set; }

        [SerializeField]
        AudioConfigPair[] audioConfigPairs;

        AudioSourcePool m_audioSourcePool;
        AudioSource m_backgroundMusic;
        /// <summary>
        /// Maps each effect id to its source, until Update returns that source to the pool.
        /// </summary>
        readonly Dictionary<int, AudioSource> m_soundEffects = new Dictionary<int, AudioSource>();
        int m_lastSoundEffectId;

        public float sfxVolume { get; private set; }
        public float bgmVolume { get; private set; }

        void Awake()
        {
            instance = this;
            sfxVolume = 1f;
            bgmVolume = 1f;
            m_audioSourcePool = GetComponent<AudioSourcePool>() ?? gameObject.AddComponent<AudioSourcePool>();
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Sources of finished sound effects go back to the pool.
        /// </summary>
        void Update()
        {
            // Iterates over a copy because entries are removed inside the loop, which is not
            // allowed on a dictionary being enumerated.
            foreach (KeyValuePair<int, AudioSource> pair in new List<KeyValuePair<int, AudioSource>>(m_soundEffects))
            {
                // A looping effect keeps isPlaying true, so its source stays held and its id stays
                // valid.
                if (!pair.Value.isPlaying)
                {
                    m_audioSourcePool.Pool(pair.Value);
                    m_soundEffects.Remove(pair.Key);
                }
            }
        }

        AudioClipConfiguration GetConfiguration(AudioClip clip)
        {
            // A null array is treated as empty. The first pair for the clip with a non-null config
            // wins, and an unmatched clip gets a new default configuration.
            foreach (AudioConfigPair pair in audioConfigPairs ?? new AudioConfigPair[0])
            {
                if (pair.audioClip == clip && pair.config != null)
                {
                    return pair.config;
                }
            }
            return new AudioClipConfiguration();
        }

        float VolumeOf(AudioClipConfiguration config)
        {
            // Stings follow the music volume. For example, a config volume of 0.5 on a sting, with
            // bgmVolume at 0.8, gives 0.4.
            return config.volume * (config.isSting ? bgmVolume : sfxVolume);
        }

        public void SetSoundEffectsVolume(float volume)
        {
            sfxVolume = volume;
            foreach (AudioSource source in m_soundEffects.Values)
            {
                source.volume = VolumeOf(GetConfiguration(source.clip));
            }
        }

        public void SetBackgroundMusicVolume(float volume)
        {
            bgmVolume = volume;
            if (m_backgroundMusic != null)
            {
                // The music uses its config volume times bgmVolume, whatever its isSting flag
                // says.
                m_backgroundMusic.volume = GetConfiguration(m_backgroundMusic.clip).volume * bgmVolume;
            }
            // Effects are updated again so that stings pick up the new music volume.
            SetSoundEffectsVolume(sfxVolume);
        }

        /// <summary>
        /// Starts the clip and returns the id to ask about it; a clip marked stopBgm stops the music.
        /// </summary>
        public int PlaySoundEffect(AudioClip clip)
        {
            AudioClipConfiguration config = GetConfiguration(clip);
            AudioSource source = m_audioSourcePool.GetInstance();
            source.clip = clip;
            source.loop = config.loop;
            source.volume = VolumeOf(config);
            // The music is stopped but not restarted here. Calling PlayBackgroundMusic again with
            // the same clip restarts it, because it is no longer playing.
            if (config.stopBgm && m_backgroundMusic != null)
            {
                m_backgroundMusic.Stop();
            }
            source.Play();
            // Ids are pre-incremented, so the first is 1 and 0 never names an effect.
            m_soundEffects[++m_lastSoundEffectId] = source;
            return m_lastSoundEffectId;
        }

        public bool IsSoundEffectPlaying(int id)
        {
            AudioSource source;
            // Returns false for an unknown id and for an effect whose source Update has already
            // pooled.
            return m_soundEffects.TryGetValue(id, out source) && source.isPlaying;
        }

        /// <summary>
        /// Loops the clip as the music, unless it is already playing.
        /// </summary>
        public void PlayBackgroundMusic(AudioClip clip)
        {
            // The music source is taken from the pool once and kept; it is not returned to the
            // pool here.
            if (m_backgroundMusic == null)
            {
                m_backgroundMusic = m_audioSourcePool.GetInstance();
            }
            // Only the same clip that is still playing is left alone. The same clip after it has
            // stopped starts again from the beginning.
            if (m_backgroundMusic.clip == clip && m_backgroundMusic.isPlaying)
            {
                return;
            }
            m_backgroundMusic.clip = clip;
            m_backgroundMusic.loop = true;
            m_backgroundMusic.volume = GetConfiguration(clip).volume * bgmVolume;
            m_backgroundMusic.Play();
        }
    }
}
