/*
 * Shows a popup whose text depends on the account: a register message and button when the user can
 * go on to MHBL or its gate, otherwise a VIP-only notice. Start logs a popup view for VIP users
 * without math VIP and for free new math users. The register button logs a click and hands off to
 * PanelStickerMath.GoToMHBL.
 */
using TMPro;
using UnityEngine;

public class RegisterMHBLMathFromPopup : MonoBehaviour
{
    [SerializeField]
    private TMP_Text contentText;
    [SerializeField]
    private TMP_Text buttonText;

    private string registerContent = string.Format("Nâng cấp gói VIP \n để trải nghiệm trọn bộ sticker");
    private string registerButtonText = string.Format("Đăng ký ngay");
    private string notifyContent = string.Format("Chức năng giới hạn \n chỉ dành cho VIP");
    private string notifyButtonText = string.Format("Xác nhận");
    private bool isRegisterType = false;

    void Start()
    {
        SetTypeUIByAccountCondition();
        SetUIByType();

        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.MathPopupView(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }

        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            UsingFirebaseAnalytic.instance.FreeUserMathPopupView(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }
    }

    /// <summary>
    /// The two branches match those in PanelStickerMath.GoToMHBL. The exception is a free new user
    /// on the registration day, who returns here with the notice type and never reaches the VIP
    /// check.
    /// </summary>
    private void SetTypeUIByAccountCondition()
    {
        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            if (!APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
                isRegisterType = true;
            return;
        }

        // for mhbl
        if (Define.isUserVip() && !Define.isUserVipMath() && DataManager.Instance.isRemoteMathMHBLActive() && DataManager.Instance.isShowMHBLMath())
        {
            isRegisterType = true;
            return;
        }
    }

    private void SetUIByType()
    {
        if (isRegisterType)
        {
            contentText.text = registerContent;
            buttonText.text = registerButtonText;
        }
        else
        {
            contentText.text = notifyContent;
            buttonText.text = notifyButtonText;
        }
    }

    /// <summary>
    /// The popup is destroyed after GoToMHBL in both types. On the notice type GoToMHBL may do
    /// nothing, so the click only closes the popup.
    /// </summary>
    public void OnClickRegister()
    {
        if (Define.isUserVip() && !Define.isUserVipMath())
        {
            UsingFirebaseAnalytic.instance.MathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }

        if (RemindLessonsForFreeUser.IsFreeUserMathNew())
        {
            UsingFirebaseAnalytic.instance.FreeUserMathPopupClick(DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL.ToString());
        }

        PanelStickerMath.instance.GoToMHBL();

        Destroy(gameObject);
    }

    public void OnClickClose()
    {
        Destroy(gameObject);
    }
}
