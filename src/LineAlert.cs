using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Scrolling banner line: each line replays its own slide, and on its first run starts the next
/// line 4 s later unless that line has already started.
/// </summary>
public class LineAlert : MonoBehaviour
{
    [SerializeField]
    Text txtAlert;

    [SerializeField]
    float speedMove;

    [SerializeField]
    RectTransform rectContent;

    public LineAlert objNext;

    Tween mTween;

    public void InitData(string _text)
    {
        txtAlert.text = _text;
    }

    public void StartRun()
    {
        if (mTween == null)
        {
            // Slides left to x -1200 over 12 s at a steady rate. The tween is built only once, and
            // later runs replay it with Restart.
            mTween = rectContent.DOAnchorPos(new Vector2(-1200, rectContent.anchoredPosition.y), 12).SetEase(Ease.Linear).OnComplete(OnCompeteOK);

            TaskUtil.Delay(this, () =>
            {
                if (objNext.mTween == null)
                    objNext.StartRun();
            }, 4.0f);
            
            return;
        }

        mTween.Restart();
    }

    void OnCompeteOK()
    {
        rectContent.anchoredPosition = new Vector3(1200, rectContent.anchoredPosition.y, 1.0f);
        StartRun();
    }

    public void SetObjNext(LineAlert _objNext)
    {
        objNext = _objNext;
    }
}
