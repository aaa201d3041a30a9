/*
 * Decides whether benefit offers may be shown on the English home, the Math home and the banner
 * footer, and records analytics for the offer's view, click and register events. The gates combine
 * the "BABI_CLASS" package's days since activation, VIP status and a weekly cooldown kept in
 * PlayerPrefs as DataInfo.YES or NO strings. Static fields carry shared state between screens.
 * source names the entry point: it picks which per-source "already shown" flag is checked and
 * which channel is logged. sourceBackup holds the previous source while a keep-user popup takes
 * over. ReadConfigCMS sets the day threshold the gates use, so it must run first for config to
 * replace the default 15.
 */
using Game_1_Demo;
using Firebase.Analytics;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Text;
using Debug = UnityEngine.Debug;
using Lean.Localization;
using DG.Tweening;

namespace Benefit
{
    public class BenefitClass
    {
        #region define

        /// <summary>
        /// Entry points for the offer. The member name is logged as the analytics channel through
        /// ToString, so renaming a member changes the logged channel text.
        /// </summary>
        public enum BENEFIT_SOUCRE
        {
            LiveClass,
            Categories,
            Math,
            BannerFooter,
            KeepUser,
            PopupSuccess,
            None,
        }

        public enum BENEFIT_SOURCE_SCENE
        {
            HOME_ENGLISH,
            HOME_MATH,
            NONE,
        }

        public enum BENEFIT_TYPE_BACKGROUND
        {
            ENGLISH_1,
            ENGLISH_2,
            NONE,
        }

        /// <summary>
        /// Current entry point, read by the gates and the tracking methods. While it is None,
        /// isON_Math returns false and the view and click tracking do nothing.
        /// </summary>
        public static BENEFIT_SOUCRE source = BENEFIT_SOUCRE.None;
        /// <summary>
        /// Previous source, saved by the keep-user popup when it switches source to KeepUser.
        /// TrackingBenifit_Register copies it back into source when it is not None.
        /// </summary>
        public static BENEFIT_SOUCRE sourceBackup = BENEFIT_SOUCRE.None;

        public static BENEFIT_SOURCE_SCENE sourceSceen = BENEFIT_SOURCE_SCENE.NONE;

        public static BENEFIT_TYPE_BACKGROUND typeBackground = BENEFIT_TYPE_BACKGROUND.NONE;

        /// <summary>
        /// PlayerPrefs keys holding DataInfo.YES or NO, one "already shown" flag per source.
        /// isShowPopupWeekly checks the flag of the matching source and clears all three once a
        /// week has passed.
        /// </summary>
        public static string KEY_SHOW_CATEGORIES_BENEFIT = "KEY_SHOW_CATEGORIES_BENEFIT";
        public static string KEY_SHOW_LIVECLASS_BENEFIT = "KEY_SHOW_LIVECLASS_BENEFIT";
        public static string KEY_SHOW_MATH_BENEFIT = "KEY_SHOW_MATH_BENEFIT";

        /// <summary>
        /// Registration and cooldown keys. REGISTER_FORM_V3_SUCCESS_BENEFIT blocks the offer when
        /// YES. KEY_TIME_SHOW_POPUP_BENEFIT holds the last show time string.
        /// KEY_RESET_REGISTER_SUCCESS_BENEFIT marks that the weekly clear has already run.
        /// KEY_REGISTER_SUCCESS_ONLY_BENEFIT turns the cooldown logic on.
        /// </summary>
        public static string REGISTER_FORM_V3_SUCCESS_BENEFIT = "REGISTER_FORM_V3_SUCCESS_BENEFIT";
        public static string KEY_TIME_SHOW_POPUP_BENEFIT = "KEY_TIME_SHOW_POPUP_BENEFIT";
        public static string KEY_RESET_REGISTER_SUCCESS_BENEFIT = "KEY_RESET_REGISTER_SUCCESS_BENEFIT";
        public static string KEY_REGISTER_SUCCESS_ONLY_BENEFIT = "KEY_REGISTER_SUCCESS_ONLY_BENEFIT";


        #endregion

        /// <summary>
        /// Final condition for showing, read by isShowPopupWeekly. It is forced to false during the
        /// week after the last show.
        /// </summary>
        public static bool isShowBenefitOnHomeEnglish = false;

        /// <summary>
        /// Minimum days since the package's activation before any gate opens. The default is 15 and
        /// ReadConfigCMS replaces it. With 14 days the gates return false; with 15 they can return
        /// true.
        /// </summary>
        public static int DAY_START_REFERRAL_BENEFIT = 15;
        /// <summary>
        /// Footer banner gate, with no weekly cooldown. It is true only when the "BABI_CLASS"
        /// package entry exists, the user is VIP and the package's days since activation reach the
        /// threshold. List.Find yields null when no entry matches, which gives false.
        /// </summary>
        public static bool isON_BannerFooter()
        {

            PackageProduct p = DataManager.Instance.jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));

            if (p != null && Define.isUserVip() && p.daysTimeAfterActive >= DAY_START_REFERRAL_BENEFIT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears source, its backup and the scene source. typeBackground and
        /// isShowBenefitOnHomeEnglish are left as they are.
        /// </summary>
        public static void Reset()
        {
            BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.None;

            BenefitClass.sourceBackup = BenefitClass.BENEFIT_SOUCRE.None;

            BenefitClass.sourceSceen = BenefitClass.BENEFIT_SOURCE_SCENE.NONE;
        }

        /// <summary>
        /// Weekly cooldown gate used by isON_English and isON_Math. Without the register-success
        /// flag it only runs the block check. With the flag, the days since the stored show time
        /// choose one of three paths before the same block check.
        /// </summary>
        public static bool isShowPopupWeekly()
        {

            if (PlayerPrefs.GetString(KEY_REGISTER_SUCCESS_ONLY_BENEFIT, DataInfo.NO).Equals(DataInfo.YES))
            {

                // Parsed from the stored show time string.
                DateTime last_time = Define.ConvertStringtoDateTime(PlayerPrefs.GetString(KEY_TIME_SHOW_POPUP_BENEFIT));

                DateTime now = DateTime.Now;

                // Today is passed as its short date string, so its time of day is dropped before
                // the subtraction.
                TimeSpan ts = Define.ConvertStringtoDateTime(now.ToShortDateString()) - last_time;

                // Inside the week, e.g. 3 days after the last show, the offer is blocked and the
                // home English flag is cleared. The reset marker is set to NO so the clear below
                // can run once the week is over. A difference of 0 days skips both this branch and
                // the next, and falls through to the block check.
                if (ts.TotalDays < 7 && ts.TotalDays > 0)
                {
                    PlayerPrefs.SetString(KEY_RESET_REGISTER_SUCCESS_BENEFIT, DataInfo.NO);
                    BenefitClass.isShowBenefitOnHomeEnglish = false;
                    return false;
                }
                else if (ts.TotalDays >= 7
                    && PlayerPrefs.GetString(KEY_RESET_REGISTER_SUCCESS_BENEFIT, DataInfo.NO).Equals(DataInfo.NO))
                {
                    // A week or more, e.g. 10 days, with the reset marker NO: the register flag
                    // and all three per-source flags are cleared so the offer can return.
                    PlayerPrefs.SetString(REGISTER_FORM_V3_SUCCESS_BENEFIT, DataInfo.NO);
                    PlayerPrefs.SetString(KEY_SHOW_CATEGORIES_BENEFIT, DataInfo.NO);
                    PlayerPrefs.SetString(KEY_SHOW_LIVECLASS_BENEFIT, DataInfo.NO);
                    PlayerPrefs.SetString(KEY_SHOW_MATH_BENEFIT, DataInfo.NO);

                    // When home English is flagged, the offer shows now and the marker becomes
                    // YES, so later calls past the week skip the clear and go to the block check.
                    // Otherwise control falls through to that check.
                    if (BenefitClass.isShowBenefitOnHomeEnglish)
                    {
                        PlayerPrefs.SetString(KEY_RESET_REGISTER_SUCCESS_BENEFIT, DataInfo.YES);
                        return true;
                    }



                }

                // Block check: the offer is refused once the registration flag or the flag of the
                // current source is YES.
                string checkRegisterForm = PlayerPrefs.GetString(REGISTER_FORM_V3_SUCCESS_BENEFIT, DataInfo.NO);

                string keyCheckSoure = string.Empty;
                // Only Categories, Math and LiveClass map to a per-source flag key; for any other
                // source keyCheckSoure stays empty.
                switch (BenefitClass.source)
                {
                    case BenefitClass.BENEFIT_SOUCRE.Categories:
                        keyCheckSoure = KEY_SHOW_CATEGORIES_BENEFIT;
                        break;
                    case BenefitClass.BENEFIT_SOUCRE.Math:
                        keyCheckSoure = KEY_SHOW_MATH_BENEFIT;
                        break;
                    case BenefitClass.BENEFIT_SOUCRE.LiveClass:
                        keyCheckSoure = KEY_SHOW_LIVECLASS_BENEFIT;
                        break;
                }

                string checkKeyBySoure = PlayerPrefs.GetString(keyCheckSoure, DataInfo.NO);

                if (checkRegisterForm.Equals(DataInfo.YES) || checkKeyBySoure.Equals(DataInfo.YES))
                {
                    return false;
                }
                else
                if (BenefitClass.isShowBenefitOnHomeEnglish)
                {
                    return true;
                }
            }
            else
            {
                // Same block check as above, used when the register-success flag is not YES.
                string checkRegisterForm = PlayerPrefs.GetString(REGISTER_FORM_V3_SUCCESS_BENEFIT, DataInfo.NO);

                string keyCheckSoure = string.Empty;
                switch (BenefitClass.source)
                {
                    case BenefitClass.BENEFIT_SOUCRE.Categories:
                        keyCheckSoure = KEY_SHOW_CATEGORIES_BENEFIT;
                        break;
                    case BenefitClass.BENEFIT_SOUCRE.Math:
                        keyCheckSoure = KEY_SHOW_MATH_BENEFIT;
                        break;
                    case BenefitClass.BENEFIT_SOUCRE.LiveClass:
                        keyCheckSoure = KEY_SHOW_LIVECLASS_BENEFIT;
                        break;
                }

                string checkKeyBySoure = PlayerPrefs.GetString(keyCheckSoure, DataInfo.NO);

                if (checkRegisterForm.Equals(DataInfo.YES) || checkKeyBySoure.Equals(DataInfo.YES))
                {
                    return false;
                }
                else
                if (BenefitClass.isShowBenefitOnHomeEnglish)
                {
                    return true;
                }
            }

            // Reached when the block check passes but home English is not flagged.
            return false;
        }

        /// <summary>
        /// English home gate. The weekly cooldown must allow it first; then it applies the same
        /// package, VIP and day checks as the footer banner.
        /// </summary>
        public static bool isON_English()
        {
            if (!BenefitClass.isShowPopupWeekly())
            {
                return false;
            }

            PackageProduct p = DataManager.Instance.jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));

            if (p != null && Define.isUserVip() && p.daysTimeAfterActive >= DAY_START_REFERRAL_BENEFIT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Math home gate. It needs a source set, the weekly cooldown's approval, Math VIP status,
        /// the package day threshold and at least one played part in the Math config.
        /// </summary>
        public static bool isON_Math()
        {

            if (BenefitClass.source == BenefitClass.BENEFIT_SOUCRE.None)
            {
                return false;
            }

            if (!BenefitClass.isShowPopupWeekly())
            {
                return false;
            }

            PackageProduct p = DataManager.Instance.jalnenixConfigAPI.packageProducts.Find(x => x.product.Equals("BABI_CLASS"));

            if (p != null && Define.isUserVipMath() && p.daysTimeAfterActive >= DAY_START_REFERRAL_BENEFIT && DataManager.Instance.jalnenixMathConfig.countPartPlayed > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the day threshold from the "DAY_START_REFERRAL_BENEFIT" config node. A missing
        /// node leaves the current value; an empty value restores 15.
        /// </summary>
        public static void ReadConfigCMS()
        {
            NodeConfig _node = APIRequest.instance.dataConfig.data.configs.Find(x => x.key.Equals("DAY_START_REFERRAL_BENEFIT"));
            if (_node != null)
            {
                if (string.IsNullOrEmpty(_node.value))
                {
                    BenefitClass.DAY_START_REFERRAL_BENEFIT = 15;
                    return;
                }

                int day = 15;

                // int.TryParse writes 0 on failure, so a value such as "abc" sets the threshold to
                // 0 rather than keeping 15.
                int.TryParse(_node.value, out day);

                BenefitClass.DAY_START_REFERRAL_BENEFIT = day;

            }
        }

        /// <summary>
        /// Logs a view for the current source to Firebase Analytics and to
        /// TrackingForJalnenixServer. It skips when source is None, when Firebase auth is not
        /// available, or when Define.isPC() is true.
        /// </summary>
        public static void TrackingBenifit_View()
        {

            if (BenefitClass.source == BenefitClass.BENEFIT_SOUCRE.None)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Benifit_View", "channel", BenefitClass.source.ToString());

                // The server payload repeats the event name under trigger_event and the source
                // under channel.
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("trigger_event", "Benifit_View");
                properties.Add("channel", BenefitClass.source.ToString());

                DataManager.Instance.TrackingForJalnenixServer(properties);

            }
        }

        /// <summary>
        /// Same as the view event, logged under the name Benifit_Click.
        /// </summary>
        public static void TrackingBenifit_Click()
        {
            if (BenefitClass.source == BenefitClass.BENEFIT_SOUCRE.None)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Benifit_Click", "channel", BenefitClass.source.ToString());

                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("trigger_event", "Benifit_Click");
                properties.Add("channel", BenefitClass.source.ToString());

                DataManager.Instance.TrackingForJalnenixServer(properties);
            }
        }

        /// <summary>
        /// Register event. A saved backup is restored into source first, so a registration that
        /// passed through the keep-user popup is logged under the source saved before it.
        /// </summary>
        public static void TrackingBenifit_Register()
        {

            if(BenefitClass.sourceBackup != BenefitClass.BENEFIT_SOUCRE.None)
            {
                BenefitClass.source = BenefitClass.sourceBackup;
            }

            if (BenefitClass.source == BenefitClass.BENEFIT_SOUCRE.None)
            {
                return;
            }

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Benifit_Register", "channel", BenefitClass.source.ToString());

                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("trigger_event", "Benifit_Register");
                properties.Add("channel", BenefitClass.source.ToString());

                DataManager.Instance.TrackingForJalnenixServer(properties);
            }
        }
    }

}
