/*
 * Listens for painted areas from MobilePaint and plays a particle burst and a sound the first time
 * an area with a given fullArea value reaches fillThreshold percent. Areas are remembered only by
 * that value, so two areas of equal size count as one. Painting over a remembered area in Eraser
 * mode forgets it so it can trigger again, and ClearAreasList forgets them all.
 */
using System.Collections.Generic;
using UnityEngine;
using unitycoder_MobilePaint;

public class PaintAreaEventListener : MonoBehaviour
{
    [SerializeField]
    private bool debugMode;

    [SerializeField]
    private List<int> areas;

    [SerializeField]
    private MobilePaint mobilePaint;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private ParticleSystem fillCompleteParticleSystem;

    [SerializeField]
    private AudioClip fillCompleteSound;

    [SerializeField]
    private float fillThreshold = 99.9f;

    // Start is called before the first frame update
    void Start()
    {
        mobilePaint.AreaPaintedEvent += CheckAreaFill;
    }

    void CheckAreaFill(int fullArea, int filledArea, float percentageFilled, Vector3 worldPoint)
    {
        if (debugMode)
        {
            Debug.Log("fullArea:" + fullArea + " | filledArea:" + filledArea + " | percentageFilled:" + percentageFilled);
        }

        if (areas.Contains(fullArea))
        {
            if (mobilePaint.drawMode == DrawMode.Eraser)
            {
                areas.Remove(fullArea);
            }
            return;
        }

        // A fullArea of zero is skipped, so an empty area is never recorded or celebrated.
        if (percentageFilled < fillThreshold || fullArea == 0)
        {
            return;
        }

        areas.Add(fullArea);

        fillCompleteParticleSystem.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        fillCompleteParticleSystem.Play();
        audioSource.PlayOneShot(fillCompleteSound);
    }

    public void ClearAreasList()
    {
        areas.Clear();
    }
}
