/*
 * Once at start, after delay seconds, tweens this object's local Y to toObject's local Y over
 * duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class RatingPart : MonoBehaviour
{

    public Transform toObject;
    public float duration;
    public float delay;

    private void Start()
    {
        transform.DOLocalMoveY(toObject.localPosition.y, duration).SetDelay(delay);
    }
}
