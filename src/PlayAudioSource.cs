/*
 * Plays the AudioSource on this GameObject when one is present, then shows goBtnClose if it is
 * assigned; each step is skipped on its own when its target is missing.
 */
using UnityEngine;

public class PlayAudioSource : MonoBehaviour
{
    [SerializeField] private GameObject goBtnClose;

    public void PlayAudio()
    {
        AudioSource audioSource = GetComponent<AudioSource>();

        if (audioSource != null)
        {
            audioSource.Play();
        }

        if (goBtnClose)
        {
            goBtnClose.SetActive(true);
        }
    }
}
