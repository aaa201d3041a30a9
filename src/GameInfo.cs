using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpecialPackage
{
    #region SPECIAL PACKAGE -- KEY
    public static string KEY_SHOW_SPECIAL_PACKAGE = "KEY_SHOW_SPECIAL_PACKAGE";
    public static string KEY_SHOW_GUIDING = "KEY_SHOW_GUIDING";
    public static string KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES = "KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES";
    public static string KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL = "KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL";
    #endregion

    #region SPECIAL PACKAGE -- ACTION

    /// <summary>
    /// -1 means no special package page is open, and page indexes start above it.
    /// </summary>
    public static int currentPageSpecialPackage = -1; // -1 is no page

    /// <summary>
    /// Always returns false, so the special package suggestion popup never shows.
    /// </summary>
    public static bool isAllowShowPopupSuggestSpecialPackage()
    {
        return false;
    }
    #endregion
    #region SUGGEST SUMMER2024 PACKAGE -- KEY
    public static string KEY_SHOW_SUGGEST_SUMMER2024_PACKAGE = "SHOW_SUGGEST_SUMMER2024_PACKAGE";

    /// <summary>
    /// Every gate must pass: VIP user, Vietnam version, special package not already shown, not a
    /// review build, the summer package enabled in config, and being on the English home scene with
    /// the summer popup not yet shown.
    /// </summary>
    public static bool isShowSuggestSummer2024PackagePopup()
    {
        if (Define.isUserVip() == false || Define.isVietNamVersion() == false) 
        {
            return false;
        }
        if (PlayerPrefs.GetString(KEY_SHOW_SPECIAL_PACKAGE).Equals(DataInfo.YES))
        {
            return false;
        }

        if (DataManager.Instance.jalnenixKeyBool.isReview)
        {
            return false;
        }
        if (DataManager.Instance.jalnenixConfigAPI.isUsingSummerPackage2024 == false)
        {
            return false;
        }
        // Defaults to NO, so a user who has never seen it qualifies.
        if (Define.isSceneHomeEnglish() && PlayerPrefs.GetString(KEY_SHOW_SUGGEST_SUMMER2024_PACKAGE, DataInfo.NO).Equals(DataInfo.NO)) 
        {
            return true;
        }
         
        return false;
    }
    #endregion
}

public class SpecialPackageLevel2
{
    /// <summary>
    /// The "_2" suffix separates these keys from any earlier saved values.
    /// </summary>
    public static readonly string KEY_IS_ON_PACKAGE2 = "IS_ON_PACKAGE2_2";
    public static readonly string KEY_IS_ON_GIFTPACKAGE2 = "IS_ON_GIFTBOX_PACKAGE2_2";
    public static readonly string KEY_DAYS_PACKAGE2_OFF_POPUP = "DAYS_PACKAGE2_OFF_POPUP_2";

    private static bool isCompleteParentGate = false;
    /// <summary>
    /// Flow mới đã hoàn thành parentgate chưa
    /// </summary>
    public static bool IsCompleteParentGate {
        get { return isCompleteParentGate; }
        set { isCompleteParentGate = value; }
    }

    private static string comeFromSource = string.Empty;

    public static string ComeFromSource {
        get { return comeFromSource; }
        set { comeFromSource = value; }
    }

    private static bool isShowPopupPackageLevel2 = false;
    /// <summary>
    /// Hiện Popup package 2 day 1. Đã kiểm tra GBP2 ON
    /// </summary>
    public static bool IsShowPopupPackageLevel2 {
        get { return isShowPopupPackageLevel2; }
        set { isShowPopupPackageLevel2 = value; }
    }


    private static bool isFinishFirstPart = false;
    /// <summary>
    /// Player has completed the first part of lesson finished any time.
    /// </summary>
    public static bool IsFinishFirstPart {
        get { return isFinishFirstPart;  }
        set {  isFinishFirstPart = value; }
    }

    private static bool isFinishGetLevelInfo = false;
    /// <summary>
    /// Kiểm tra xong danh sách lesson đã học
    /// </summary>
    public static bool IsFinishGetLevelInfo {
        get { return isFinishGetLevelInfo; }
        set { isFinishGetLevelInfo = value; }
    }

    /// <summary>
    /// These per-phone keys keep popup state apart for each account on the same device; with no
    /// phone the keys collapse to the bare prefix.
    /// </summary>
    private static string GetKeyDayRegister() {
        return "DAY_REGISTER_PACKAGE_2_" + APIRequest.instance?.userInfo?.info?.phone;
    }
    private static string GetKeyShowPopupPakageLevel2() {
        return "SHOW_POPUP_PACKAGE_2_" + APIRequest.instance?.userInfo?.info?.phone;
    }
    private static string GetKeyUserFinishPart() {
        return "USER_FINISH_PART_" + APIRequest.instance?.userInfo?.info?.phone;
    }

    /// <summary>
    /// Decides whether the level 2 package popup shows this session. It does nothing without a
    /// phone, leaving the earlier flag values in place.
    /// </summary>
    public static void InitDataPackage2() {

        void CheckShowPopup() {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString(GetKeyShowPopupPakageLevel2(), string.Empty))) {
                IsShowPopupPackageLevel2 = true;
                return;
            }
            IsShowPopupPackageLevel2 = false;
        }

        // Returning before the reads stops all users without a phone from sharing the bare-prefix
        // keys.
        if (string.IsNullOrEmpty(APIRequest.instance?.userInfo?.info?.phone)) { 
            return;
        }
        string strDateRegister = PlayerPrefs.GetString(GetKeyDayRegister(), string.Empty);
        int remoteDayFinishPackage2 = APIRequest.instance.profileUser.days_finish_package_level2;
        IsFinishFirstPart = PlayerPrefs.GetInt(GetKeyUserFinishPart(), 0) == 1;
        // Nếu chưa từng lưu thời gian nhập môn và remote day datetime <= 1 >> Là lần đầu và chưa từng đi qua
        if (string.IsNullOrEmpty(strDateRegister) && remoteDayFinishPackage2 <= 1) {
            CheckShowPopup();
            return;
        }
        // Có remote data && remote week lớn hơn config week thì show popup
        if (remoteDayFinishPackage2 > DataManager.Instance?.jalnenixKeyInt?.dayPackageLevel2OffPopup) {
            IsShowPopupPackageLevel2 = true;
            return;
        }
        // Nếu ngày bữoi điều kiện trên thì kiểm tra ngày nhập môn
        CheckShowPopup();
    }

    /// <summary>
    /// Reset lại key này để tiếp tục hiện popup g.box cometeday vào
    /// </summary>
    public static void DeletedKeyShowPackageLevel2() {
        PlayerPrefs.DeleteKey(GetKeyShowPopupPakageLevel2());
    }

    public static void SaveKeyShowPopupPackageLevel2() {
        IsShowPopupPackageLevel2 = false;
        PlayerPrefs.SetString(GetKeyShowPopupPakageLevel2(), "ON");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores today's date at midnight in general ("G") format, which depends on the current
    /// culture.
    /// </summary>
    public static void SaveKeyDayRegisterPackageLevel2() {
        string key = GetKeyDayRegister();
        DateTime currentDateTime = DateTime.Now;
        DateTime registerDateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, 0, 0, 0);
        PlayerPrefs.SetString(key, registerDateTime.ToString("G"));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes only once; after that the in-memory flag short-circuits the call.
    /// </summary>
    public static void SaveUserFinishFirstPart() {
        // Hoàn thành lần đầu tiên là đủ
        if (isFinishFirstPart) {
            return;
        }
        isFinishFirstPart = true;
        PlayerPrefs.SetInt(GetKeyUserFinishPart(), 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reset lại session learn đi qua flow parentgate2, popup G.Box 2
    /// </summary>
    public static void ResetDataPackage2() {
        IsCompleteParentGate = false;
        IsShowPopupPackageLevel2 = false;
        IsFinishGetLevelInfo = false;
    }
}
