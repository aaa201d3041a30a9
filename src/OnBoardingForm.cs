/*
 * Runs the swipeable onboarding pages. On start it reports the screen, may hand over to login or
 * jump to the last page, and moves three elements to fixed heights. The next and drag callbacks
 * keep the buttons in step with the page and log page views.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

public class OnBoardingForm : MonoBehaviour
{
    public HorizontalScrollSnap HScr;
    public GameObject btnHocThuMienPhi;
    public GameObject btnLogin;
    public GameObject btnTiepTheo;
    public GameObject mPageIndexObj;

    public TMP_Text textLogin;

    private void Start()
    {
        // Runs before the position changes; an early return inside it still lets the positions
        // below be set.
        OnFailedValidateToken();

        Vector3 _pos = mPageIndexObj.GetComponent<RectTransform>().anchoredPosition;
        _pos.y = -457f;
        mPageIndexObj.GetComponent<RectTransform>().anchoredPosition = _pos;

        _pos = btnLogin.GetComponent<RectTransform>().anchoredPosition;
        _pos.y = 153f;
        btnLogin.GetComponent<RectTransform>().anchoredPosition = _pos;

        _pos = btnHocThuMienPhi.GetComponent<RectTransform>().anchoredPosition;
        _pos.y = 279f;
        btnHocThuMienPhi.GetComponent<RectTransform>().anchoredPosition = _pos;
    }

    public void TiepTheo()
    {
        HScr.NextScreen();
        HideOrShowBtn();
        
        // Adds one to the zero-based CurrentPage, so index 1 is reported as "step2".
        var pageNumber = "step" + (HScr.CurrentPage + 1);
        UsingFirebaseAnalytic.instance.OnboardingView(pageNumber);
    }

    public void DragEnd()
    {
        HideOrShowBtn();
    }

    public void DragTiepTheo()
    {
        // Unlike TiepTheo, no offset is added here: index 2 is reported as "step2".
        var pageNumber = "step" + HScr.CurrentPage;
        UsingFirebaseAnalytic.instance.OnboardingOnClickNext(HScr.CurrentPage);
        UsingFirebaseAnalytic.instance.OnboardingView(pageNumber);
    }

    private void OnFailedValidateToken()
    {
        UsingFirebaseAnalytic.instance.OnboardingScreen();
        // When isLogOut is set and isRemoteOnBoarding returns true, login is shown and the page
        // jump below is skipped.
        if (DataManager.Instance.jalnenixKeyBool.isLogOut && DataManager.Instance.isRemoteOnBoarding())
        {
            var registerLoginController = FindObjectOfType<RegisterLoginController>();
            registerLoginController?.ShowLogin();
            return;
        }

        if (APIRequest.instance.isFailedValidateToken)
        {
            // After a failed token check the last page opens directly, which is where the login
            // buttons appear.
            HScr.ChangePage(HScr._screens - 1);
            HideOrShowBtn();
        }
    }

    private void HideOrShowBtn()
    {
        // Only the last page shows the two entry buttons; earlier pages show only the next button.
        if (HScr.CurrentPage == HScr._screens - 1)
        {
            btnHocThuMienPhi.SetActive(true);
            btnLogin.SetActive(true);
            btnTiepTheo.SetActive(false);
        }
        else
        {
            btnHocThuMienPhi.SetActive(false);
            btnLogin.SetActive(false);
            btnTiepTheo.SetActive(true);
        }
    }
}
