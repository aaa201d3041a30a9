/*
 * Pulses the object's scale forever, from its starting size to 5% larger and back, taking half a
 * second each way with sine easing.
 */
using UnityEngine;
using DG.Tweening;
public class ScaleObject : MonoBehaviour
{
    private Vector3 originalScale;
    private Vector3 scaleTo;
    void Start()
    {
        originalScale = transform.localScale;
        scaleTo = originalScale * 1.05f;
        OnScale();
    }

    void OnScale()
    {
        transform.DOScale(scaleTo, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
}
