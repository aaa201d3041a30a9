/*
 * Serializable settings for one named clip: volume from 0 to 1, pitch from 0.1 to 3, a loop flag,
 * and an AudioSource hidden from the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip audioClip;

    [Range(0f, 1f)]
    public float volume;
    [Range(0.1f, 3f)]
    public float pitch;

    [HideInInspector]
    public AudioSource audioSource;
    public bool loop;

    public Sound()
    {


    }
}
