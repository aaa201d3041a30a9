/*
 * Slides a RectTransform vertically to an off position while a CustomScrollSnap on this object is
 * held, and back on release, through the snap's smoothstep lerp. The on position is the target's
 * starting y; the off position is read from a reference object, which is then destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Show_HideButton_Vertical : MonoBehaviour
{
    [SerializeField] float duration = .15f;

    //  Set reference in the inspector
    [SerializeField] RectTransform target;
    [SerializeField] RectTransform referenceOffPosition;

    float onPosition;
    float offPosition;

    bool isShowing;
    bool isHiding;
    

    CustomScrollSnap snap;

    /// <summary>
    /// On a later enable the destroyed reference compares as null, so the first off position is
    /// kept while the on position is re-read from the target's current y.
    /// </summary>
    void SetUp()
    {
        onPosition = target.anchoredPosition.y;

        if (referenceOffPosition != null)
        {
            offPosition = referenceOffPosition.anchoredPosition.y;
            Destroy(referenceOffPosition.gameObject);
        }

        snap.holdAction += OnBeginHold;
        snap.releaseAction += OnRelease;
    }

    void OnEnable()
    {
        snap = GetComponent<CustomScrollSnap>();

        // SetUp() needs to run after CustomScrollSnap is done in Awake(), was having initialization order issues
        Invoke("SetUp", .25f);
    }

    void OnDisable()
    {
        snap.holdAction -= OnBeginHold;
        snap.releaseAction -= OnRelease;
    }

    void OnBeginHold()
    {
        StartCoroutine(Hide());
    }

    void OnRelease()
    {
        StartCoroutine(Show());
    }
    
    IEnumerator Show()
    {
        isShowing = true;

        // Yielding the lerp's IEnumerator runs it as a nested coroutine, so the flag is reset only
        // after the target reaches its end position.
        yield return snap.lerp.NonLinearLerp(offPosition, onPosition, duration, target);

        isShowing = false;
    }

    IEnumerator Hide()
    {
        isHiding = true;

        yield return snap.lerp.NonLinearLerp(onPosition, offPosition, duration, target);

        isHiding = false;
    }
}
