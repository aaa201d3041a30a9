/*
 * Plays this object's AudioSource each time it is enabled, so reactivating a card replays its
 * sound.
 */
using UnityEngine;

public class ImageContent : MonoBehaviour
{
    void OnEnable()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
}
