/*
 * Serializable playback settings for one clip, with volume defaulting to 1.
 */
using UnityEngine;

[System.Serializable]
public class AudioClipConfiguration
{
    public bool loop;
    public bool stopBgm;
    public bool isSting;

    public float volume = 1f;
}
