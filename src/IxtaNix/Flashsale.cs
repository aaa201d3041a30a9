/*
 * Keeps flash-sale settings read from the CMS config in static fields and sends flash-sale funnel
 * events to analytics. ReadConfigCMS looks up three keys in APIRequest.instance.dataConfig and
 * overwrites only the fields whose keys are present, so an absent key keeps the initializer value
 * or the last value read. Every tracking method follows one pattern: it returns at once when
 * DataManager's sourceMHBLFlashSale is NONE, and otherwise, only when Firebase is available and
 * the build is not PC, logs a Firebase Analytics event and sends the same event name, channel,
 * profile id and user id to DataManager.TrackingForJalnenixServer. GiftBox uses isON to choose
 * between these methods and the UsingFirebaseAnalytic ones.
 */
using Firebase.Analytics;
using System.Collections.Generic;
using System;
using UnityEngine;
using IxtaNix;

namespace IxtaNix
{
    public class Flashsale
    {
        /// <summary>
        /// Flash-sale switch set by ReadConfigCMS; it becomes true only when the CMS value
        /// upper-cases to exactly "ON".
        /// </summary>
        public static bool CYROTO_IS_ON_FLASHSALE = false;

        /// <summary>
        /// Parent and kid age ranges for form 3, kept as raw strings. ReadConfigCMS copies any
        /// non-empty CMS value verbatim without parsing it, and restores these same defaults when
        /// the CMS value is empty.
        /// </summary>
        public static string CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT_FLASHSALE = "18-100";
        public static string CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID_FLASHSALE = "3-8";

        public static MHBL_FORM2_TYPE_USER form2TypeUser = MHBL_FORM2_TYPE_USER.NONE;

        /// <summary>
        /// GiftBox checks this on each enable and each click to decide whether tracking goes
        /// through this class or through UsingFirebaseAnalytic.
        /// </summary>
        public static bool isON()
        {
            return false;
        }

        /// <summary>
        /// Must run after APIRequest has filled dataConfig; before that, or while data is null, it
        /// returns without touching any field. Each key is handled independently, so a missing or
        /// empty entry for one key does not affect the other two.
        /// </summary>
        public static void ReadConfigCMS()
        {
            if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
            {
                List<NodeConfig> t_configs = APIRequest.instance.dataConfig.data.configs;
                // List.Find returns the first entry whose key matches exactly (case-sensitive), or
                // null when none does, so with duplicate keys the earliest one wins.
                NodeConfig t_isONechProject = t_configs.Find(x => x.key.Equals("CYROTO_IS_ON_FLASHSALE"));

                if (t_isONechProject != null)
                {
                    // A present but null or empty value turns the switch off instead of keeping
                    // the earlier setting.
                    if (String.IsNullOrEmpty(t_isONechProject.value))
                    {
                        CYROTO_IS_ON_FLASHSALE = false;
                    }
                    else
                    {
                        // Case-insensitive match: "on", "On" and "ON" all give true, while "yes",
                        // "1" or "ON " with a trailing space give false.
                        CYROTO_IS_ON_FLASHSALE = t_isONechProject.value.ToUpper().Equals("ON");
                    }
                }

                NodeConfig _f3_ver1_input_year_parent_flashsale = t_configs.Find(x => x.key.Equals("CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT_FLASHSALE"));

                if (_f3_ver1_input_year_parent_flashsale != null)
                {
                    // An empty value resets the range to the "18-100" default instead of leaving a
                    // previous CMS value in place.
                    if (String.IsNullOrEmpty(_f3_ver1_input_year_parent_flashsale.value))
                    {
                        CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT_FLASHSALE = "18-100";
                    }
                    else
                    {
                        // Stored as-is, so "20-60" stays "20-60"; the format is not checked here.
                        CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT_FLASHSALE = _f3_ver1_input_year_parent_flashsale.value;
                    }
                }

                NodeConfig _f3_ver1_input_year_kid_flashsale = t_configs.Find(x => x.key.Equals("CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID_FLASHSALE"));

                if (_f3_ver1_input_year_kid_flashsale != null)
                {
                    // Same reset rule as the parent range, with "3-8" as the default.
                    if (String.IsNullOrEmpty(_f3_ver1_input_year_kid_flashsale.value))
                    {
                        CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID_FLASHSALE = "3-8";
                    }
                    else
                    {
                        CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID_FLASHSALE = _f3_ver1_input_year_kid_flashsale.value;
                    }
                }
            }
        }

        /// <summary>
        /// _channel overrides the reported channel. GiftBox passes its SOURCE_MHBL name here, while
        /// a null or empty argument falls back to the flash-sale source name.
        /// </summary>
        public static void TrackingIxtaNix_ViewPopup(string _channel = null)
        {
            // NONE means no flash-sale source has been set, so nothing is sent to either Firebase
            // or the tracking server.
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            // Example: with _channel null and sourceMHBLFlashSale holding member X, the channel is
            // the string "X"; with _channel "ABC" the channel is "ABC".
            string t_channel = (String.IsNullOrEmpty(_channel)) ? DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString() : _channel;

            // Both sends sit behind this check, so on PC or without Firebase the event reaches
            // neither Firebase nor the tracking server.
            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                // Uses the single-parameter overload, so the event carries one string parameter
                // named channel.
                FirebaseAnalytics.LogEvent(
                    "Popup_view_FlashSale",
                    "channel", t_channel);

                // A fresh dictionary is built on every call and each key is added once, so Add
                // cannot throw on a duplicate key; profileid and userid are read from
                // jalnenixKeyProfile at call time.
                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "Popup_view_FlashSale");
                t_trackingVariable.Add("channel", t_channel);
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ Popup_view_FlashSale ] with parameeeeeeeee:    " + t_channel);
            }
        }

        /// <summary>
        /// Unlike TrackingIxtaNix_ViewPopup, this method takes no channel argument, so the channel
        /// is always the name of sourceMHBLFlashSale.
        /// </summary>
        public static void TrackingIxtaNix_CTA_MHBL_Ver1_click()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC()) 
            {
                FirebaseAnalytics.LogEvent(
                    "CTA_MHBL_Ver1_click_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "CTA_MHBL_Ver1_click_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ CTA_MHBL_Ver1_click_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Called from GiftBox.OnClickGift when isON reports true; it sends CTA_Click_FlashSale
        /// with the same gating and payload as the other events.
        /// </summary>
        public static void TrackingIxtaNix_CTA_click()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent(
                    "CTA_Click_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "CTA_Click_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ CTA_Click_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Same gate and payload shape as the methods above; only the event name
        /// MHBL_Ver1_view_FlashSale differs.
        /// </summary>
        public static void TrackingIxtaNix_MHBL_Ver1_view()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent(
                    "MHBL_Ver1_view_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "MHBL_Ver1_view_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ MHBL_Ver1_view_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Returns silently both under the NONE source and on PC, so a missing
        /// MHBL_Ver1_Form1_register_FlashSale event can come from either gate.
        /// </summary>
        public static void TrackingIxtaNix_MHBL_Ver1_Form1_register()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC()) 
            {
                FirebaseAnalytics.LogEvent(
                    "MHBL_Ver1_Form1_register_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "MHBL_Ver1_Form1_register_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ MHBL_Ver1_Form1_register_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Mirror of TrackingIxtaNix_MHBL_Ver1_Form2_selectkid below; the two differ only in event
        /// name, so any change to the payload has to be made in both.
        /// </summary>
        public static void TrackingIxtaNix_MHBL_Ver1_Form2_selectparent()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent(
                    "MHBL_Ver1_Form2_selectparent_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "MHBL_Ver1_Form2_selectparent_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ MHBL_Ver1_Form2_selectparent_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Sends MHBL_Ver1_Form2_selectkid_FlashSale as both the Firebase event name and
        /// trigger_event.
        /// </summary>
        public static void TrackingIxtaNix_MHBL_Ver1_Form2_selectkid()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent(
                    "MHBL_Ver1_Form2_selectkid_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "MHBL_Ver1_Form2_selectkid_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ MHBL_Ver1_Form2_selectkid_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Mirror of TrackingIxtaNix_MHBL_Ver1_Form3_registerkid below; the two differ only in
        /// event name, so any change to the payload has to be made in both.
        /// </summary>
        public static void TrackingIxtaNix_MHBL_Ver1_Form3_registerparent()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent(
                    "MHBL_Ver1_Form3_registerparent_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "MHBL_Ver1_Form3_registerparent_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ MHBL_Ver1_Form3_registerparent_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }

        /// <summary>
        /// Sends MHBL_Ver1_Form3_registerkid_FlashSale with the same channel and ids as every other
        /// event here.
        /// </summary>
        public static void TrackingIxtaNix_MHBL_Ver1_Form3_registerkid()
        {
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.NONE)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent(
                    "MHBL_Ver1_Form3_registerkid_FlashSale",
                    "channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());

                Dictionary<string, string> t_trackingVariable = new Dictionary<string, string>();
                t_trackingVariable.Add("trigger_event", "MHBL_Ver1_Form3_registerkid_FlashSale");
                t_trackingVariable.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
                t_trackingVariable.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
                t_trackingVariable.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

                DataManager.Instance.TrackingForJalnenixServer(t_trackingVariable);

                Debug.LogError("Event: [ MHBL_Ver1_Form3_registerkid_FlashSale ] with parameeeeeeeee:    " + DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale.ToString());
            }
        }
    }
}
