/*
 * Plays a staggered, endlessly repeating ripple on three child rings. Start caches the first three
 * children and their ProceduralImage components, then starts the coroutine. The coroutine shows
 * each ring in turn at 0.4 s, 0.6 s and 0.8 s. Each ring scales to 1 while fading to alpha 0 over
 * 1.375 s, looping forever.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class CircleFingerAnimation : MonoBehaviour
{
    private Transform firstChild;
    private Transform secondChild;
    private Transform thirdChild;
    
    private ProceduralImage firstImage;
    private ProceduralImage secondImage;
    private ProceduralImage thirdImage;

    void Start()
    {
        // GetChild throws when the index is out of range, so this object needs at least three
        // children.
        firstChild = transform.GetChild(0);
        firstImage = firstChild.GetComponent<ProceduralImage>();
        
        secondChild = transform.GetChild(1);
        secondImage = secondChild.GetComponent<ProceduralImage>();
        
        thirdChild = transform.GetChild(2);
        thirdImage = thirdChild.GetComponent<ProceduralImage>();
        
        StartCoroutine(AnimationFinger());
        
    }

    IEnumerator AnimationFinger()
    {
        yield return new WaitForSeconds(0.4f);
        firstChild.gameObject.SetActive(true);
        // A loop count of -1 repeats forever, and each cycle restarts from the scale and alpha the
        // ring had when its tween was created.
        firstChild.DOScale(new Vector3(1, 1, 1), 1.375f).SetLoops(-1);
        firstImage.DOFade(0, 1.375f).SetLoops(-1);
        
        // The 0.2 s waits offset the three rings so the ripples do not overlap exactly.
        yield return new WaitForSeconds(0.2f);
        secondChild.gameObject.SetActive(true);
        secondChild.DOScale(new Vector3(1, 1, 1), 1.375f).SetLoops(-1);
        secondImage.DOFade(0, 1.375f).SetLoops(-1);
        
        yield return new WaitForSeconds(0.2f);
        thirdChild.gameObject.SetActive(true);
        thirdChild.DOScale(new Vector3(1, 1, 1), 1.375f).SetLoops(-1);
        thirdImage.DOFade(0, 1.375f).SetLoops(-1);
    }
}
