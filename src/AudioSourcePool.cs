/*
 * Keeps a list of AudioSource components on this GameObject so callers can borrow one with
 * GetInstance and hand it back with Pool instead of adding a component each time. Awake fills the
 * list with prewarmCount sources, and GetInstance adds a new component only when the list is
 * empty. Sources are reset to stopped, full volume, no clip, not looping, unmuted and not playing
 * on awake both when handed out and when returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSourcePool : MonoBehaviour
{
    public int prewarmCount = 0;
    
    private List<AudioSource> m_pool;
    /// <summary>
    /// Creates the list on first use, so Pool and GetInstance work even if called before Awake has
    /// prewarmed it.
    /// </summary>
    private List<AudioSource> pool
    {
        get
        {
            if (m_pool == null)
                m_pool = new List<AudioSource>();
            return m_pool;
        }
    }
    
    ////////////////////////////////////////////////////////////////////////////
    // PUBLIC ACCESSORS.
    
    public AudioSource GetInstance()
    {
        AudioSource audioSource = null;
        if (pool.Count > 0) {
            // Takes the oldest returned source first; reading m_pool directly works because the
            // Count check above has already created the list.
            audioSource = m_pool[0];
            pool.RemoveAt(0);
        }
        else {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        CleanAudioSource(audioSource);
        return audioSource;
    }
    
    public void Pool(AudioSource audioSource)
    {
        CleanAudioSource(audioSource);
        pool.Add(audioSource);
    }
    
    private void CleanAudioSource(AudioSource audioSource)
    {
        audioSource.Stop();
        audioSource.volume = 1f;
        audioSource.clip = null;
        audioSource.loop = false;
        audioSource.mute = false;
        audioSource.playOnAwake = false;
    }
    
    ////////////////////////////////////////////////////////////////////////////
    
    private void Prewarm()
    {
        // A prewarmCount of zero or below adds no sources.
        for (int i = 0; i < prewarmCount; ++i) {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            pool.Add(audioSource);
        }
    }
    
    ////////////////////////////////////////////////////////////////////////////
    // UNITY CALLBACKS.
    
    private void Awake()
    {
        Prewarm();
    }
}
