/*
 * Drives the phone-entry panel. As the field changes, its text is reformatted into hyphenated
 * digit groups, and the learn button changes colour and pulses once enough characters are typed.
 * When editing ends, the keyboard status and the platform decide whether to submit through
 * registerLogin, show an input hint, or switch to the press panel; the iOS path shares a click
 * flag with registerLogin. The panel also runs the one-minute OTP resend countdown, shows the
 * target number, plays a confirmation clip and reports panel switches as analytics events.
 */
using System.Collections;
using System.Text.RegularExpressions;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PhoneForm : MonoBehaviour
{
    [SerializeField]
    private Image imgBtnLearn;
    [SerializeField]
    private GameObject objPress;
    [SerializeField]
    private GameObject objNormal;
    [SerializeField]
    private GameObject gudingBtnLearn;
    [SerializeField]
    private GameObject guidingInputPhone;
    [SerializeField]
    private Color32 colorTrue;
    [SerializeField]
    private Color32 colorFalse;
    [SerializeField]
    private RegisterLoginController registerLogin;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip putCorrectPhoneClip;
    /// <summary>
    /// Scale pulse on the learn button. It is created on the first valid input, paused when the
    /// input becomes too short, and restarted from its beginning when the input is valid again.
    /// </summary>
    private Tween tween;

    public GameObject step1;

    public GameObject step2;

    public OfflineInputUserNameAndPassword formInputUserPass;

    public InputField inputPhone;

    public TMP_Text errorPhone;

    public TMP_Text toPhoneNumbers;

    public TMP_InputField inputOTP;

    public TMP_Text errorOTP;

    public TMP_Text timerPa;

    public TMP_Text timer;

    public Button reSend;

    public GameObject PopUpPhone;

    /// <summary>
    /// Minimum text length, hyphens included, that counts as complete; every change recalculates it
    /// as 12 with a leading zero and 11 otherwise.
    /// </summary>
    private int lengthValidate = 11;

    private void OnEnable()
    {
        // Focus is requested again after half a second, on top of the immediate request made by
        // OpenPanelPress(false) below.
        Invoke("SetActiveInputPhone", 0.5f);
        OpenPanelPress(false);
    }

    private void Start()
    {
        inputPhone.keyboardType = TouchScreenKeyboardType.NumberPad;
        inputPhone.onEndEdit.AddListener(delegate
        {
            // Off iOS, an empty field at end of edit opens the press panel at once; otherwise only
            // Done submits, and Canceled or LostFocus may show the hint.
            if (!Define.isiOS())
            {
                if (string.IsNullOrEmpty(inputPhone.text))
                {
                    OpenPanelPress(true);
                }
                else if (TouchScreenKeyboard.isSupported && inputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
                {
                    CheckKeyBoardDone();
                }
                else if (TouchScreenKeyboard.isSupported && (inputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled || inputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus))
                {
                    CheckKeyBoardUnFocus();
                }
            }
            else if (TouchScreenKeyboard.isSupported && inputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done)
            {
                CheckKeyBoardDone();
            }
            else if (string.IsNullOrEmpty(inputPhone.text))
            {
                // On iOS the empty case is deferred, so that a validate click arriving at about
                // the same time can be seen through the shared flag first.
                IsClickValidatePhone().Forget();
            }
            else
            {
                CheckKeyBoardUnFocus();
                // Clearing the shared flag here keeps an earlier validate click from suppressing
                // the press panel at a later empty end-edit.
                registerLogin.IsClickValidatePhone = false;
            }
        });
        inputPhone.onValueChanged.AddListener(delegate
        {
            ShowGudingBtnLearn();
        });
    }

    private void Update()
    {
        // Runs every frame, so a hint shown at end of edit disappears as soon as the field is
        // focused again.
        if (inputPhone.isFocused)
        {
            guidingInputPhone.SetActive(false);
        }
    }

    private void CheckKeyBoardDone()
    {
        registerLogin.GetPhoneNumbers();
    }

    private void CheckKeyBoardUnFocus()
    {
        // Shows the hint only for short input: under 12 characters with a leading zero, under 11
        // otherwise. A long enough number leaves the hint as it was.
        if (inputPhone.text.StartsWith("0") && inputPhone.text.Length < 12)
        {
            guidingInputPhone.SetActive(true);
        }
        else if (inputPhone.text.Length < 11)
        {
            guidingInputPhone.SetActive(true);
        }
    }

    private void ShowGudingBtnLearn()
    {
        // The length is measured on text that still holds hyphens from the previous pass. Typing a
        // tenth digit after "012-345-678" gives "012-345-6789", which is 12 characters and meets
        // the leading-zero threshold.
        lengthValidate = (inputPhone.text.StartsWith("0") ? 12 : 11);
        if (inputPhone.text.Length >= lengthValidate)
        {
            imgBtnLearn.color = colorTrue;
            gudingBtnLearn.SetActive(true);
            guidingInputPhone.SetActive(false);
            if (tween == null)
            {
                tween = imgBtnLearn.gameObject.transform.DOScale(1.2f, 0.7f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            }
            else if (!tween.IsPlaying())
            {
                tween.Restart();
            }
        }
        else
        {
            imgBtnLearn.color = colorFalse;
            gudingBtnLearn.SetActive(false);
            if (tween != null && tween.IsPlaying())
            {
                tween.Pause();
                // Pausing leaves the pulse at whatever scale it had reached, so a fixed resting
                // scale is set.
                imgBtnLearn.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
        }
        // Writing the formatted value back may raise the change event again, but the formatter
        // returns its own output unchanged, so that pass alters nothing. The caret goes to the end
        // because the inserted hyphens would otherwise leave it mid-number.
        inputPhone.text = PhoneNumberFormatter(inputPhone.text);
        inputPhone.caretPosition = inputPhone.text.Length;
    }

    private async UniTaskVoid IsClickValidatePhone()
    {
        // Waits 50 ms of scaled time so that a validate click in that window can set
        // registerLogin's flag. The flag is then read and cleared, so it applies to this end of
        // edit only.
        await UniTask.Delay(50, ignoreTimeScale: false, PlayerLoopTiming.Update);
        if (!registerLogin.IsClickValidatePhone)
        {
            OpenPanelPress(isPanelPress: true);
        }
        registerLogin.IsClickValidatePhone = false;
    }

    public void ResetInputPhone()
    {
        inputPhone.text = string.Empty;
    }

    public void PlayPutCorrectPhoneClip()
    {
        // Unity's bool conversion skips playback when either reference is unassigned or destroyed.
        if ((bool)audioSource && (bool)putCorrectPhoneClip)
        {
            audioSource.clip = putCorrectPhoneClip;
            audioSource.Play();
        }
    }

    public static string PhoneNumberFormatter(string value)
    {
        value = new Regex("[^\\d*]").Replace(value, string.Empty);
        // Strips every character but digits and the mask '*' first, so re-formatting already formatted text is stable. Digits
        // group as 3, 3-3-rest up to nine digits, 4-3-3 at ten, and 5-3-rest from eleven:
        // "01234567890" (11 digits) becomes "01234-567-890".
        value = ((value.Length != 0) ? ((value.Length < 4) ? string.Format("{0}", value.Substring(0, value.Length)) : ((value.Length < 7) ? string.Format("{0}-{1}", value.Substring(0, 3), value.Substring(3, value.Length - 3)) : ((value.Length <= 9) ? string.Format("{0}-{1}-{2}", value.Substring(0, 3), value.Substring(3, 3), value.Substring(6)) : ((value.Length == 10) ? string.Format("{0}-{1}-{2}", value.Substring(0, 4), value.Substring(4, 3), value.Substring(7)) : ((value.Length <= 10) ? value : string.Format("{0}-{1}-{2}", value.Substring(0, 5), value.Substring(5, 3), value.Substring(8))))))) : string.Empty);
        return value;
    }

    public string GetPhone()
    {
        // Returns the displayed text with its hyphens, not the bare digits.
        return inputPhone.text;
    }

    public void OpenPanelPress(bool isPanelPress)
    {
        // The press panel and the normal panel are shown one at a time, and each switch reports
        // its screen through UsingFirebaseAnalytic.
        if (isPanelPress)
        {
            objPress.SetActive(value: true);
            objNormal.SetActive(value: false);
            errorPhone.gameObject.SetActive(value: false);
            UsingFirebaseAnalytic.instance.TrackingSignUp_OnScreen_2();
        }
        else
        {
            objPress.SetActive(value: false);
            objNormal.SetActive(value: true);
            SetActiveInputPhone();
            UsingFirebaseAnalytic.instance.TrackingSignUp_OnScreen_1();
        }
    }

    public void OnTrackingBoxPhone()
    {
        UsingFirebaseAnalytic.instance.TrackingSignUp_BoxPhone_OnClick();
    }

    public void SetActiveInputPhone()
    {
        inputPhone.Select();
        inputPhone.ActivateInputField();
    }

    public void SetTime(float _time)
    {
        // Minutes are fixed at 00, so 45 gives "00:45s" and 60 would give "00:00s". StartCountdown
        // sets "01:00s" itself and passes only 59 down to 0.
        timer.text = "00:" + (_time % 60f).ToString("00") + "s";
    }

    public IEnumerator StartCountdown()
    {
        timer.text = "01:00s";
        timerPa.gameObject.SetActive(value: true);
        float timeGame = 60f;
        // Sixty one-second ticks, each showing the remaining seconds; after the tick that reaches
        // 0, the timer is hidden and the resend button appears.
        while (timeGame > 0f)
        {
            yield return new WaitForSeconds(1f);
            timeGame -= 1f;
            SetTime(timeGame);
        }
        timerPa.gameObject.SetActive(value: false);
        reSend.gameObject.SetActive(value: true);
    }

    public void SetHideBtnReSend()
    {
        reSend.gameObject.SetActive(value: false);
        // Hiding resend and starting the countdown together keeps resend unavailable until the
        // minute ends.
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        // Shows the number in the same hyphenated grouping, in TextMeshPro bold, after the
        // localized OTP_content text.
        toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.", LeanLocalization.GetTranslationText("OTP_content"), PhoneForm.PhoneNumberFormatter(input));
    }

    public void OnclickWhyPhone(bool type)
    {
        // The popup is parented to this form, and its isBackToOnboarding flag is set from the
        // argument.
        Object.Instantiate(PopUpPhone, base.gameObject.transform).GetComponent<PopUpKetNoiDienThoai>().isBackToOnboarding = type;
    }

    public void OnclickPolicy()
    {
        Define.ClickPolicy();
    }
}
