/*
 * The intro carousel on a HorizontalScrollSnap. Each time it is enabled it logs an analytics view.
 * From Start it moves to the next page every 4 seconds unless it has been stopped. NextScreen
 * handles page 4 as the last page: it pauses the timer, waits 5 seconds and goes back to page 0.
 * StopAutoNextPage turns the cycle off for good and is used when the user goes on to login.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace IxtaNix
{
    public class OnboardingMain : MonoBehaviour
    {
        OnboardingController mainController;
        [SerializeField]
        private HorizontalScrollSnap HScr;
        Tween tween;

        private bool isAutoNextPage = true;
        void Awake()
        {
            mainController = GetComponentInParent<OnboardingController>();
        }

        private void OnEnable()
        {
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_Onboarding_view();
        }

        private void Start()
        {
            AutoNextPage();
        }

        void AutoNextPage()
        {
            if (!isAutoNextPage)
            {
                return;
            }
            if (HScr.CurrentPage < 4)
            {
                // The first advance comes after 4 seconds and then every 4 seconds; the string
                // must match the NextPage method name.
                InvokeRepeating("NextPage", 4f, 4f);
            }
        }

        public void StopAutoNextPage(bool isKillTween)
        {
            isAutoNextPage = false;
            CancelInvoke("NextPage");
            if (isKillTween)
            {
                if (tween != null)
                {
                    tween.Kill();
                    tween = null;
                }
            }
        }

        void NextPage()
        {
            // A page is skipped while the user is pressing the carousel, so the timer never moves
            // a page under a drag.
            if (!HScr._pointerDown)
            {
                HScr.NextScreen();
            }
        }

        public void NextScreen()
        {
            // On page 4 the timer is cancelled; 5 seconds later the carousel goes back to page 0
            // and the 4-second cycle starts again.
            if (HScr.CurrentPage == 4)
            {
                CancelInvoke("NextPage");
                TaskUtil.Delay(this, () =>
                {
                    // The flag is checked again here, so a stop during the 5-second wait prevents
                    // the restart.
                    if (isAutoNextPage)
                    {
                        HScr.GoToScreen(0);
                        InvokeRepeating("NextPage", 4f, 4f);
                    }
                }, 5f);
            }
        }

        public void ShowHidePanel(bool isShow = false)
        {
            gameObject.SetActive(isShow);
        }

        public void OnClickRegister()
        {
            mainController?.ShowRegister();
            this.PostEvent(EventID.ONBOARDING_GUILDING_TRIAL_LEARN, false);
        }
        public void OnClickHasAccount()
        {
            //close panel register
            this.PostEvent(EventID.ONBOARDING_GUILDING_TRIAL_LEARN, false);
            // Passing true also kills any tween held in the tween field.
            StopAutoNextPage(true);
            mainController?.ShowLogin();
        }

    }
}
