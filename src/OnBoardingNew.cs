/*
 * Runs an auto-advancing onboarding carousel. On enable it reports the screen, shows a guide after
 * three seconds, starts a four-second page timer and pulses the trial button. The stop and disable
 * methods turn the timer, the tween and the guide off once the user takes over.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI.Extensions;

public class OnBoardingNew : MonoBehaviour
{
    [SerializeField] GameObject guiding;
    [SerializeField] Transform btnLearnTrial;

    /// <summary>
    /// Checked when the delayed guide callback fires, so a DisableGuiding call within those three
    /// seconds keeps the guide hidden.
    /// </summary>
    public bool isShowGuiding = true;
    /// <summary>
    /// Checked by AutoNextPage and by the pending wrap in NextScreen; StopAutoNextPage clears it.
    /// </summary>
    public bool isAutoNextPage = true;

    public HorizontalScrollSnap HScr;

    private Tween tween;

    private void OnEnable()
    {
        TrackingOnScreen();

        this.isShowGuiding = true;
        ShowGuiding(true);
        AutoNextPage();

        // The pulse starts 0.35 seconds after enable.
        Invoke(nameof(ShowEffectTrialLearn), .35f);
    }

    private void ShowEffectTrialLearn()
    {
        btnLearnTrial.transform.localScale = Vector3.one;

        // Only one tween is kept, so a second call just resets the scale; after
        // StopAutoNextPage(true) a new one can be made.
        if (this.tween == null)
        {
            this.tween = btnLearnTrial.transform.DOScale(1.1f, .7f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    private void ShowGuiding(bool isShow)
    {
        if (this.guiding == null)
        {
            return;
        }

        TaskUtil.Delay(this, delegate
        {
            if (this.isShowGuiding)
                this.guiding.SetActive(isShow);
        }, time: 3);
    }

    // Show lại hiệu ứng guiding + trang tự động qua trang khác
    public void RestartShowGuiding()
    {
        this.isShowGuiding = true;
        this.isAutoNextPage = true;

        ShowGuiding(true);
        AutoNextPage();
    }

    // Disable guiding..
    public void DisableGuiding()
    {
        this.isShowGuiding = false;
        this.guiding.SetActive(false);
    }

    /// <summary>
    /// Tự động di chuyển trang theo thời gian định sẵn
    /// </summary>
    private void AutoNextPage()
    {
        if (!this.isAutoNextPage)
        {
            return;
        }

        // Schedules NextPage every four seconds, the first after four, but only while the current
        // page is below 4.
        if (this.HScr.CurrentPage < 4)
        {
            InvokeRepeating(nameof(NextPage), 4, 4);
        }
    }

    /// <summary>
    /// Tắt việc tự động di chuyển trang
    /// </summary>
    /// <param name="isKillTween">Kill nột ứng dụng đã active</param>
    public void StopAutoNextPage(bool isKillTween)
    {
        this.isAutoNextPage = false;

        CancelInvoke(nameof(NextPage));

        btnLearnTrial.transform.localScale = Vector3.one;

        if (isKillTween && this.tween != null)
        {
            this.tween.Kill();
            this.tween = null;
            btnLearnTrial.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Next page
    /// </summary>
    private void NextPage()
    {
        // Skips the step while the scroll view reports a pointer held down.
        if (!this.HScr._pointerDown)
        {
            this.HScr.NextScreen();
        }
    }

    public void NextScreen()
    {
        // On page 4 the timer stops. Five seconds later, if auto-advance is still on, the carousel
        // jumps to page 0 and restarts the four-second timer.
        if (this.HScr.CurrentPage == 4)
        {
            CancelInvoke(nameof(NextPage));

            TaskUtil.Delay(this, delegate
            {
                if (this.isAutoNextPage)
                {
                    this.HScr.GoToScreen(0);
                    InvokeRepeating(nameof(NextPage), 4, 4);
                }
            }, time: 5);
        }
    }

    // Firebase
    public void TrackingOnScreen()
    {
        UsingFirebaseAnalytic.instance.TrackingOnBoardingNew_OnScreen();
    }

    public void TrackingLearnTrial()
    {
        UsingFirebaseAnalytic.instance.TrackingOnBoardingNew_LearnTrial();
        UsingFirebaseAnalytic.instance.TrackingOnBoardingNew_LearnTrial_FromAll();
    }

    public void TrackingHasAccount()
    {
        UsingFirebaseAnalytic.instance.TrackingOnBoardingNew_HasAccount();
    }

    public void OnClickShowLogin()
    {
        TrackingHasAccount();
        StopAutoNextPage(true);
        DisableGuiding();
    }
}
