/*
 * Slides a scroll list between a shown position at anchored y 72.5 and a hidden one at -72.5 plus
 * 20, so y -52.5, and flips the control button's arrow to match. After Start, the list toggles
 * once after IDLE_TIME unless the user has toggled first. While the list is shown, Update hides it
 * once IDLE_TIME seconds pass with no scrolling, since each scroll resets the counter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class stickerDetailListCtrl : MonoBehaviour
{
    public float MOVE_DURATION = 0.5f;
    public float IDLE_TIME = 3;

    public GameObject mControlBtnChild;

    public eListViewStatus mStatus;

    float mShowTimeCounter = 0;
    float POS_DEFAUL = 72.5f;

    private Tween mTween;

    private bool mIsMoving = false;

    private bool mAutoHide = true;
    public void OnScrollViewChange(Vector2 value)
    {
        mShowTimeCounter = 0;
    }

    public void ChangeStatus()
    {
        // Toggles are ignored during a slide, and in the MOVING status the switch matches no case.
        if (mIsMoving)
            return;
        
        if (mTween != null)
        {
            mTween.Kill();
            mTween = null;
        }

        // Any toggle, manual or automatic, turns off the one-shot auto-hide from Start; the idle
        // hide in Update does not read this flag.
        mAutoHide = false;
        Vector2 newPos = GetComponent<RectTransform>().anchoredPosition;

        switch (mStatus)
        {
            case eListViewStatus.HIDE:
                // If the list already sits at the target y, nothing moves and the status stays as
                // it was.
                if (newPos.y != POS_DEFAUL)
                {
                    newPos.y = POS_DEFAUL;
                    mIsMoving = true;

                    mStatus = eListViewStatus.MOVING;
                    mShowTimeCounter = 0;
                    mTween = GetComponent<RectTransform>().DOAnchorPos(newPos, MOVE_DURATION).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        mIsMoving = false;
                        mStatus = eListViewStatus.SHOW;
                    });

                    // The arrow is turned 180 degrees while the list is shown and 0 degrees while
                    // it is hidden.
                    mControlBtnChild.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 180);
                    return;
                }
                break;
            case eListViewStatus.SHOW:
                if (newPos.y != (-POS_DEFAUL + 20))
                {
                    newPos.y = -POS_DEFAUL + 20;
                    mIsMoving = true;
                    mStatus = eListViewStatus.MOVING;
                    mShowTimeCounter = 0;
                    mTween = GetComponent<RectTransform>().DOAnchorPos(newPos, MOVE_DURATION).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        mIsMoving = false;
                        mStatus = eListViewStatus.HIDE;
                    });
                    mControlBtnChild.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
                }
                break;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Invoke("OnTrigetAutoHide", IDLE_TIME);
        GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollViewChange);
    }

    void OnTrigetAutoHide()
    {
        if (mAutoHide)
        {
            ChangeStatus();
        }
    }

    private void Update()
    {
        if (mStatus == eListViewStatus.SHOW)
        {
            mShowTimeCounter += Time.deltaTime;
            if (mShowTimeCounter >= IDLE_TIME)
            {
                ChangeStatus();
            }
        }
    }

    private void OnDestroy()
    {
        // Cancels the pending auto-hide Invoke scheduled in Start.
        CancelInvoke();
    }
}
