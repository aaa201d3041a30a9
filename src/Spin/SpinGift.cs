/*
 * Holds the shared static state of the spin-gift and video popups: CMS config, download and video
 * status, cached file paths, and which click or close action the user took. ReadConfigCMS fills
 * the config strings and the loop count that PopupVideoDownloadForce later parses, and those
 * downloads do nothing until it has stored a config. Each tracking method sends one named event to
 * Firebase Analytics and the same event to DataManager's server tracking, but only when Firebase
 * is available and the app is not running on PC. DeleleFolder clears the subfolders of a given
 * path.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Spin
{
    public class SpinGift
    {
        public static bool isChecNewDayOnly = false;
        public static STATE_DOWNLOAD stateDownload = STATE_DOWNLOAD.NONE;
        public static STATE_VIDEO stateVideo = STATE_VIDEO.NONE;
        public static int VIDEO_TIME_DEFAULT = 20;
        /// <summary>
        /// PopupVideoDownloadForce fills this with the date-stamped video.mp4 path.
        /// </summary>
        public static string VIDEO_PATH = string.Empty;
        public static string FEEDBACK_PATH = string.Empty;
        /// <summary>
        /// These are folder names under Application.persistentDataPath, and each holds one
        /// subfolder per config date.
        /// </summary>
        public static string VIDEO_FOLDER = "VideoPopup";
        public static string FEEDBACK_FOLDER = "VideoFeedback";
        /// <summary>
        /// The close and click tracking methods send nothing while these are None, so a reason must
        /// be stored before calling them.
        /// </summary>
        public static VIDEO_CLICK clickVideo = VIDEO_CLICK.None;
        public static VIDEO_CLOSE closeVideo = VIDEO_CLOSE.None;
        public static WHEEL_STATE stateWheel = WHEEL_STATE.NONE;
        public static bool IS_ON_POPUP_VIDEO = false;
        public static bool IS_ON_POPUP_GIFTBOX = false;
        /// <summary>
        /// These hold raw JSON from CMS, and an empty value means the matching download is skipped.
        /// </summary>
        public static string POPUP_LIMIT_CONFIG_VIDEO = string.Empty;
        public static string POPUP_LIMIT_CONFIG_IMAGE_FEEDBACK = string.Empty;
        public static int TIME_LOOP_VIDEO = 3;

        public static void ReadConfigCMS(List<NodeConfig> nodes)
        {
            // A key absent from nodes leaves the current value untouched, while a key present with
            // an empty value resets to the default.
            var time_video_loop = nodes.Find(x => x.key.Equals("POPUP_LIMIT_TIME_LOOP_VIDEO"));
            if (time_video_loop != null)
            {
                if (string.IsNullOrEmpty(time_video_loop.value))
                {
                    TIME_LOOP_VIDEO = 3;
                }
                else
                {
                    // TryParse writes 0 on failure, so a non-numeric value such as "abc" sets
                    // TIME_LOOP_VIDEO to 0, not 3.
                    int loopCount = 3;
                    int.TryParse(time_video_loop.value, out loopCount);
                    TIME_LOOP_VIDEO = loopCount;
                }
            }

            var limit_config_video = nodes.Find(x => x.key.Equals("POPUP_LIMIT_CONFIG_VIDEO"));
            if (limit_config_video != null)
            {
                // Unlike the loop count, an empty value here clears the config, which turns off
                // the video download.
                if (string.IsNullOrEmpty(limit_config_video.value))
                {
                    SpinGift.POPUP_LIMIT_CONFIG_VIDEO = string.Empty;
                }
                else
                {
                    SpinGift.POPUP_LIMIT_CONFIG_VIDEO = limit_config_video.value;
                }
            }

            var limit_config_feedback = nodes.Find(x => x.key.Equals("POPUP_LIMIT_CONFIG_IMAGE_FEEDBACK"));
            if (limit_config_feedback != null)
            {
                if (string.IsNullOrEmpty(limit_config_feedback.value))
                {
                    SpinGift.POPUP_LIMIT_CONFIG_IMAGE_FEEDBACK = string.Empty;
                }
                else
                {
                    SpinGift.POPUP_LIMIT_CONFIG_IMAGE_FEEDBACK = limit_config_feedback.value;
                }
            }
        }

        public static void TrackingPopupSpinGift_Spin()
        {
            // On PC, or while Firebase is unavailable, neither the Firebase event nor the server
            // call is made.
            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("PopupSpinGift_Spin");
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "PopupSpinGift_Spin");
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }
        public static void TrackingPopupSpinGift_Click_CTA()
        {
            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("PopupSpinGift_Click_CTA");
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "PopupSpinGift_Click_CTA");
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }
        public static void TrackingNormal_Test_V1_Form2()
        {
            // The channel is read before the availability check, so DataManager state is accessed
            // even when nothing is sent.
            var channel = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Normal_Test_V1_Form2", "channel", channel);
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "Normal_Test_V1_Form2");
                dic.Add("channel", channel);
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }
        public static void TrackingNormal_Test_V1_Form3()
        {
            var channel = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Normal_Test_V1_Form3", "channel", channel);
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "Normal_Test_V1_Form3");
                dic.Add("channel", channel);
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }
        public static void TrackingNormal_PopUp_View()
        {
            var channel = DataManager.Instance.jalnenixState.channelInfoParent.ToString();
            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Normal_PopUp_View", "channel", channel);
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "Normal_PopUp_View");
                dic.Add("channel", channel);
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }
        public static void TrackingPopupVideo_Close()
        {
            // Nothing is sent until a close reason is stored, and the enum name is sent as the
            // channel value.
            if (VIDEO_CLOSE.None == SpinGift.closeVideo)
            {
                return;
            }

            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("PopupVideo_Close", "channel", SpinGift.closeVideo.ToString());
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "PopupVideo_Close");
                dic.Add("channel", SpinGift.closeVideo.ToString());
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }
        public static void TrackingPopupVideo_Click()
        {
            // The enum name of clickVideo becomes the channel parameter in both the Firebase event
            // and the server payload.
            if (VIDEO_CLICK.None == SpinGift.clickVideo)
            {
                return;
            }

            if (true == UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("PopupVideo_Click", "channel", SpinGift.clickVideo.ToString());
                var dic = new Dictionary<string, string>();
                dic.Add("trigger_event", "PopupVideo_Click");
                dic.Add("channel", SpinGift.clickVideo.ToString());
                DataManager.Instance.TrackingForJalnenixServer(dic);
            }
        }

        /// <summary>
        /// Only subfolders are deleted, so files directly in path and path itself remain. A missing
        /// path returns early, and an error partway through ends the loop and is logged.
        /// </summary>
        public static void DeleleFolder(string path)
        {
            if (false == Directory.Exists(path))
            {
                return;
            }

            try
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    subDirectory.Delete(true);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError($"delete foer error: {ex.Message}");
            }
        }
    }
}
