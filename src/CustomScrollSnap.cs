/*
 * Keeps a panel's vertical snap points and animation settings, and moves the content's anchored Y
 * through an AnchorLerp helper created in Start. Each coroutine reads the current anchored Y as
 * its start and yields on the helper, so it ends only when that move does. EndDrag takes its
 * destination from a velocity, and LerpToPage takes it from a snapPoints entry that
 * MathListScrollView.setUp fills in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class CustomScrollSnap : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    #region Inspector Variables
    //The time it takes to snap to a snap point
    [SerializeField] private float snapDuration = .1f;

    [SerializeField] private float maxStretching = 100f;

    [SerializeField] private float holdThresHold = .3f;

    [SerializeField] private float sensitivity = 1.0f;

    public UnityAction holdAction;

    public UnityAction releaseAction;

    //This variable determines the option of non-linear animation while snapping between the snap points
    [SerializeField] private bool non_LinearMovement = false;

    [SerializeField] private float snapDelayDuration = 0.5f;

    [SerializeField] private RectTransform content;

    #endregion

    #region Hidden variables
    /// <summary>
    /// These are target anchored Y values, one per page. LerpToPage throws if setUp has not yet
    /// sized the array or if the page index is out of range.
    /// </summary>
    public float[] snapPoints;

    [HideInInspector]
    public AnchorLerp lerp;

    private Canvas canvas;

    float initTime = 0;

    bool holdActionTriggered = false;

    RectTransform rectContent;

    float maxHeight;

    #endregion

    #region MonoBehaviours
    void Start()
    {
        canvas = GetComponentInParent<Canvas>();
        // The helper is only created here, so neither coroutine may start before Start has run.
        lerp = new AnchorLerp();
        rectContent = content.GetComponent<RectTransform>();

    }
    #endregion

    #region Handlers
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
    #endregion

    IEnumerator EndDrag(float velocity)
    {
        var startValue = content.anchoredPosition.y;
        // The velocity is added straight onto the position. For example, from y = 200 with
        // velocity 150 the content moves to y = 350 over snapDelayDuration.
        var destination = startValue + velocity;


        yield return lerp.NonLinearLerp(startValue, destination, snapDelayDuration, content);
    }

    //Co-routine called when moving to the next/previous page
    IEnumerator LerpToPage(int destinationPage)
    {
        float startValue = content.anchoredPosition.y;
        float destination = snapPoints[destinationPage];


        // Both branches use snapDuration; the flag only picks which helper curve makes the move.
        if (!non_LinearMovement)
        {
            yield return lerp.Lerp(startValue, destination, snapDuration, content);
        }

        else
        {
            yield return lerp.NonLinearLerp(startValue, destination, snapDuration, content);
        }

    }
}
