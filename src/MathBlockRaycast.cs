/*
 * Every time the object is enabled, the audio source volume drops to 0.3 one second later.
 */
using UnityEngine;

public class MathBlockRaycast : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    private void OnEnable()
    {
        TaskUtil.Delay(this, () =>
        {
            audioSource.volume = .3f;
        }, 1);
    }
}
