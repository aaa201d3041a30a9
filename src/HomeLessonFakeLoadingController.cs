/*
 * Plays the assigned clip on click, ignoring clicks while the source is still playing and doing
 * nothing when no source is assigned.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class HomeLessonFakeLoadingController : MonoBehaviour
{
    [SerializeField]
    AudioClip clip;
    [SerializeField]
    AudioSource audioSource;
    
    public void OnClickLessonLoading() {
        if(audioSource != null) {
            if(audioSource.isPlaying) return;
            audioSource.clip = clip;
            audioSource.Play();
            return;
        }
    }
}
