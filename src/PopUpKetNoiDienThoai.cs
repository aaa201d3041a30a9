/*
 * Shows a phone prompt whose button starts pulsing a quarter second after each enable. Each of its
 * three actions destroys the popup. Close first restores or hides onboarding when
 * isBackToOnboarding is set; add-phone opens the parent PhoneForm's input; has-account stores a
 * preference and switches to login.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PopUpKetNoiDienThoai : MonoBehaviour
{
    [HideInInspector] public bool isBackToOnboarding;
    [SerializeField] private Transform btnPhone;
    private Tween tween;
    private RegisterLoginForm registerLoginForm;
    private ProfileForm profileForm;
    private OnBoardingNew onBoardingNew;

    /// <summary>
    /// The close and has-account handlers read these references, so they are looked up again on
    /// every enable.
    /// </summary>
    private void OnEnable()
    {
        profileForm = GetComponentInParent<ProfileForm>();
        registerLoginForm = FindObjectOfType<RegisterLoginForm>();
        onBoardingNew = FindObjectOfType<OnBoardingNew>();
        Invoke(nameof(ShowEffectPhone), .25f);
    }

    public void OnclickButtonDong()
    {
        if (isBackToOnboarding)
        {
            profileForm.gameObject.SetActive(false);
            // The remote onboarding setting decides whether closing returns to onboarding and
            // restarts its guide, or hides onboarding.
            if (DataManager.Instance.isRemoteOnBoarding())
            {
                registerLoginForm.onBoardingNew.gameObject.SetActive(true);
                onBoardingNew?.RestartShowGuiding();
            }
            else
            {
                registerLoginForm.onBoardingNew.gameObject.SetActive(false);
            }
        }

        Destroy(gameObject);
    }


    private void ShowEffectPhone()
    {
        // A loop count of -1 with Yoyo scales up to 1.1 and back, 0.7 s each way, indefinitely.
        tween = btnPhone.transform.DOScale(1.1f, 0.7f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClickAddPhone()
    {
        UsingFirebaseAnalytic.instance.TrackingRegisterPhone_PutPhone();
        PhoneForm _phoneForm = GetComponentInParent<PhoneForm>();
        _phoneForm.OpenPanelPress(false);
        _phoneForm.SetActiveInputPhone();
        Destroy(gameObject);
    }

    public void OnClickHasAccount()
    {
        PlayerPrefs.SetString(DataInfo.KEY_PRESS_HAS_ACCOUNT, DataInfo.YES);
        FindObjectOfType<RegisterLoginController>()?.ShowLogin();
        registerLoginForm.onBoardingNew.OnClickShowLogin();
        profileForm.gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
