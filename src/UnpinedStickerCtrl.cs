/*
 * Controls the drag handle of an unpinned sticker. Three seconds after Start it shows a looping
 * hand guide that pulses, travels to the sticker and pulses again, unless the user has already
 * pressed. OnPointerDown hides the guide and starts following the pointer, and Update moves the
 * handle each frame until the left mouse button is released. The release calls OnUserReleased,
 * which unpins the sticker at the handle's position, plays the effect, hides the handle and the
 * pin panel, and saves the profile. ActivePinFearture must supply the sticker before the guide or
 * the release runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UnpinedStickerCtrl : MonoBehaviour
{
    public GameObject mVFX;
    public Vector3 mTarget = Vector3.zero;
    Vector3 mPreviosMousePos = Vector3.zero;
    Vector3 mStartTouchPos = Vector3.zero;
    bool mIsMoving = false;
    Vector2 mDefaultPos;
    private Vector3 _offsetPosition;
    private Canvas _mainCanvas;
    ItemSticker mItemSticker;
    public GameObject mPinPanel;
    public GameObject mGuildingObj;
    Sequence mGuildingSequence;
    /// <summary>
    /// Set on the first press; from then on ShowGuilding returns at once.
    /// </summary>
    bool mIsGuildingShow;
    // Use this for initialization
    void Start()
    {
        mDefaultPos = GetComponent<RectTransform>().anchoredPosition;
        Invoke("ShowGuilding", 3);
    }

    public void ActivePinFearture(ItemSticker item)
    {
        mItemSticker = item;
    }

    void ShowGuilding()
    {

        if (mIsGuildingShow) return;
        Vector3 defaultPos = gameObject.transform.position;
        // The guide starts 0.8 world units right of and below the handle.
        defaultPos.y -= 0.8f;
        defaultPos.x += 0.8f;
        mGuildingObj.transform.position = defaultPos;


        mGuildingObj.SetActive(true);
        Vector3 targetPos = mItemSticker.transform.position;

        Vector3[] v = new Vector3[4];
        mItemSticker.GetComponent<RectTransform>().GetWorldCorners(v);

        // The position sits at the pivot, so with a pivot of 0 on an axis, adding half the world
        // width or height taken from the corners moves the target to the centre.
        if (mItemSticker.GetComponent<RectTransform>().pivot.x == 0)
            targetPos.x += Mathf.Abs((v[0] - v[2]).x) / 2;

        if (mItemSticker.GetComponent<RectTransform>().pivot.y == 0)
            targetPos.y += Mathf.Abs((v[0] - v[1]).y) / 2;

        targetPos.y -= 0.5f;
        targetPos.x += 0.5f;

        // Only a sequence that is playing is killed before the new one replaces it.
        if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
        {
            mGuildingSequence.Kill();
        }

        mGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
        mGuildingSequence = DOTween.Sequence();
        // Travel time is 0.14 s per world unit; for example, 5 units take 0.7 s.
        float duration = Vector3.Distance(targetPos, defaultPos) * 0.14f;

        // The first pulse is 4 yoyo loops of 0.39 s (1.56 s); after the move, 4 loops of 0.3 s
        // take 1.2 s, and the whole sequence then restarts without end.
        mGuildingSequence.Append(mGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
        .Append(mGuildingObj.transform.DOMove(targetPos, duration).SetEase(Ease.Linear))
        .Append(mGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
        .SetLoops(-1, LoopType.Restart);
    }
    public void OnPointerDown()
    {
        mIsGuildingShow = true;
        mGuildingObj.SetActive(false);
        mIsMoving = true;
        if (_mainCanvas == null)
        {
            // The canvas is looked up by the name "Canvas" on the first press and cached.
            _mainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }
        Vector2 localPointerPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            _mainCanvas.transform as RectTransform,
            Input.mousePosition,
            _mainCanvas.worldCamera,
            out localPointerPosition
        );
        // The offset between the pointer's world point and the handle lets the handle keep its
        // grab point instead of jumping to centre on the pointer.
        _offsetPosition = _mainCanvas.transform.TransformPoint(localPointerPosition) - transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (mIsMoving)
        {
            Vector2 localPointerPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _mainCanvas.transform as RectTransform,
                Input.mousePosition,
                _mainCanvas.worldCamera,
                out localPointerPosition
            );
            transform.position = _mainCanvas.transform.TransformPoint(localPointerPosition) - _offsetPosition;

            //Phim chuot
            if (Input.GetMouseButtonUp(0))
            {
                OnUserReleased();
                mIsMoving = false;
            }
        }
    }
    public void OnUserReleased()
    {
        mItemSticker.SetPinedState(false);
        mVFX.GetComponent<ParticleSystem>().Play();
        GetComponent<Image>().enabled = false;
        // The sticker takes x and y of the handle's local position; z is dropped.
        mItemSticker.GetComponent<RectTransform>().localPosition = new Vector2(GetComponent<RectTransform>().localPosition.x, GetComponent<RectTransform>().localPosition.y);

        mPinPanel.SetActive(false);
        // The unpinned marker is set to -1 and the profile saved straight away, so the unpinned
        // state persists.
        LocalStickerProfile.Instance.mUnpinedSticker = -1;
        LocalStickerProfile.Instance.SaveProfile();
    }
    public void OnReturnFinish()
    {
    }
}
