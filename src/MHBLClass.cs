/*
 * Holds the static flags, selectors and tracking helpers for the MHBL flow. ReadConfigCMS copies
 * server config entries into the flags and age-range strings, MoveMHBL uses the version flags to
 * pick a scene, and the Tracking_ methods turn the flags plus caller-set selector fields into
 * analytics events. Callers assign a selector such as mhbl2TypeClick, mhbl2CTAFooterSession,
 * mhbl2Swipe, mhbl2Tab or mhbl2Form23, then call the matching Tracking_ method, which reads it at
 * send time. Each event goes to Firebase Analytics and, as a trigger_event dictionary, to
 * DataManager.TrackingForJalnenixServer. The nested classes model a bundle-list response, and the
 * enums supply the channel values.
 */
using IxtaNix;
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so one set of flags and selectors is shared by all callers, and a
/// selector keeps its last value until some caller assigns it again.
/// </summary>
public class MHBLClass
{
    /// <summary>
    /// Response holders typed as BundleMHBL, which wraps a resultCode and message around a
    /// DataBundle list of per-platform Bundle entries.
    /// </summary>
    public static MHBLClass.BundleMHBL bundleMHBL;
    public static MHBLClass.BundleMHBL bundleMHBLVersion3;

    /// <summary>
    /// Channel for the footer, keep-user and form-1 CTA events. Its enum member name is sent as the
    /// channel value, so None is reported if no caller has set it before such an event.
    /// </summary>
    public static MHBLClass.MHBL2_CTA_FOOTER_SESSION mhbl2CTAFooterSession = MHBLClass.MHBL2_CTA_FOOTER_SESSION.None;

    /// <summary>
    /// Must be set before Tracking_Normal_MHBL2_Slide_Swipe; while it is None that method returns
    /// without logging.
    /// </summary>
    public static MHBLClass.MHBL2_SWIPE mhbl2Swipe = MHBLClass.MHBL2_SWIPE.None;

    public static MHBLClass.MHBL2_TAB mhbl2Tab = MHBLClass.MHBL2_TAB.None;

    public static MHBLClass.MHBL2_FORM23 mhbl2Form23 = MHBLClass.MHBL2_FORM23.None;

    /// <summary>
    /// Selects which branch the CTA dispatcher methods follow. FOOTER and KEEP_USER each route to
    /// their own event, while FORM_1 and None send no branch event.
    /// </summary>
    public static MHBLClass.MHBL2_TYPE_CLICK mhbl2TypeClick = MHBLClass.MHBL2_TYPE_CLICK.None;

    public static MHBLClass.MHBL_STATE_DOWNLOAD stateDownload = MHBLClass.MHBL_STATE_DOWNLOAD.NONE;

    public static string versionForce = string.Empty;

    /// <summary>
    /// IS_ON_MHBL_VER2 and IS_ON_MHBL_NORMAL_VER3 pick the scene in MoveMHBL and also pick between
    /// the MHBL2 and MHBL3 event names. ReadConfigCMS sets neither of them.
    /// </summary>
    public static bool IS_ON_MHBL_VER2 = false;

    /// <summary>
    /// ReadConfigCMS overwrites this from the IS_ON_MHBL2_FORM1_ADDRESS entry, but only when that
    /// entry exists.
    /// </summary>
    public static bool IS_ON_MHBL2_FORM1_ADDRESS = true;

    public static bool IS_ON_MHBL2_FORM2_VER = true;

    /// <summary>
    /// Age ranges are kept as text, and ReadConfigCMS copies a non-empty server value verbatim with
    /// no check of its format.
    /// </summary>
    public static string NORMAL_MHBL2_FORM3_WARNING_AGE = "18-100";

    public static string NORMAL_MHBL2_FORM3_VERIFY_AGE = "21-50";

    /// <summary>
    /// Starts true while VER2 starts false, so until a caller changes either flag the MHBL3 event
    /// names are used.
    /// </summary>
    public static bool IS_ON_MHBL_NORMAL_VER3 = true;

    public static bool IS_ON_MHBL_NORMAL_FORM23_VER3 = true;

    public static string NORMAL_MHBL_FORM3_VERIFY_AGE_VER3 = "18-100";

    /// <summary>
    /// Chooses the next scene. When NonVipInstall.isNone() is true, either version flag leads to
    /// SCENE_MHBL_NORMAL_VER_2 and otherwise to SCENE_HOME_ACCOUNT; any other install goes to
    /// SCENE_MHBL through DEFINE.LoadScene.
    /// </summary>
    public static void MoveMHBL()
    {
        if (NonVipInstall.isNone())
        {
            // Ver3 shares the Ver2 scene. For example, with VER2 false and VER3 true (the initial
            // values), this still loads SCENE_MHBL_NORMAL_VER_2.
            if (IS_ON_MHBL_VER2 || IS_ON_MHBL_NORMAL_VER3)
            {
                Define.loadScene(Define.SCENE_MHBL_NORMAL_VER_2);
            }
            else
            {
                Define.loadScene(Define.SCENE_HOME_ACCOUNT);
            }
        }
        else
        {
            DEFINE.LoadScene(DEFINE.SCENE_MHBL);
        }
    }

    /// <summary>
    /// Copies six optional entries from the downloaded config list into the static fields. For each
    /// key, a missing entry keeps the field's current value, an empty value falls back to false or
    /// a literal range, and any other value is used. Boolean flags become true only when the value
    /// equals ON after ToUpper, so on and On count, but TRUE or 1 give false. Must run after
    /// APIRequest has filled dataConfig, since the chain is dereferenced without null checks.
    /// </summary>
    public static void ReadConfigCMS()
    {
        List<NodeConfig> list = APIRequest.instance.dataConfig.data.configs;
        // List.Find returns the first entry with a matching key, so if a key appears more than
        // once, the later entries are ignored.
        NodeConfig nodeConfig = list.Find((NodeConfig x) => x.key.Equals("IS_ON_MHBL2_FORM1_ADDRESS"));
        if (nodeConfig != null)
        {
            if (string.IsNullOrEmpty(nodeConfig.value))
            {
                MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS = false;
            }
            else
            {
                MHBLClass.IS_ON_MHBL2_FORM1_ADDRESS = nodeConfig.value.ToUpper().Equals("ON");
            }
        }
        // The config key here is IS_ON_MHBL2_FORM2, but the target field is IS_ON_MHBL2_FORM2_VER.
        // Renaming either one needs the other kept in step.
        NodeConfig nodeConfig1 = list.Find((NodeConfig x) => x.key.Equals("IS_ON_MHBL2_FORM2"));
        if (nodeConfig1 != null)
        {
            if (string.IsNullOrEmpty(nodeConfig1.value))
            {
                MHBLClass.IS_ON_MHBL2_FORM2_VER = false;
            }
            else
            {
                MHBLClass.IS_ON_MHBL2_FORM2_VER = nodeConfig1.value.ToUpper().Equals("ON");
            }
        }
        // String settings take the server text unchanged; only an empty value resets to a literal
        // range.
        NodeConfig nodeConfig2 = list.Find((NodeConfig x) => x.key.Equals("NORMAL_MHBL2_FORM3_WARNING_AGE"));
        if (nodeConfig2 != null)
        {
            if (string.IsNullOrEmpty(nodeConfig2.value))
            {
                MHBLClass.NORMAL_MHBL2_FORM3_WARNING_AGE = "18-100";
            }
            else
            {
                MHBLClass.NORMAL_MHBL2_FORM3_WARNING_AGE = nodeConfig2.value;
            }
        }
        NodeConfig nodeConfig3 = list.Find((NodeConfig x) => x.key.Equals("NORMAL_MHBL2_FORM3_VERIFY_AGE"));
        if (nodeConfig3 != null)
        {
            if (string.IsNullOrEmpty(nodeConfig3.value))
            {
                MHBLClass.NORMAL_MHBL2_FORM3_VERIFY_AGE = "21-45";
            }
            else
            {
                MHBLClass.NORMAL_MHBL2_FORM3_VERIFY_AGE = nodeConfig3.value;
            }
        }
        NodeConfig nodeConfig4 = list.Find((NodeConfig x) => x.key.Equals("IS_ON_MHBL_NORMAL_FORM23_VER3"));
        if (nodeConfig4 != null)
        {
            if (string.IsNullOrEmpty(nodeConfig4.value))
            {
                MHBLClass.IS_ON_MHBL_NORMAL_FORM23_VER3 = false;
            }
            else
            {
                MHBLClass.IS_ON_MHBL_NORMAL_FORM23_VER3 = nodeConfig4.value.ToUpper().Equals("ON");
            }
        }
        NodeConfig nodeConfig5 = list.Find((NodeConfig x) => x.key.Equals("NORMAL_MHBL_FORM3_VERIFY_AGE_VER3"));
        if (nodeConfig5 != null)
        {
            if (string.IsNullOrEmpty(nodeConfig5.value))
            {
                MHBLClass.NORMAL_MHBL_FORM3_VERIFY_AGE_VER3 = "18-100";
            }
            else
            {
                MHBLClass.NORMAL_MHBL_FORM3_VERIFY_AGE_VER3 = nodeConfig5.value;
            }
        }
    }

    /// <summary>
    /// Dispatches a CTA click by mhbl2TypeClick. FOOTER logs the footer click and KEEP_USER logs
    /// the keep-user click, while FORM_1 or None return without logging.
    /// </summary>
    public static void Tracking_Normal_MHBL2_CTA_Click()
    {
        MHBL2_TYPE_CLICK mHBL2TYPECLICK = mhbl2TypeClick;
        if (mHBL2TYPECLICK == MHBL2_TYPE_CLICK.FOOTER)
        {
            Tracking_Normal_MHBL2_Click_CTA_Footer();
            return;
        }
        if (mHBL2TYPECLICK != MHBL2_TYPE_CLICK.KEEP_USER)
        {
            return;
        }
        Tracking_Normal_MHBL2_ClickCTA_KeepUser();
    }

    /// <summary>
    /// The single-event methods below share one pattern. Inside the availability and non-PC gate,
    /// each picks an MHBL2 or MHBL3 name from the two version flags and logs it to Firebase
    /// Analytics. It then sends a dictionary with trigger_event set to that name to the server
    /// tracker.
    /// </summary>
    public static void Tracking_Normal_MHBL2_Click_CTA_Session1()
    {
        // The gate also wraps the server call, so on PC, or when UsingFirebaseAuth is unavailable,
        // neither destination receives the event.
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            // Only VER2 on gives the MHBL2 name, and only VER3 on gives the MHBL3 name.
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_Click_CTA_Session1";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_Click_CTA_Session1";
            }
            FirebaseAnalytics.LogEvent(empty);
            // A fresh dictionary on each call means Add never meets a key that is already present.
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Always tries the session-1 form-1 event first, then adds a footer or keep-user form-1 event
    /// by mhbl2TypeClick. A FOOTER click on form 1 therefore sends two events: Session1_Form1, then
    /// Footer_Form1.
    /// </summary>
    public static void Tracking_Normal_MHBL2_CTA_Form1()
    {
        Tracking_Normal_MHBL2_CTA_Session1_Form1();
        MHBL2_TYPE_CLICK mHBL2TYPECLICK = mhbl2TypeClick;
        if (mHBL2TYPECLICK == MHBL2_TYPE_CLICK.FOOTER)
        {
            Tracking_Normal_MHBL2_CTA_Footer_Form1();
            return;
        }
        if (mHBL2TYPECLICK != MHBL2_TYPE_CLICK.KEEP_USER)
        {
            return;
        }
        Tracking_Normal_MHBL2_CTA_KeepUser_Form1();
    }

    public static void Tracking_Normal_MHBL2_CTA_Session1_Form1()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_Session1_Form1";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_Session1_Form1";
            }
            FirebaseAnalytics.LogEvent(empty);
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_Normal_MHBL2_CTA_Footer_Form1()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_Footer_Form1";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_Footer_Form1";
            }
            // Firebase gets the channel as a single event parameter, while the server dictionary
            // carries it as a second key beside trigger_event. Both use the enum member name, for
            // example CTA_Footer_Section3.
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_Normal_MHBL2_Click_CTA_Footer()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_Click_CTA_Footer";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_Click_CTA_Footer";
            }
            // The footer click event also carries the channel, so mhbl2CTAFooterSession must be
            // set before the dispatcher runs.
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_Normal_MHBL2_CTA_KeepUser_Form1()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_KeepUser_Form1";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_KeepUser_Form1";
            }
            // Keep-user events also take their channel from mhbl2CTAFooterSession, so callers set
            // that field (for example to Click_Popup_Keepuser) before calling.
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_Normal_MHBL2_ClickCTA_KeepUser()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_Click_CTA_KeepUser";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_Click_CTA_KeepUser";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Form 2 has no session-level event. Only FOOTER and KEEP_USER produce an event here; FORM_1
    /// or None produce nothing.
    /// </summary>
    public static void Tracking_Normal_MHBL2_CTA_Form2()
    {
        if (mhbl2TypeClick == MHBLClass.MHBL2_TYPE_CLICK.FORM_1)
        {
            return;
        }
        switch (mhbl2TypeClick)
        {
            case MHBLClass.MHBL2_TYPE_CLICK.FOOTER:
                {
                    Tracking_Normal_MHBL2_CTA_Footer_Form2();
                    break;
                }
            case MHBLClass.MHBL2_TYPE_CLICK.KEEP_USER:
                {
                    Tracking_Normal_MHBL2_CTA_KeepUser_Form2();
                    break;
                }
        }
    }

    public static void Tracking_Normal_MHBL2_CTA_Footer_Form2()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_Footer_Form2";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_Footer_Form2";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_Normal_MHBL2_CTA_KeepUser_Form2()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_KeepUser_Form2";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_KeepUser_Form2";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Uses the same routing as the form-2 dispatcher and sends the form-3 variants.
    /// </summary>
    public static void Tracking_Normal_MHBL2_CTA_Form3()
    {
        if (mhbl2TypeClick == MHBLClass.MHBL2_TYPE_CLICK.FORM_1)
        {
            return;
        }
        switch (mhbl2TypeClick)
        {
            case MHBLClass.MHBL2_TYPE_CLICK.FOOTER:
                {
                    Tracking_Normal_MHBL2_CTA_Footer_Form3();
                    break;
                }
            case MHBLClass.MHBL2_TYPE_CLICK.KEEP_USER:
                {
                    Tracking_Normal_MHBL2_CTA_KeepUser_Form3();
                    break;
                }
        }
    }

    public static void Tracking_Normal_MHBL2_CTA_Footer_Form3()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_Footer_Form3";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_Footer_Form3";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_Normal_MHBL2_CTA_KeepUser_Form3()
    {
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_CTA_KeepUser_Form3";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_CTA_KeepUser_Form3";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2CTAFooterSession.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2CTAFooterSession.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Returns before the gate when mhbl2Swipe is None, so the channel sent is a real swipe member
    /// name such as BannerSlide_Swipe.
    /// </summary>
    public static void Tracking_Normal_MHBL2_Slide_Swipe()
    {
        if (mhbl2Swipe == MHBLClass.MHBL2_SWIPE.None)
        {
            return;
        }
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_Slide_Swipe";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_Slide_Swipe";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2Swipe.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2Swipe.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Uses the same None guard and reports the tab member name, for example Menu_Tab2, as the
    /// channel.
    /// </summary>
    public static void Tracking_Normal_MHBL2_MenuBar_Click()
    {
        if (mhbl2Tab == MHBLClass.MHBL2_TAB.None)
        {
            return;
        }
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_MenuBar_Click";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_MenuBar_Click";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2Tab.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2Tab.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Form23 events carry the step member name, such as Form3_PH_verify, as the channel; None
    /// sends nothing.
    /// </summary>
    public static void Tracking_Normal_MHBL2_Form23()
    {
        if (mhbl2Form23 == MHBLClass.MHBL2_FORM23.None)
        {
            return;
        }
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL2_Form23";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "Normal_MHBL3_Form23";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", mhbl2Form23.ToString());
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", mhbl2Form23.ToString());
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// The COD and Form events take their channel from DataManager's
    /// jalnenixState.channelInfoParent instead of the static selectors. The value is read before
    /// the gate, so it is evaluated even when nothing is sent.
    /// </summary>
    public static void Tracking_MHBL_Ver2_COD()
    {
        string str = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver2_COD";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver3_COD";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", str);
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", str);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Same as the COD event, but with the Form1 name pair.
    /// </summary>
    public static void Tracking_MHBL_Ver2_Form1()
    {
        string str = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver2_Form1";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver3_Form1";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", str);
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", str);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_MHBL_Ver2_Form2()
    {
        string str = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver2_Form2";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver3_Form2";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", str);
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", str);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    public static void Tracking_MHBL_Ver2_Form3()
    {
        string str = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = string.Empty;
            if (IS_ON_MHBL_VER2 && !IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver2_Form3";
            }
            else if (!IS_ON_MHBL_VER2 && IS_ON_MHBL_NORMAL_VER3)
            {
                empty = "MHBL_Ver3_Form3";
            }
            FirebaseAnalytics.LogEvent(empty, "channel", str);
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", str);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// Uses one fixed name with no version check, so it is sent whatever the two version flags
    /// hold.
    /// </summary>
    public static void Tracking_MHBL_Ver3_View()
    {
        string str = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
        if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
        {
            string empty = "MHBL_Ver3_View";
            FirebaseAnalytics.LogEvent(empty, "channel", str);
            Dictionary<string, string> strs = new Dictionary<string, string>();
            strs.Add("trigger_event", empty);
            strs.Add("channel", str);
            DataManager.Instance.TrackingForJalnenixServer(strs);
        }
    }

    /// <summary>
    /// One entry of a bundle list: a name, separate per-platform strings for android, ios and pc,
    /// and a version string.
    /// </summary>
    public class Bundle
    {
        public string name { get; set; }

        public string android { get; set; }

        public string ios { get; set; }

        public string pc { get; set; }

        public string version { get; set; }

        public Bundle()
        {
        }
    }

    public class DataBundle
    {
        public List<MHBLClass.Bundle> bundle { get; set; }

        public DataBundle()
        {
        }
    }

    /// <summary>
    /// Top-level response: resultCode and message beside a DataBundle whose bundle property holds
    /// the Bundle list.
    /// </summary>
    public class BundleMHBL
    {
        public int resultCode { get; set; }

        public string message { get; set; }

        public MHBLClass.DataBundle data { get; set; }

        public BundleMHBL()
        {
        }
    }

    /// <summary>
    /// Member names double as the channel string for CTA events, so renaming one changes the value
    /// sent to analytics. None sits last and marks that no channel is set.
    /// </summary>
    public enum MHBL2_CTA_FOOTER_SESSION
    {
        CTA_Form1,
        CTA_Footer_Section3,
        CTA_Footer_Section4,
        CTA_Footer_Section5,
        CTA_Footer_Section6,
        CTA_Footer_Section7,
        CTA_Footer_Section8,
        Click_Popup_Keepuser,
        Close_Popup_Keepuser,
        ClickBack,
        None
    }

    /// <summary>
    /// Form 2 and form 3 steps. Tracking_Normal_MHBL2_Form23 skips None and sends any other
    /// member's name.
    /// </summary>
    public enum MHBL2_FORM23
    {
        Form2_showup,
        Form2_clickPH,
        Form2_clickTE,
        Form2_close,
        Form3_showup,
        Form3_warning,
        Form3_PH_verify,
        Form3_PH_nonverify,
        Form3_close,
        Form3_finish,
        None
    }

    public enum MHBL2_SWIPE
    {
        BannerSlide_Swipe,
        SectionSlide_Swipe,
        None
    }

    public enum MHBL2_TAB
    {
        Menu_Tab1,
        Menu_Tab2,
        Menu_Tab3,
        Menu_Tab4,
        None
    }

    /// <summary>
    /// None has underlying value 3 because it follows the three click kinds. The dispatchers
    /// compare against members, not numbers.
    /// </summary>
    public enum MHBL2_TYPE_CLICK
    {
        FORM_1,
        FOOTER,
        KEEP_USER,
        None
    }

    /// <summary>
    /// Download status held in stateDownload, which starts at NONE.
    /// </summary>
    public enum MHBL_STATE_DOWNLOAD
    {
        DOWNLOADING,
        ERROR,
        SUCCESS,
        NONE
    }
}
