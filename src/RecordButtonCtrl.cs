/*
 * Drives a record button's visuals. PlayRecording shows three Voice rings, starts a staggered
 * pulsing animation and drains a progress image's fill from 1 to 0 over 7 seconds; StopRecording
 * kills those tweens, hides the rings and refills the image. PlayDotWay separately starts bobbing
 * and fading three dots. The code relies on Voice's child order: children 0 to 2 are the rings,
 * and the fourth child of child 3 holds the dots.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI.ProceduralImage;

public class RecordButtonCtrl : MonoBehaviour
{
    public GameObject  Voice;

    public GameObject mImageProcess;

    public GameObject mBtn;

    public Sprite mNormalSpire, mRecordingSprite;

    /// <summary>
    /// Kept so StopRecording can kill the fill tween before it finishes.
    /// </summary>
    private Tween mTweenFillAmount;

    /// <summary>
    /// Handle of the running PlayRecordingAnim; null when none was started or after StopRecording
    /// stopped it.
    /// </summary>
    private Coroutine mRecordingCor;
    void Start()
    {
        mBtn.GetComponent<Image>().sprite = mNormalSpire;
    }


    private void OnDestroy()
    {
        mNormalSpire = null;
        mRecordingSprite = null;
    }

    public void PlayRecording()
    {
        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);
        // StartCoroutine cannot run on an inactive object, so the ring animation is skipped in
        // that case, while the fill tween below still starts.
        if(gameObject.activeInHierarchy)
        {            
            mRecordingCor = StartCoroutine(PlayRecordingAnim());
        }
        mImageProcess.GetComponent<ProceduralImage>().fillAmount = 1;
        // The fill drops linearly from 1 to 0 over 7 seconds, about 0.14 per second.
        mTweenFillAmount = mImageProcess.GetComponent<ProceduralImage>().DOFillAmount(0, 7).SetEase(Ease.Linear);
    }

    public void StopRecording()
    {
        mBtn.GetComponent<Image>().sprite = mNormalSpire;

        // Killing tweens on both each transform and its ProceduralImage stops the looping scale
        // and fade, which loop without end.
        Voice.transform.GetChild(2).DOKill();
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOKill();
        Voice.transform.GetChild(1).DOKill();
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOKill();
        Voice.transform.GetChild(0).DOKill();
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOKill();

        Voice.transform.GetChild(2).gameObject.SetActive(false);
        Voice.transform.GetChild(1).gameObject.SetActive(false);
        Voice.transform.GetChild(0).gameObject.SetActive(false);

        if (mRecordingCor != null)
        {
            StopCoroutine(mRecordingCor);
            mRecordingCor = null;
        }

        // Only a fill tween that is still running is killed; after 7 s it has already completed
        // and this step does nothing.
        if (mTweenFillAmount != null && mTweenFillAmount.IsActive() && mTweenFillAmount.IsPlaying())
            mTweenFillAmount.Kill();

        mImageProcess.GetComponent<ProceduralImage>().fillAmount = 1;
    }

    public void PlayDotWay()
    {
        // The dot tweens loop without end, and StopRecording does not kill them.
        StartCoroutine("PlayDotAnim");
    }

    IEnumerator PlayRecordingAnim()
    {        
        mBtn.GetComponent<Image>().sprite = mRecordingSprite;

        // A zero-length fade makes each ring fully transparent at once, before it is shown.
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0, 0);

        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);

        Voice.transform.GetChild(2).localScale = new Vector3(1, 1, 1);
        Voice.transform.GetChild(1).localScale = new Vector3(1, 1, 1);
        Voice.transform.GetChild(0).localScale = new Vector3(1, 1, 1);

        // Each ring shrinks from scale 1 to 0.5 while fading in to 0.35 alpha over 3 s and
        // restarts every loop; rings 2, 1 and 0 start at 0 s, 1 s and 3 s.
        Voice.transform.GetChild(2).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

        yield return new WaitForSeconds(1f);

        Voice.transform.GetChild(1).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

        yield return new WaitForSeconds(2f);

        Voice.transform.GetChild(0).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0.35f, 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }

    IEnumerator PlayDotAnim()
    {
        // All three dots bob up to 10 units above the first dot's starting y, each starting 0.2 s
        // after the previous one.
        var currentY = Voice.transform.GetChild(3).GetChild(3).GetChild(0).localPosition.y;
        Voice.transform.GetChild(3).GetChild(3).GetChild(0).DOLocalMoveY(currentY + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Voice.transform.GetChild(3).GetChild(3).GetChild(0).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(0.2f);

        Voice.transform.GetChild(3).GetChild(3).GetChild(1).DOLocalMoveY(currentY + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Voice.transform.GetChild(3).GetChild(3).GetChild(1).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(0.2f);
        Voice.transform.GetChild(3).GetChild(3).GetChild(2).DOLocalMoveY(currentY + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Voice.transform.GetChild(3).GetChild(3).GetChild(2).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        if(mRecordingCor != null)
        {
            // Stopping the coroutine cancels any ring start that is still waiting on its delay.
            StopCoroutine(mRecordingCor);
        }
    }


}
