/*
 * Draggable sticker that follows the pointer across the main canvas. While it is idle, it plays a
 * looping hint that moves from its own position to a target sticker. OnEnable resets it to the
 * anchored position recorded in Start and schedules the hint after 3 seconds. ActivePinFearture
 * must set the target first, because ShowGuilding reads its position. Pressing cancels the hint
 * and starts the drag, which Update ends on mouse-button release.
 */
using DG.Tweening;
using UnityEngine;
using IxtaNix;
using Packt.Shared;

public class TetUnpinSticker : MonoBehaviour
{
    public GameObject mVFX;
    bool mIsMoving = false;
    public Vector3 mTarget = Vector3.zero;
    Vector2 mDefaultPos = Vector2.zero;
    Vector3 mPreviosMousePos = Vector3.zero;
    Vector3 _offsetPosition;
    Vector3 mStartTouchPos = Vector3.zero;
    Canvas _mainCanvas;
    TetStickerCtrl mStickerTarget;
    public GameObject mPinPanel;
    public GameObject mGuildingObj;
    public float AjustX;
    public float mDistance;
    Sequence mGuildingSequence;
    /// <summary>
    /// Set on the first press, so a hint still scheduled by Invoke is skipped.
    /// </summary>
    bool mIsGuildingShow;
    void Start()
    {
        // Overrides any Inspector value with the parent object.
        mPinPanel = gameObject.transform.parent.gameObject;
        mDefaultPos = GetComponent<RectTransform>().anchoredPosition;
    }

    public void OnEnable()
    {
        GetComponent<RectTransform>().anchoredPosition = mDefaultPos;
        mIsGuildingShow = false;
        Invoke("ShowGuilding", 3f);
    }

    public void ActivePinFearture(TetStickerCtrl item)
    {
        mStickerTarget = item;
    }

    void ShowGuilding()
    {
        if (mIsGuildingShow)
            return;
        mGuildingObj.SetActive(true);
        var tf = gameObject.transform.position;
        mGuildingObj.transform.position = tf;
        mGuildingObj.SetActive(true);

        var mEndPoint = mStickerTarget.transform.position;
        if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
        {
            mGuildingSequence.Kill();
        }

        mGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;

        mGuildingSequence = DOTween.Sequence();
        // Travel time grows with distance at 0.14 seconds per world unit, e.g. 10 units take 1.4
        // seconds.
        var dis = Vector3.Distance(mEndPoint, tf);
        var time = dis * 0.14f;

        mGuildingSequence
            .Append(mGuildingObj.GetComponent<RectTransform>()
                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
            .Append(mGuildingObj.transform.DOMove(mEndPoint, time).SetEase(Ease.Linear))
            .Append(mGuildingObj.GetComponent<RectTransform>()
                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4,LoopType.Yoyo).SetEase(Ease.Linear));
        // A loop count of -1 makes pulse, travel and pulse repeat from the start without end.
        mGuildingSequence.SetLoops(-1, LoopType.Restart);
    }

    public void OnPointerDown()
    {
        mIsGuildingShow = true;
        mGuildingObj.SetActive(false);
        mIsMoving = true;
        if (_mainCanvas == null)
            _mainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        Vector2 localPointerPosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle
            ((_mainCanvas.transform as RectTransform), Input.mousePosition, _mainCanvas.worldCamera, out localPointerPosition);
        // Offset between the pointer and the sticker's position. Keeping it stops the sticker from
        // jumping onto the pointer when the drag starts.
        _offsetPosition = _mainCanvas.transform.TransformPoint(localPointerPosition) - transform.position;
    }

    private void Update()
    {
        if (mIsMoving)
        {
            Vector2 localPointerPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle
                ((_mainCanvas.transform as RectTransform), Input.mousePosition, _mainCanvas.worldCamera, out localPointerPosition);

            transform.position = _mainCanvas.transform.TransformPoint(localPointerPosition) - _offsetPosition;
            // Release is polled with Input.GetMouseButtonUp. The position is still updated for
            // that frame before the drag ends.
            if (Input.GetMouseButtonUp(0))
            {
                OnUserReleased();
                mIsMoving = false;
            }
        }
    }

    public void OnUserReleased()
    {
    }

    public void OnReturnFinish()
    {
    }
}
