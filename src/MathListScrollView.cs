/*
 * Fills CustomScrollSnap's snapPoints from MathManager's lesson list and tweens the content to a
 * chosen point with DOTween. setUp sizes the array and starts one coroutine per lesson, and each
 * coroutine writes its own index after a quarter second. Until then SnapToPoint reads the default
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MathListScrollView : MonoBehaviour
{
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private GameObject objScroll;
    [SerializeField]
    private ScrollRect scrollRect;

    private RectTransform rectContent;

    // Start is called before the first frame update
    void Start()
    {
        rectContent = content.GetComponent<RectTransform>();
    }
    public void setUp()
    {
        var manager = this.GetComponent<CustomScrollSnap>();
        manager.snapPoints = new float[MathManager.instance.mathLessonRectTransform.Count];
        for (int i = 0; i < MathManager.instance.mathLessonRectTransform.Count; i++)
        {
            var child = MathManager.instance.mathLessonRectTransform[i].transform.gameObject;
            StartCoroutine(SetUpSnapPoint(child, manager, i, child.transform.parent.GetComponent<RectTransform>()));
        }
    }
    public void SnapToPoint(int _numPoint)
    {
        scrollRect.movementType = ScrollRect.MovementType.Clamped;
        // Zeroing the velocity stops the ScrollRect's own inertia from also moving the content
        // during the 0.75 s tween.
        scrollRect.velocity = Vector2.zero;
        rectContent.DOAnchorPosY(GetComponent<CustomScrollSnap>().snapPoints[_numPoint], 0.75f).OnComplete(() => MoveComplete());

    }
    private void MoveComplete()
    {
        // Sends the final position to any subscribers; with none, the null-conditional skips the
        // call.
        MathManager.actionMoveContent?.Invoke(rectContent.anchoredPosition);
    }
    private IEnumerator SetUpSnapPoint(GameObject scrollList, CustomScrollSnap snap, int i, RectTransform background)
    {
        yield return new WaitForSeconds(0.25f);
        
        // The first point never uses the formula below. Each listed level sets a fixed value and
        // every case exits, so an unlisted level leaves the point at 0.
        if (i == 0)
        {
            switch (DataManager.Instance.jalnenixMathConfig.levelMath)
            {
                case 1:
                    snap.snapPoints[i] = 10175;
                    yield break;
                case 2:
                    snap.snapPoints[i] = 7680;
                    yield break;
                case 3:
                    snap.snapPoints[i] = 7850;
                    yield break;
                case 4:
                    snap.snapPoints[i] = 7580;
                    yield break;
                case 5:
                    snap.snapPoints[i] = 7850;
                    yield break;
                case 6:
                    snap.snapPoints[i] = 7990;
                    yield break;
                case 7:
                    snap.snapPoints[i] = 7990;
                    yield break;
                default:
                    yield break;
            }
        }

        var rectTranform = scrollList.GetComponent<RectTransform>();
        // Example: child y = -500, parent y = 100, child height 200 and parent height 1000 give
        // -(-500 + 100 + 200 + 1000) = -800.
        snap.snapPoints[i] = -(rectTranform.anchoredPosition.y + background.anchoredPosition.y + rectTranform.rect.height + background.rect.height);
    }
}
