/*
 * Decides whether a popup, a line alert, a home icon, a parent-setting entry and a notification
 * should show, and logs user clicks to analytics. ReadConfigCMS copies remote config values into
 * the static fields. The show checks combine those fields with the user's VIP state, the
 * registration day count and the day count of the BABI_CLASS package. That day count comes from
 * getDayActiveCode and is sorted into ranges by isD0D29, isD30D90 and isD90Above. UI code sets one
 * of the static enum selectors and then calls the matching Tracking_ method, which sends the event
 * to Firebase Analytics and to DataManager's server tracking. All state is static, so it is shared
 * by every caller.
 */
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using UnityEngine;

namespace ZalleBex
{
    public class MHBLJalnenixPro
    {
        /// <summary>
        /// These four flags start off false, and ReadConfigCMS never assigns them. While
        /// IS_ON_RENRETEC_INAPP is false, isON returns false. That makes isShowPopup,
        /// isShowLineAlert and isShowOnParentSetting return false, and lets isShowIconHome and
        /// isOnNotification pass their first check.
        /// </summary>
        public static bool IS_ON_RENRETEC_INAPP = false;
        public static bool IS_ON_SPIN_ICON_RENRETEC_INAPP = false;
        /// <summary>
        /// isShowPopup reads the ENG flag only in the home scene and the MATH flag only in scenes
        /// whose name starts with "Math_". In any other scene neither flag is read.
        /// </summary>
        public static bool IS_ON_POPUP_ENG_RENRETEC_INAPP = false;
        public static bool IS_ON_POPUP_MATH_RENRETEC_INAPP = false;

        /// <summary>
        /// Both values are raw strings that ReadConfigCMS overwrites from config. Nothing here
        /// parses them, so their format is whatever the config supplies.
        /// </summary>
        public static string AGE_RANGE_FORM3_MHBL_RENRETEC = "0-100";
        public static string IS_ON_DAY_NOTI_RENRETEC = "30";

        /// <summary>
        /// These flags gate isShowLineAlert in the home scene and in "Math_" scenes. ReadConfigCMS
        /// sets them true only for the value "ON" in any letter case.
        /// </summary>
        public static bool IS_ON_LINEALERT_ENG = true;
        public static bool IS_ON_LINEALERT_MATH = true;

        public static POPUP_FROM popupFrom = POPUP_FROM.NORMAL;
        /// <summary>
        /// These six enum fields choose the channel value that the Tracking_ methods send. Every
        /// Tracking_ method except Tracking_RenreTec_MHBL_Click_CTA_Session1 reads one of them and
        /// does nothing while it is None, so callers must assign it before the call.
        /// </summary>
        public static TAB mhblTab = TAB.None;
        public static MHBL_JALNENIX_PRO_CTA_SESSION mhblCTASession = MHBL_JALNENIX_PRO_CTA_SESSION.None;
        public static POPUP_SOURCE popupSource = POPUP_SOURCE.None;
        public static FORM2_CLICK form2Click = FORM2_CLICK.None;
        public static FORM3_CLICK form3Click = FORM3_CLICK.None;
        public static SWIPE mhblSwipe = SWIPE.None;

        /// <summary>
        /// Looks up four keys in the config list that APIRequest fetched. For each key, a missing
        /// entry leaves the field as it is, a null or empty value restores the field's default, and
        /// any other value is applied. APIRequest.instance.dataConfig and its configs list must
        /// already be loaded, because they are used without a null check.
        /// </summary>
        public static void ReadConfigCMS()
        {
            var _configs = APIRequest.instance.dataConfig.data.configs;
            // Find returns the first entry whose key matches exactly, case-sensitive, so any
            // duplicate key after the first is ignored.
            var data_age = _configs.Find(x => x.key.Equals("AGE_RANGE_FORM3_MHBL_RENRETEC"));
            if (data_age != null)
            {
                if (string.IsNullOrEmpty(data_age.value))
                {
                    AGE_RANGE_FORM3_MHBL_RENRETEC = "0-100";
                }
                else
                {
                    AGE_RANGE_FORM3_MHBL_RENRETEC = data_age.value;
                }
            }
            var data_age_value = _configs.Find(x => x.key.Equals("IS_ON_DAY_NOTI_RENRETEC"));
            if (data_age_value != null)
            {
                if (string.IsNullOrEmpty(data_age_value.value))
                {
                    IS_ON_DAY_NOTI_RENRETEC = "30";
                }
                else
                {
                    IS_ON_DAY_NOTI_RENRETEC = data_age_value.value;
                }
            }
            var data_line_1 = _configs.Find(x => x.key.Equals("IS_ON_LINEALERT_ENG"));
            if (data_line_1 != null)
            {
                if (string.IsNullOrEmpty(data_line_1.value))
                {
                    IS_ON_LINEALERT_ENG = true;
                }
                else
                {
                    // For example, "on" or "On" gives true, while "OFF", "1" or "true" all give
                    // false.
                    IS_ON_LINEALERT_ENG = (data_line_1.value.ToUpper().Equals("ON")) ? true : false;
                }
            }
            var data_line_2 = _configs.Find(x => x.key.Equals("IS_ON_LINEALERT_MATH"));
            if (data_line_2 != null)
            {
                if (string.IsNullOrEmpty(data_line_2.value))
                {
                    IS_ON_LINEALERT_MATH = true;
                }
                else
                {
                    IS_ON_LINEALERT_MATH = (data_line_2.value.ToUpper().Equals("ON")) ? true : false;
                }
            }
        }

        /// <summary>
        /// Returns true while the registration day count is 1 through 21 inclusive; 0, negative
        /// values and 22 or more return false. When it is true, isShowPopup and isShowLineAlert
        /// return false.
        /// </summary>
        public static bool isOffMHBL()
        {
            if (APIRequest.instance.profileUser.day_register_mhbl_renretec <= 21 && APIRequest.instance.profileUser.day_register_mhbl_renretec > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All three conditions must hold. isShowOnParentSetting, isShowPopup and isShowLineAlert
        /// need this to be true, while isShowIconHome and isOnNotification need it to be false.
        /// </summary>
        public static bool isON()
        {
            return IS_ON_RENRETEC_INAPP 
                   && Define.isUserVip() 
                   && APIRequest.instance.userInfo.info.is_allow_buy_renretec;
        }

        /// <summary>
        /// A plain threshold: vipDay 4999 gives false, and 5000 or more gives true.
        /// </summary>
        public static bool isVipEnglishFull()
        {
            return DataManager.Instance.jalnenixKeyProfile.vipDay >= 5000;
        }

        /// <summary>
        /// Takes the first package whose product is exactly "BABI_CLASS" and casts its
        /// daysTimeAfterActive to int. With no such package it returns 0, which falls in the
        /// isD0D29 range.
        /// </summary>
        public static int getDayActiveCode()
        {
            PackageProduct package = DataManager.Instance.jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));
            if (package != null)
            {
                return (int)package.daysTimeAfterActive;
            }
            return 0;
        }

        /// <summary>
        /// These ranges drive every show check: 0–29, 30–90, and 90 or more. Day 90 matches both
        /// isD30D90 and isD90Above, and the checks below test isD30D90 first. A negative count
        /// matches no range, so the checks reach their final return. Each range test calls
        /// getDayActiveCode again, which repeats the list search.
        /// </summary>
        public static bool isD0D29()
        {
            if (getDayActiveCode() >= 0 && getDayActiveCode() <= 29)
            {
                return true;
            }
            return false;
        }

        public static bool isD30D90()
        {
            if (getDayActiveCode() >= 30 && getDayActiveCode() <= 90)
            {
                return true;
            }
            return false;
        }

        public static bool isD90Above()
        {
            if (getDayActiveCode() >= 90)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Once isON holds, the true cases are: days 0–29 (isON has already required
        /// Define.isUserVip), days 30–90 with isVipEnglishFull whatever the math VIP state, and day
        /// 90 or later with any flags. For example, day 45 with vipDay 100 matches nothing and
        /// returns false, while day 120 with vipDay 100 returns true.
        /// </summary>
        public static bool isShowOnParentSetting()
        {
            if (isON() == false)
            {
                return false;
            }
            if (isD0D29() && Define.isUserVip())
            {
                return true;
            }
            if (isD30D90() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD30D90() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The checks run in this order: the registration-day window, then isON, then the per-scene
        /// gates, then the day-range checks. For the range checks, the first matching condition
        /// decides the result.
        /// </summary>
        public static bool isShowPopup()
        {
            if (isOffMHBL())
            {
                return false;
            }
            if (isON() == false)
            {
                return false;
            }
            if (Define.getNameScene().Equals(Define.SCENE_HOME))
            {
                // PlayerPrefs.GetInt returns 0 for a key that was never written, so a missing key
                // does not block the popup. A stored 1 or -1 blocks it; SaveData turns 1 back into
                // 0 but leaves -1 alone.
                if (PlayerPrefs.GetInt(DataInfo.KEY_SHOW_ENGLISH_JALNENIX_PRO) == -1 || PlayerPrefs.GetInt(DataInfo.KEY_SHOW_ENGLISH_JALNENIX_PRO) == 1)
                {
                    return false;
                }
                if (!IS_ON_POPUP_ENG_RENRETEC_INAPP)
                {
                    return false;
                }
            }
            // The home and "Math_" checks are separate, so a scene that matches neither skips both
            // gates.
            if (Define.getNameScene().StartsWith("Math_"))
            {
                if (PlayerPrefs.GetInt(DataInfo.KEY_SHOW_MATH_JALNENIX_PRO) == -1 || PlayerPrefs.GetInt(DataInfo.KEY_SHOW_MATH_JALNENIX_PRO) == 1)
                {
                    return false;
                }
                if (!IS_ON_POPUP_MATH_RENRETEC_INAPP)
                {
                    return false;
                }
            }
            // Days 0–29 with VIP give false, and every remaining true case needs
            // Define.isUserVipMath. For example, day 40 with vipDay 6000 and math VIP gives true;
            // the same user without math VIP gives false.
            if (isD0D29() && Define.isUserVip())
            {
                return false;
            }
            if (isD30D90() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD30D90() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return false;
            }
            if (isD90Above() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return false;
            }
            if (isD90Above() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && !Define.isUserVipMath())
            {
                return false;
            }
            if (isD90Above() && !isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the same results as isShowPopup, with two differences. The per-scene gates are the
        /// IS_ON_LINEALERT_ENG and IS_ON_LINEALERT_MATH config flags instead of the PlayerPrefs
        /// keys, and isON is checked before the registration-day window.
        /// </summary>
        public static bool isShowLineAlert()
        {
            if (isON() == false)
            {
                return false;
            }
            if (isOffMHBL())
            {
                return false;
            }
            if (Define.getNameScene().Equals(Define.SCENE_HOME) && !IS_ON_LINEALERT_ENG)
            {
                return false;
            }
            if (Define.getNameScene().StartsWith("Math_") && !IS_ON_LINEALERT_MATH)
            {
                return false;
            }
            if (isD0D29() && Define.isUserVip())
            {
                return false;
            }
            if (isD30D90() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD30D90() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return false;
            }
            if (isD90Above() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return false;
            }
            if (isD90Above() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && !Define.isUserVipMath())
            {
                return false;
            }
            if (isD90Above() && !isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the popup checks, this returns false whenever isON is true. After the spin-icon
        /// flag, only days 0–29 with VIP give false, and every later branch plus the final return
        /// gives true. The result is therefore: isON false, the spin flag on, and not (days 0–29
        /// with VIP). For example, a non-VIP user on day 10 gets true.
        /// </summary>
        public static bool isShowIconHome()
        {
            if (isON())
            {
                return false;
            }
            if (IS_ON_SPIN_ICON_RENRETEC_INAPP == false)
            {
                return false;
            }
            if (isD0D29() && Define.isUserVip())
            {
                return false;
            }
            if (isD30D90() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD30D90() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull())
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Works like isShowIconHome without the spin-icon flag. It returns false when isON is
        /// true, or for days 0–29 with VIP, and true otherwise, including for a negative day count.
        /// </summary>
        public static bool isOnNotification()
        {
            if (isON())
            {
                return false;
            }
            if (isD0D29() && Define.isUserVip())
            {
                return false;
            }
            if (isD30D90() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD30D90() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && !Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull() && Define.isUserVipMath())
            {
                return true;
            }
            if (isD90Above() && !isVipEnglishFull())
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Turns a stored 1 into 0 for the product key that matches the running product, so
        /// isShowPopup stops treating that key as blocking. A stored -1 or any other value stays as
        /// it is. The two keys are handled separately, so if both Define checks are true, both keys
        /// are reset.
        /// </summary>
        public static void SaveData()
        {
            if (Define.isBabilaEnglish() 
                && PlayerPrefs.GetInt(DataInfo.KEY_SHOW_ENGLISH_JALNENIX_PRO) == 1)
            {
                PlayerPrefs.SetInt(DataInfo.KEY_SHOW_ENGLISH_JALNENIX_PRO, 0);
            }
            if (Define.isBabilaMath() 
                && PlayerPrefs.GetInt(DataInfo.KEY_SHOW_MATH_JALNENIX_PRO) == 1)
            {
                PlayerPrefs.SetInt(DataInfo.KEY_SHOW_MATH_JALNENIX_PRO, 0);
            }
        }

        /// <summary>
        /// Each Tracking_ method follows the same pattern. It returns at once if its selector is
        /// None. Otherwise, and only when Firebase reports it is available and the platform is not
        /// PC, it logs the event with the selector's enum member name as "channel". It then sends
        /// the same trigger_event and channel pair to TrackingForJalnenixServer.
        /// </summary>
        public static void Tracking_RenreTec_Popup_View()
        {
            if (popupSource == POPUP_SOURCE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Popup_View", "channel", popupSource.ToString());
                // A new dictionary is built on every call, so entries from one event never carry
                // into the next.
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Popup_View");
                data.Add("channel", popupSource.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_Popup_Click()
        {
            if (popupSource == POPUP_SOURCE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Popup_Click", "channel", popupSource.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Popup_Click");
                data.Add("channel", popupSource.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        /// <summary>
        /// The Form1, Form2 and both Form3 events use popupSource as their channel, not form2Click
        /// or form3Click, so they report where the popup came from.
        /// </summary>
        public static void Tracking_RenreTec_Form1()
        {
            if (popupSource == POPUP_SOURCE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Form1", "channel", popupSource.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Form1");
                data.Add("channel", popupSource.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_Form2()
        {
            if (popupSource == POPUP_SOURCE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Form2", "channel", popupSource.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Form2");
                data.Add("channel", popupSource.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_Form3_99K()
        {
            if (popupSource == POPUP_SOURCE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Form3_99K", "channel", popupSource.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Form3_99K");
                data.Add("channel", popupSource.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_Form3_BL()
        {
            if (popupSource == POPUP_SOURCE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Form3_BL", "channel", popupSource.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Form3_BL");
                data.Add("channel", popupSource.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        /// <summary>
        /// Uses form2Click as the channel; MHBLJalnenixProForm2Controller assigns it just before
        /// calling this.
        /// </summary>
        public static void Tracking_RenreTec_Form2_Click()
        {
            if (form2Click == FORM2_CLICK.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Form2_Click", "channel", form2Click.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Form2_Click");
                data.Add("channel", form2Click.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        /// <summary>
        /// Uses form3Click as the channel, so the caller must set form3Click first or nothing is
        /// logged.
        /// </summary>
        public static void Tracking_RenreTec_Form3_Click()
        {
            if (form3Click == FORM3_CLICK.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_Form3_Click", "channel", form3Click.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_Form3_Click");
                data.Add("channel", form3Click.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_MHBL_MenuBar_Click()
        {
            if (mhblTab == TAB.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_MHBL_MenuBar_Click", "channel", mhblTab.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_MHBL_MenuBar_Click");
                data.Add("channel", mhblTab.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_MHBL_Slide_Swipe()
        {
            if (mhblSwipe == SWIPE.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_MHBL_Slide_Swipe", "channel", mhblSwipe.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_MHBL_Slide_Swipe");
                data.Add("channel", mhblSwipe.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        /// <summary>
        /// Unlike the other Tracking_ methods, this has no selector gate and sends no channel.
        /// Firebase gets only the event name, and the server payload holds only trigger_event.
        /// </summary>
        public static void Tracking_RenreTec_MHBL_Click_CTA_Session1()
        {
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_MHBL_Click_CTA_Session1");
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_MHBL_Click_CTA_Session1");
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        /// <summary>
        /// Footer and KeepUser both read mhblCTASession, so a value set for one click stays in
        /// place for the other until it is reassigned.
        /// </summary>
        public static void Tracking_RenreTec_MHBL_Click_CTA_Footer()
        {
            if (mhblCTASession == MHBL_JALNENIX_PRO_CTA_SESSION.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_MHBL_Click_CTA_Footer", "channel", mhblCTASession.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_MHBL_Click_CTA_Footer");
                data.Add("channel", mhblCTASession.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }

        public static void Tracking_RenreTec_MHBL_Click_CTA_KeepUser()
        {
            if (mhblCTASession == MHBL_JALNENIX_PRO_CTA_SESSION.None)
            {
                return;
            }
            if (UsingFirebaseAuth.instance.isAvailable == true && Define.isPC() == false)
            {
                FirebaseAnalytics.LogEvent("RenreTec_MHBL_Click_CTA_KeepUser", "channel", mhblCTASession.ToString());
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("trigger_event", "RenreTec_MHBL_Click_CTA_KeepUser");
                data.Add("channel", mhblCTASession.ToString());
                DataManager.Instance.TrackingForJalnenixServer(data);
            }
        }
    }
}
