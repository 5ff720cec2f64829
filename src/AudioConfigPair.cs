/*
 * Serializable entry pairing a note string with a clip and its playback settings.
 */
using UnityEngine;

[System.Serializable]
public class AudioConfigPair
{
    public string note;
    public AudioClip audioClip;
    public AudioClipConfiguration config;

}
