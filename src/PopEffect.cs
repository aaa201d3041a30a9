using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each DoPop scales the element's RectTransform to PopSize over PopDuration and then back again.
/// </summary>
public class PopEffect : MonoBehaviour
{
    [Header("Effect")]
    public Vector3 PopSize = Vector3.one;

    public float PopDuration = 0.25f;


    public RawImage PopImage;
    private Tween _mTweenObj;
    private LoopType _loopType;
    private int _loopTimes = 0;
    // Start is called before the first frame update
    void Start()
    {
        if (PopImage == null)
        {
            PopImage = GetComponent<RawImage>();
        }
        // Two yoyo loops mean one pass out to PopSize and one pass back, so a pop takes twice
        // PopDuration, 0.5 s by default.
        _loopType = LoopType.Yoyo;
        _loopTimes = 2;
    }

    public void DoPop()
    {              
        _mTweenObj = GetComponent<RectTransform>().DOScale(this.PopSize, this.PopDuration).SetLoops(_loopTimes, _loopType).SetEase(Ease.Linear).OnComplete(OnFinish);        
    }
    

    public void OnFinish()
    {
        
    }
}
