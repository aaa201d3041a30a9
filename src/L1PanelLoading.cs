using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
public class L1PanelLoading : PanelLoading
{
    public L1GameManager gameplayController;
    private bool OwlVotLen = false;
    [SerializeField]
    private AnimationCurve curveLen;
    [SerializeField]
    private AnimationCurve curveLui;
    private Transform owlTransform;
    private Transform spaceshipTransform;
    private SkeletonAnimation owlSpine;
    private Image fillFakeImage;

    Coroutine coroutineFakeLoading;
    Coroutine coroutineLoadDone;

    private void Awake()
    {
        owlTransform = Owl.transform;
        spaceshipTransform = PhiThuyen.transform;
        owlSpine = Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
        fillFakeImage = FillFake.GetComponent<Image>();
    }

    public void GetGameplayController(L1GameManager manager)
    {
        gameplayController = manager;
    }

    // --------------------- LOADING ---------------------

    public void PlayFakeLoading(bool isSlowNetworkSpeed){
        if (coroutineFakeLoading != null){
            StopCoroutine(coroutineFakeLoading);
        }
        // Restarting swaps fast mode for slow mode; the slow mode carries on from the current
        // slider value rather than zero.
        coroutineFakeLoading = StartCoroutine(FakeLoading(isSlowNetworkSpeed));
    }

    public void PlayDoneLoading()
    {
        // Only the first call starts the finish sequence; the handle is never cleared, so later
        // calls do nothing.
        if(coroutineLoadDone == null)
            coroutineLoadDone = StartCoroutine(DoneLoading());
    }

    void MoveObject(bool owlIsFront, float timeMove)
    {
        if(owlIsFront)
        {
            owlTransform.DOLocalMove(PointTo.localPosition, timeMove).SetEase(curveLen);
            spaceshipTransform.DOLocalMove(PointFrom.localPosition, timeMove).SetEase(curveLui);
        }
        else
        {
            owlTransform.DOLocalMove(PointFrom.localPosition, timeMove).SetEase(curveLui);
            spaceshipTransform.DOLocalMove(PointTo.localPosition, timeMove).SetEase(curveLen);
        }
    }

    IEnumerator PlayOwlSpineAnim(bool owlIsFront)
    {
        if(owlIsFront)
        {
            // The delays around fly_2 keep the Spine animation in step with the 2.5 s move tween
            // started in the same step.
            yield return new WaitForSeconds(0.85f);
            var fly2Anim = owlSpine.AnimationState.SetAnimation(0, "fly_2", false);
            yield return new WaitForSpineAnimationComplete(fly2Anim);
            owlSpine.AnimationState.SetAnimation(0, "fly_1", true);
            yield return new WaitForSeconds(0.85f);
        }
        else
        {
            var fly2Anim = owlSpine.AnimationState.SetAnimation(0, "fly_2", false);
            yield return new WaitForSpineAnimationComplete(fly2Anim);
            owlSpine.AnimationState.SetAnimation(0, "fly_1", true);
            yield return new WaitForSeconds(2.7f);
        }
    }

    /// <summary>
    /// Fake progress shows time passing and does not track real bytes. Fast mode goes 0.1 per step
    /// up to 0.3 and then 0.01 per step, stopping at 0.99, so about 72 steps of at least 2.5 s
    /// each. Slow mode adds 0.004 per step, so going from 0.5 to 0.99 takes about 123 steps.
    /// </summary>
    IEnumerator FakeLoading(bool isSlowNetworkSpeed)
    {
        yield return null;

        float totalPhanTram;
        if (!isSlowNetworkSpeed){
            totalPhanTram = 0;
            while (totalPhanTram < 0.99f)
            {
                // Nếu gameobject no bị setactive false => return luôn
                if (!gameObject.activeInHierarchy){
                    yield break;
                }

                // Nếu ko phải mạng yếu => nhanh hơn
                if (totalPhanTram < .3f){
                    totalPhanTram += .1f;
                }
                else{
                    totalPhanTram += .01f;
                }

                _slider.DOValue(totalPhanTram, 2.5f);
                fillFakeImage.DOFillAmount(totalPhanTram, 2.5f);
                // Each step swaps which character is in front, and the next step waits until the
                // owl animation ends.
                OwlVotLen = !OwlVotLen;
                MoveObject(OwlVotLen, 2.5f);
                yield return StartCoroutine(PlayOwlSpineAnim(OwlVotLen));
            }
        }
        else{
            totalPhanTram = _slider.value;
            while (totalPhanTram < 0.99f)
            {
                // Nếu gameobject no bị setactive false => return luôn
                if (!gameObject.activeInHierarchy){
                    yield break;
                }

                totalPhanTram += .004f;

                _slider.DOValue(totalPhanTram, 2.5f);
                fillFakeImage.DOFillAmount(totalPhanTram, 2.5f);
                OwlVotLen = !OwlVotLen;
                MoveObject(OwlVotLen, 2.5f);
                yield return StartCoroutine(PlayOwlSpineAnim(OwlVotLen));
            }
        }
    }

    IEnumerator DoneLoading()
    {
        yield return new WaitForSeconds(.3f);
        // Ngắt animation move loading...
        if (coroutineFakeLoading != null)
        {
            // Running tweens are killed first so they do not fight the final 0.95 tweens started
            // below.
            owlTransform.DOKill();
            spaceshipTransform.DOKill();
            _slider.DOKill();
            fillFakeImage.DOKill();

            StopCoroutine(coroutineFakeLoading);

            // When fake progress ran, the bar stops at 0.95 and not 1.
            _slider.DOValue(.95f, 1f).OnComplete(() =>
            {
            });
            fillFakeImage.DOFillAmount(.95f, 1f);
            ShowTextPercentLoading();

            // Lý giải:
            // Di chuyển spaceship và owl (lần lượt từ trái qua, từ phải qua)
            // Check distance, nếu spaceship đang ở bên phải => di chuyển spaceship về trái (gần) và owl qua phải(xa)
            // Xem khoảng cách => phụ thuộc vào tổng thời gian di chuyển (nên ko dùng chung 1 DOTween nào đó để DOMove cả 2 nhân vật đc)
            float spaceshipDistance = spaceshipTransform.localPosition.x;
            // Only the horizontal distance from the centre matters here; the sign is dropped.
            if (spaceshipDistance < 0){
                spaceshipDistance *= -1;
            }

            float owlDistance = owlTransform.localPosition.x;
            if (owlDistance < 0){
                owlDistance *= -1;
            }

            // The character that is further out moves back. If the owl is further out, the
            // spaceship comes forward in 1 s; otherwise the owl comes forward over the full 2.5 s.
            if (owlDistance > spaceshipDistance){
                MoveObject(false, 1f);
            }
            else{
                MoveObject(true, 2.5f);
            }
        }
        else
        {
            _slider.DOValue(1f, 1f).OnComplete(() =>
            {
            });
            fillFakeImage.DOFillAmount(1, 1f);
        }

        // Bắt đầu cho phép thực hiện GameObject.Instantiate() cho các game
        if (gameplayController){
            gameplayController._StartInstantiateGames = true;
        }
    }

    
    public void ShowTextPercentLoading()
    {
        // Floor keeps the label from showing 100% before the slider actually reaches 1; for
        // example, 0.995 shows as 99%.
        textLoading.text = "Loading..." + Math.Floor(_slider.value * 100).ToString() + "%";
    }

    /// <summary>
    /// Define hàm này. Hàm được gọi khi server đã trả về đủ danh sách game (trường hợp đã hiển thị panel này trước khi sever trả về kết quả)
    /// </summary>
    public void OnListGameLoadDone()
    {
        _slider.DOValue(1f, 0.5f).OnComplete(() =>
        {
        });
        fillFakeImage.DOFillAmount(1, 0.5f);
        // The value is read at once, before the 0.5 s tween moves it, so the label shows the old
        // percentage until Update refreshes it.
        textLoading.text = "Loading..." + Math.Floor(_slider.value * 100).ToString() + "%";
    }
}
