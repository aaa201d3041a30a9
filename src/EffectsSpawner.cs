/*
 * Plays a sound and shows a particle effect tinted with the current paint color whenever
 * PlayMouseUpEffects is called. Start creates one hidden effect instance, and each call
 * reactivates that same instance.
 */
using UnityEngine;
using unitycoder_MobilePaint;

public class EffectsSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject mouseUpVFXPrefab;

    [SerializeField]
    private AudioClip mouseUpSFX;

    [SerializeField]
    private AudioSource audioSource;

    private GameObject mouseUpVFX;
    private ParticleSystem mouseUpParticle;

    void Start()
    {
        if (mouseUpVFXPrefab != null)
        {
            mouseUpVFX = Instantiate(mouseUpVFXPrefab);
            mouseUpParticle = mouseUpVFX.GetComponent<ParticleSystem>();
            mouseUpVFX.SetActive(false);
            Resources.UnloadAsset(mouseUpVFXPrefab);
            mouseUpVFXPrefab = null;
        }
    }

    public void PlayMouseUpEffects()
    {
        // If no prefab was assigned, mouseUpVFX stays null and the call does nothing, not even the
        // sound.
        if (mouseUpVFX != null)
        {
            audioSource.PlayOneShot(mouseUpSFX);
            mouseUpVFX.SetActive(true);
            mouseUpParticle.startColor = PaintManager.mobilePaint.paintColor;
        }
    }
}
