/*
 * Keeps the app's referral-sharing state in static fields and sends analytics for each referral
 * surface: lesson, weekly, sticker, call and live class. ReadConfigCMS sets three share flags from
 * the server config, and CheckConfigWithVipUser can only switch them off, so it has to run after
 * ReadConfigCMS or the config read overwrites its result. TakeScreenshot captures the screen into
 * the shared texture ss and a PNG at filePath. ReleaseMemory later destroys that texture and
 * deletes the file, and Reset clears the share fields. Each tracking method reads one static
 * source field, returns early when it is None, and logs to Firebase and the server tracker only
 * when Firebase is available and the device is not a PC.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using System.IO;
using System.Collections;

namespace ReferralSocial
{
    public class Referral
    {
        public static bool isStartingShare = false;
        /// <summary>
        /// Reset sets this back to false, and so does it for sourceShare, urlShare and textShare
        /// below.
        /// </summary>
        public static bool isOpenListAndroidNow = false;
        public static string urlShare = string.Empty;
        public static string textShare = string.Empty;
        /// <summary>
        /// Empty until GetKeyLessonSharing runs, and it stays at the last lesson's key until that
        /// method is called again.
        /// </summary>
        public static string KEY_SAVE_SHARE_LESSON = string.Empty;
        public static SHARE_SOURCE sourceShare = SHARE_SOURCE.NONE;

        /// <summary>
        /// Callers set these source fields before calling the matching tracking methods, which
        /// return early while a field is None. Reset does not clear them, so a value stays in place
        /// for later calls until a caller changes it.
        /// </summary>
        public static SOURCE_BCHT_LESSON sourceLesson = SOURCE_BCHT_LESSON.None;
        public static SOURCE_BCHT_WEEKLY sourceWeekly = SOURCE_BCHT_WEEKLY.None;
        public static SOURCE_REFERRAL_STICKER sourceSticker = SOURCE_REFERRAL_STICKER.None;
        public static SOURCE_REFERRAL_JALNENIX_CALL sourceJalnenixCall = SOURCE_REFERRAL_JALNENIX_CALL.None;
        public static SOURCE_REFERRAL_LIVECLASS sourceLiveClass = SOURCE_REFERRAL_LIVECLASS.None;
        /// <summary>
        /// The View trackers for lesson, sticker, call and live class set this to View_Referral
        /// just before they call Tracking_Referral_All_View.
        /// </summary>
        public static SOURCE_REFERRAL_ALL sourceAll = SOURCE_REFERRAL_ALL.None;
        public static bool IS_SHOW_REFERRAL_SUGGEST = true;

        /// <summary>
        /// These start as true, so they are on until ReadConfigCMS runs. After that, a missing key
        /// or an empty value turns them off.
        /// </summary>
        public static bool IS_ON_SHARE_JALNENIXCALL = true;
        public static bool IS_ON_SHARE_STICKER = true;      
        public static bool IS_ON_SHARE_LIVECLASS = true;

        /// <summary>
        /// Holds the latest screenshot texture. ReleaseMemory destroys it, and the sprite built
        /// from it in TakeScreenshotAndShare uses this same texture.
        /// </summary>
        public static Texture2D ss;
        /// <summary>
        /// Set by the screenshot coroutine and read by ReleaseMemory. ReleaseMemory deletes the
        /// file but leaves this path in place.
        /// </summary>
        public static string filePath = string.Empty;
        public static bool isLiveClassLive = false; //live và tạm dừng, ko phải cuối khóa
        public static bool isLiveClassPackageSummer2024 = false;

        public static void GetKeyLessonSharing()
        {
            // The key is the prefix plus the current lesson id, so an idLesson of 15 gives
            // "KEY_SAVE_SHARE_LESSON_15".
            KEY_SAVE_SHARE_LESSON = "KEY_SAVE_SHARE_LESSON_" + DataManager.Instance.jalnenixKeyInt.idLesson;
        }

		#region config cms

        public static void ReadConfigCMS()
        {
            // Reads the config list straight from the API response object, so the config has to be
            // loaded before this is called.
            List<NodeConfig> nodeConfigs = APIRequest.instance.dataConfig.data.configs;

            //1
            NodeConfig config1 = nodeConfigs.Find(x => x.key.Equals("IS_ON_SHARE_JALNENIXCALL"));

            // Each of the three flags follows the same rule. The key match is exact and
            // case-sensitive, but the value is upper-cased first, so "on" or "On" gives true,
            // "off" or "yes" gives false, and a missing key or an empty value gives false.
            if (config1 != null)
            {
                if (string.IsNullOrEmpty(config1.value))
                    IS_ON_SHARE_JALNENIXCALL = false;
                else
                    IS_ON_SHARE_JALNENIXCALL = config1.value.ToUpper().Equals("ON");
            }
            else
                IS_ON_SHARE_JALNENIXCALL = false;

            //2
            NodeConfig config2 = nodeConfigs.Find(x => x.key.Equals("IS_ON_SHARE_STICKER"));

            if (config2 != null)
            {
                if (string.IsNullOrEmpty(config2.value))
                    IS_ON_SHARE_STICKER = false;
                else
                    IS_ON_SHARE_STICKER = config2.value.ToUpper().Equals("ON");
            }
            else
                IS_ON_SHARE_STICKER = false;

            //3
            NodeConfig config3 = nodeConfigs.Find(x => x.key.Equals("IS_ON_SHARE_LIVECLASS"));

            if (config3 != null)
            {
                if (string.IsNullOrEmpty(config3.value))
                    IS_ON_SHARE_LIVECLASS = false;
                else
                    IS_ON_SHARE_LIVECLASS = config3.value.ToUpper().Equals("ON");
            }
            else
                IS_ON_SHARE_LIVECLASS = false;
        }

        //2.check config phía client đồng thời với user
        public static void CheckConfigWithVipUser()
        {
            // This only ever clears the flags. A VIP user keeps the values from ReadConfigCMS, and
            // a non-VIP user ends with all three off, whatever the config said.
            if (!Define.isUserVip())
            {
                IS_ON_SHARE_JALNENIXCALL = false;
                IS_ON_SHARE_LIVECLASS = false;
                IS_ON_SHARE_STICKER = false;
            }
        }

		#endregion

		#region Referral helper
		/// <summary>
		/// Starts the capture as a coroutine on DataManager.Instance, because Referral is not a
		/// MonoBehaviour. The method returns before any pixels are read, so callers must not use ss
		/// or filePath right after calling it.
		/// </summary>
		public static void TakeScreenshot(UnityEngine.UI.ProceduralImage.ProceduralImage img, GameObject obj = null)
        {
            DataManager.Instance.StartCoroutine(TakeScreenshotAndShare(img, obj));
        }

        [Obsolete]
        private static IEnumerator TakeScreenshotAndShare(UnityEngine.UI.ProceduralImage.ProceduralImage img, GameObject obj = null)
        {
            // ReadPixels copies from the current screen buffer, so the capture waits until
            // rendering for this frame has finished.
            yield return new WaitForEndOfFrame();
            // The texture is full-screen RGB24 with no mipmaps, so a 1080x1920 screen gives a
            // 1080x1920 image with no alpha.
            ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            ss.Apply();

            // The pivot is Vector2.zero, which is the bottom-left corner. The sprite wraps ss
            // rather than a copy, so destroying ss in ReleaseMemory also takes the sprite's image
            // away.
            Sprite sp = Sprite.Create(ss, new Rect(0, 0, ss.width, ss.height), Vector2.zero);

			// The file name is fixed, so each capture overwrites the previous PNG in the temporary
			// cache folder.
			filePath = Path.Combine(Application.temporaryCachePath, "sharedimg.png");
            File.WriteAllBytes(filePath, ss.EncodeToPNG());
            // The sprite and the optional object are only applied after this half-second wait,
            // once the PNG has been written.
            yield return new WaitForSeconds(0.5f);

            // Unity's bool conversion treats both null and destroyed objects as false, so a
            // preview or panel torn down during the wait is skipped.
            if (img)
                img.sprite = sp;

            if (obj)
                obj.SetActive(true);
        }

        //Event gọi khi share xong, dọn luôn filePath ảnh Screenshot và giải phóng bộ nhớ đệm
        //cũng giải phóng này cho trường hợp bấm ra ngoài menu khi chưa share xong
        #region NativeShareForAll
        public static void ReleaseMemory()
        {
            // Destroys the static ss texture created in TakeScreenshotAndShare.
            UnityEngine.Object.Destroy(ss);

            // filePath is empty until the first capture, so this guard skips the delete in that
            // case. Because the path is not cleared afterward, a second call deletes a file that
            // no longer exists, which File.Delete ignores.
            if (!string.IsNullOrEmpty(filePath)) File.Delete(filePath);
        }

        //Reset All
        public static void Reset()
        {
            sourceShare = SHARE_SOURCE.NONE;
            urlShare = string.Empty;
            isOpenListAndroidNow = false;
            textShare = string.Empty;

            // Clears a freshly created NativeShare instance as part of resetting the share state.
            new NativeShare().Clear();
        }
		
		/// <summary>
		/// Maps a lower-case social name to an Android package name. The comparison is
		/// case-sensitive, so "Facebook" or any unknown name returns null, and a null argument
		/// throws on Equals.
		/// </summary>
		public static string getValueTarget(string _nameSocial)
		{
			if( _nameSocial.Equals( "facebook" ) )
				return "com.facebook.katana";
			else if( _nameSocial.Equals( "messenger" ) )
				return "com.facebook.orca";
			else if( _nameSocial.Equals( "instagram" ) )
				return "com.instagram.android";
			else if( _nameSocial.Equals( "zalo" ) )
				return "com.zing.zalo";
			
			return null;
		}

        #endregion

		#endregion

		#region Tracking
		/// <summary>
		/// Every tracking method follows the same shape: check the source guard, check that
		/// Firebase is available and the device is not a PC, then send one Firebase event and one
		/// server event with the same name and channel.
		/// </summary>
		public static void Tracking_Referral_BCHT_Lesson_View()
        {
            if (sourceLesson == SOURCE_BCHT_LESSON.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                // The channel value is the enum member name from ToString, so the server payload
                // below carries the same string.
                FirebaseAnalytics.LogEvent("Referral_BCHT_Lesson_View", "channel", sourceLesson.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_BCHT_Lesson_View");
                addData.Add("channel", "" + sourceLesson.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);

				// Suggest all referral share logs
				if( sourceLesson != SOURCE_BCHT_LESSON.View_OptionShare_BCHT_Lesson )
				{
					// Opening the lesson share options is excluded here, so the combined
					// Referral_All_View event fires only for the other lesson sources.
					sourceAll = SOURCE_REFERRAL_ALL.View_Referral;
					Tracking_Referral_All_View();
				}
            }
        }

        /// <summary>
        /// A non-empty channel replaces sourceLesson as the logged channel. The event is still
        /// skipped when sourceLesson is None, even if a channel is passed.
        /// </summary>
        public static void Tracking_Referral_BCHT_Lesson_Click(string channel = null)
        {
            if (sourceLesson == SOURCE_BCHT_LESSON.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                if (string.IsNullOrEmpty(channel))
                {
                    FirebaseAnalytics.LogEvent("Referral_BCHT_Lesson_Click", "channel", sourceLesson.ToString());

                    Dictionary<string, string> addData = new Dictionary<string, string>();
                    addData.Add("trigger_event", "Referral_BCHT_Lesson_Click");
                    addData.Add("channel", "" + sourceLesson.ToString());
                    DataManager.Instance.TrackingForJalnenixServer(addData);
                }
                else
                {
                    FirebaseAnalytics.LogEvent("Referral_BCHT_Lesson_Click", "channel", channel);

                    Dictionary<string, string> addData = new Dictionary<string, string>();
                    addData.Add("trigger_event", "Referral_BCHT_Lesson_Click");
                    addData.Add("channel", "" + channel);
                    DataManager.Instance.TrackingForJalnenixServer(addData);
                }
            }
        }

        public static void Tracking_Referral_BCHT_Lesson_Share()
        {
            if (sourceLesson == SOURCE_BCHT_LESSON.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_BCHT_Lesson_Share", "channel", sourceLesson.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_BCHT_Lesson_Share");
                addData.Add("channel", "" + sourceLesson.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        /// <summary>
        /// Weekly has only this one event, and unlike the View trackers it never triggers the
        /// combined All view.
        /// </summary>
        public static void Tracking_Referral_BCHT_Weekly()
        {
            if (sourceWeekly == SOURCE_BCHT_WEEKLY.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_BCHT_Weekly", "channel", sourceWeekly.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_BCHT_Weekly");
                addData.Add("channel", "" + sourceWeekly.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        public static void Tracking_Referral_Sticker_View()
        {
            // Besides the source check, sticker tracking also needs the CMS flag on and a VIP
            // user. A non-VIP user, or a flag turned off by config, logs nothing.
            if (sourceSticker == SOURCE_REFERRAL_STICKER.None || !IS_ON_SHARE_STICKER || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_Sticker_View", "channel", sourceSticker.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_Sticker_View");
                addData.Add("channel", "" + sourceSticker.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);

				// Suggest all referral share logs
				if( sourceSticker != SOURCE_REFERRAL_STICKER.View_OptionShare_Sticker_Details )
				{
					// Viewing the sticker details share options is excluded, so only the other
					// sticker sources also count toward the combined view.
					sourceAll = SOURCE_REFERRAL_ALL.View_Referral;
					Tracking_Referral_All_View();
				}
            }
        }

        public static void Tracking_Referral_Sticker_Click()
        {
            if (sourceSticker == SOURCE_REFERRAL_STICKER.None || !IS_ON_SHARE_STICKER || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_Sticker_Click", "channel", sourceSticker.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_Sticker_Click");
                addData.Add("channel", "" + sourceSticker.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        public static void Tracking_Referral_Sticker_Share()
        {
            if (sourceSticker == SOURCE_REFERRAL_STICKER.None || !IS_ON_SHARE_STICKER || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_Sticker_Share", "channel", sourceSticker.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_Sticker_Share");
                addData.Add("channel", "" + sourceSticker.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        public static void Tracking_Referral_JalnenixCall_View()
        {
            // Call tracking uses the same three checks as sticker tracking: a source that is not
            // None, the IS_ON_SHARE_JALNENIXCALL flag, and a VIP user.
            if (sourceJalnenixCall == SOURCE_REFERRAL_JALNENIX_CALL.None || !IS_ON_SHARE_JALNENIXCALL || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_JalnenixCall_View", "channel", sourceJalnenixCall.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_JalnenixCall_View");
                addData.Add("channel", "" + sourceJalnenixCall.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);


				// Suggest all referral share logs
				if( sourceJalnenixCall != SOURCE_REFERRAL_JALNENIX_CALL.View_OptionShare_JalnenixCall )
				{
					// Every call source except View_OptionShare_JalnenixCall also logs the
					// combined view.
					sourceAll = SOURCE_REFERRAL_ALL.View_Referral;
					Tracking_Referral_All_View();
				}
            }
        }

        public static void Tracking_Referral_JalnenixCall_Click()
        {
            if (sourceJalnenixCall == SOURCE_REFERRAL_JALNENIX_CALL.None || !IS_ON_SHARE_JALNENIXCALL || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_JalnenixCall_Click", "channel", sourceJalnenixCall.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_JalnenixCall_Click");
                addData.Add("channel", "" + sourceJalnenixCall.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        public static void Tracking_Referral_JalnenixCall_Share()
        {
            if (sourceJalnenixCall == SOURCE_REFERRAL_JALNENIX_CALL.None || !IS_ON_SHARE_JALNENIXCALL || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_JalnenixCall_Share", "channel", sourceJalnenixCall.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_JalnenixCall_Share");
                addData.Add("channel", "" + sourceJalnenixCall.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        /// <summary>
        /// Live class tracking is gated by IS_ON_SHARE_LIVECLASS and the VIP check, on top of the
        /// source check.
        /// </summary>
        public static void Tracking_Referral_LiveClass_View()
        {
            if (sourceLiveClass == SOURCE_REFERRAL_LIVECLASS.None || !IS_ON_SHARE_LIVECLASS || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_LiveClass_View", "channel", sourceLiveClass.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_LiveClass_View");
                addData.Add("channel", "" + sourceLiveClass.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);

				// Suggest all referral share logs
				if( sourceLiveClass != SOURCE_REFERRAL_LIVECLASS.View_OptionShare_LiveClass )
				{
					// Every live class source except View_OptionShare_LiveClass also logs the
					// combined view.
					sourceAll = SOURCE_REFERRAL_ALL.View_Referral;
					Tracking_Referral_All_View();
				}
            }
        }

        public static void Tracking_Referral_LiveClass_Click()
        {
            if (sourceLiveClass == SOURCE_REFERRAL_LIVECLASS.None || !IS_ON_SHARE_LIVECLASS || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_LiveClass_Click", "channel", sourceLiveClass.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_LiveClass_Click");
                addData.Add("channel", "" + sourceLiveClass.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        public static void Tracking_Referral_LiveClass_Share()
        {
            if (sourceLiveClass == SOURCE_REFERRAL_LIVECLASS.None | !IS_ON_SHARE_LIVECLASS || !Define.isUserVip()) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_LiveClass_Share", "channel", sourceLiveClass.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_LiveClass_Share");
                addData.Add("channel", "" + sourceLiveClass.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        /// <summary>
        /// The View methods above call this after setting sourceAll, and other callers can call it
        /// too. It still returns early while sourceAll is None.
        /// </summary>
        public static void Tracking_Referral_All_View()
        {
            if (sourceAll == SOURCE_REFERRAL_ALL.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_All_View", "channel", sourceAll.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_All_View");
                addData.Add("channel", "" + sourceAll.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        public static void Tracking_Referral_All_Click()
        {
            if (sourceAll == SOURCE_REFERRAL_ALL.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                // Unlike the other events, Referral_All_Click is sent with no channel parameter,
                // both to Firebase and in the server payload.
                FirebaseAnalytics.LogEvent("Referral_All_Click");

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_All_Click");
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }

        /// <summary>
        /// This sends the channel again, as the View event does, and is skipped while sourceAll is
        /// None.
        /// </summary>
        public static void Tracking_Referral_All_Share()
        {
            if (sourceAll == SOURCE_REFERRAL_ALL.None) return;

            if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
            {
                FirebaseAnalytics.LogEvent("Referral_All_Share", "channel", sourceAll.ToString());

                Dictionary<string, string> addData = new Dictionary<string, string>();
                addData.Add("trigger_event", "Referral_All_Share");
                addData.Add("channel", "" + sourceAll.ToString());
                DataManager.Instance.TrackingForJalnenixServer(addData);
            }
        }
		#endregion
	}

}
