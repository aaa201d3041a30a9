/*
 * Routes in-app events to Firebase Analytics and, for a subset, to
 * DataManager.Instance.TrackingForJalnenixServer, from one component kept alive across scene loads
 * and reached through the static instance set in Awake. Most methods check
 * UsingFirebaseAuth.instance.isAvailable, return early when Define.isPC() is true, and only then
 * call FirebaseAnalytics.LogEvent; dictionary-based methods hand their pairs to TriggerEvents,
 * which applies the same checks and converts them to Parameter arrays. Methods that feed both
 * sinks usually log to Firebase first and then add trigger_event and timing keys to the caller's
 * dictionary in place, so the server receives more keys than Firebase. Several methods share state
 * across calls: setters store a register or category source that later Tracking methods read, the
 * CTA report methods write FlashSale.channelReport or DataManager's register sources for later
 * flash-sale and register-result calls, and isTracking caps one event at a single send.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Keeps no per-event state apart from the three fields below. Every public method returns void and
/// reports nothing back, so a caller cannot tell whether an event was sent or skipped by the
/// availability and platform checks.
/// </summary>
public class UsingFirebaseAnalytic : MonoBehaviour
{
	/// <summary>
	/// Assigned by the first instance whose Awake runs and never cleared in this class, so it stays
	/// null until some GameObject carrying this component has been awakened.
	/// </summary>
	public static UsingFirebaseAnalytic instance;

	/// <summary>
	/// Read by TrackingRegisterResultPhaser1 and written by SetSourceRegisterResult. Its
	/// initializer is other, so a send with no earlier setter call reports "other". The send does
	/// not reset it, so a later send repeats the last source that was set.
	/// </summary>
	public REGISTER_RESULT_SOURCE sourceRegisterResult = REGISTER_RESULT_SOURCE.other;

	/// <summary>
	/// One-shot source for TrackingCategoryDetails. None makes that method send nothing, and the
	/// method puts the field back to None after each send, so every category event needs a fresh
	/// SetSourceCategoryDetails call.
	/// </summary>
	public REGISTER_CATEGORY_DETAILS sourceCategoryDetails = REGISTER_CATEGORY_DETAILS.None;

	/// <summary>
	/// Latch for Package2CountUserAccept. It only ever goes from false to true in this class, so
	/// vipAsset_Package2 is logged at most once per component lifetime.
	/// </summary>
	private bool isTracking;

	void Awake()
	{
		// Only the first instance to wake registers itself; a later copy, for example one in a
		// scene loaded afterwards, does not replace it.
		if (instance == null)
		{
			instance = this;
			// Keeps the registered object across scene loads, so instance does not end up pointing
			// at a destroyed component after a scene change.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Removes only this duplicate component; its GameObject and any other components on it
			// stay in the scene.
			Destroy(this);
		}
	}

	#region ---Core Method
	/// <summary>
	/// Shared path for events with no parameters. Many wrappers further down (MHBL, MGM, form,
	/// popup and onboarding events) call it instead of repeating the checks, so they inherit its
	/// skip rules.
	/// </summary>
	public void SendTrackingEvent(string eventName)
	{
		// Availability is tested before the platform, and both must pass. When either fails the
		// event is dropped, not queued or retried later.
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent(eventName);
		}
	}

	/// <summary>
	/// Converts an optional key/value dictionary into Firebase parameters, with every value sent as
	/// a string. Many callers pass their dictionary here first and append server-only keys
	/// afterwards, which works because this method only reads the dictionary and never changes it.
	/// </summary>
	public void TriggerEvents(string eventName, Dictionary<string, string> paramaterList = null)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			// Null and empty dictionaries both fall back to the parameterless LogEvent, so callers
			// may pass either when there is nothing to attach.
			if (paramaterList != null && paramaterList.Count > 0)
			{
				// The array is sized from Count and filled in the dictionary's enumeration order.
				// For {"part_code":"P1","part_load_time":"3.2"} it holds two string Parameters and
				// countParamater ends at 2, exactly filling the array.
				Parameter[] paramaters = new Parameter[paramaterList.Count];
				int countParamater = 0;

				foreach (KeyValuePair<string, string> pair in paramaterList)
				{
					paramaters[countParamater] = new Parameter(pair.Key, pair.Value);
					countParamater++;
				}
				FirebaseAnalytics.LogEvent(eventName, paramaters);
			}
			else
			{
				FirebaseAnalytics.LogEvent(eventName);
			}
		}
	}
	#endregion

	#region ---Custom Method
	/// <summary>
	/// Logs dynamic_link_app_open with five string parameters. DynamicLinkFirstOpen and
	/// DynamicLinkAppUpdate below send the same five keys in the same order and differ only in
	/// event name.
	/// </summary>
	public void DynamicLinkAppOpen(string source, string medium, string campaign, string linkID, string acceptTime)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("source", source),
				new Parameter("medium", medium),
				new Parameter("campaign", campaign),
				new Parameter("link_id",linkID ),
				new Parameter("accept_time", acceptTime)
			};
			FirebaseAnalytics.LogEvent("dynamic_link_app_open", paramaters);
		}
	}

	public void DynamicLinkFirstOpen(string source, string medium, string campaign, string linkID, string acceptTime)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("source", source),
				new Parameter("medium", medium),
				new Parameter("campaign", campaign),
				new Parameter("link_id",linkID ),
				new Parameter("accept_time", acceptTime)
			};
			FirebaseAnalytics.LogEvent("dynamic_link_first_open", paramaters);
		}
	}

	public void DynamicLinkAppUpdate(string source, string medium, string campaign, string linkID, string acceptTime)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("source", source),
				new Parameter("medium",medium ),
				new Parameter("campaign", campaign),
				new Parameter("link_id",linkID ),
				new Parameter("accept_time", acceptTime)
			};
			FirebaseAnalytics.LogEvent("dynamic_link_app_update", paramaters);
		}
	}

	public void OSUpdate()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("os_update");
		}
	}

	/// <summary>
	/// Has no checks of its own; the availability and PC checks happen inside TriggerEvents, so the
	/// dictionary is built even when nothing is sent. Indexer assignment is used, and since the
	/// three keys differ each value lands once.
	/// </summary>
	public void InAppPurchase(string paymentMethod, string contentType, string value)
	{
		Dictionary<string, string> paramaterList = new Dictionary<string, string>();
		paramaterList["payment_method"] = paymentMethod;
		paramaterList["content_type"] = contentType;
		paramaterList["value"] = value;

		TriggerEvents("in_app_purchase", paramaterList);
	}

	/// <summary>
	/// Seven string parameters in a fixed order. NotificationOpen sends the same seven, while
	/// NotificationForeground and NotificationReceive add message_type as an eighth.
	/// </summary>
	public void NotificationDismiss(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("message_name", messageName),
				new Parameter("message_time", messageTime),
				new Parameter("message_device_time", messageDeviceTime),
				new Parameter("message_id", messageID),
				new Parameter("topic", topic),
				new Parameter("label", label),
				new Parameter("message_channel", messageChannel)
			};
			FirebaseAnalytics.LogEvent("notification_dismiss", paramaters);
		}
	}

	public void NotificationForeground(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel, string messageType)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("message_name", messageName),
				new Parameter("message_time", messageTime),
				new Parameter("message_device_time", messageDeviceTime),
				new Parameter("message_id", messageID),
				new Parameter("topic", topic),
				new Parameter("label", label),
				new Parameter("message_channel", messageChannel),
				new Parameter("message_type", messageType),
			};
			FirebaseAnalytics.LogEvent("notification_foreground", paramaters);
		}
	}

	public void NotificationOpen(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("message_name", messageName),
				new Parameter("message_time", messageTime),
				new Parameter("message_device_time", messageDeviceTime),
				new Parameter("message_id", messageID),
				new Parameter("topic", topic),
				new Parameter("label", label),
				new Parameter("message_channel", messageChannel),
			};
			FirebaseAnalytics.LogEvent("notification_open", paramaters);
		}
	}

	public void NotificationReceive(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel, string messageType)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("message_name", messageName),
				new Parameter("message_time", messageTime),
				new Parameter("message_device_time", messageDeviceTime),
				new Parameter("message_id", messageID),
				new Parameter("topic", topic),
				new Parameter("label", label),
				new Parameter("message_channel", messageChannel),
				new Parameter("message_type", messageType),
			};
			FirebaseAnalytics.LogEvent("notification_receive", paramaters);
		}
	}

	/// <summary>
	/// Checks availability and platform here and again inside TriggerEvents; both sets must pass,
	/// and with the first set in front the dictionary is only built when the event will be sent.
	/// </summary>
	public void SelectContent(string contentID, string contentType, string itemID)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["content_id"] = contentID;
			paramaterList["content_type"] = contentType;
			paramaterList["item_id"] = itemID;

			TriggerEvents("select_content", paramaterList);
		}
	}

	public void DowloadFileError(string content, int code, string errorString)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			// Caps the text at 85 characters: a 120-character message keeps characters 0 to 84 and
			// drops the rest, while an 85-character one passes unchanged. A null errorString
			// throws here, but only once both checks have passed.
			if (errorString.Length > 85)
			{
				errorString = errorString.Substring(0, 85);
			}

			// code goes through the numeric Parameter overload rather than the string-only
			// TriggerEvents path, so Firebase stores it as a number next to the two text values.
			Parameter[] paramaters = new Parameter[]{
				new Parameter("content", content),
				new Parameter("code", code),
				new Parameter("lesion_download_error", errorString),
			};
			FirebaseAnalytics.LogEvent("DowloadFileError_v4", paramaters);
		}
	}

	/// <summary>
	/// The four account-step methods differ only in their fixed event name; each sends no
	/// parameters.
	/// </summary>
	public void CreatAccountStep_1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("creat_account_step1");
		}
	}

	public void CreatAccountStep_2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("creat_account_step2");
		}
	}

	public void CreatAccountStep_3()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("creat_account_step3");
		}
	}

	public void CreatAccountStep_4()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("creat_account_step4");
		}
	}

	/// <summary>
	/// Attaches the account type as account_type under completed_registration. The parameterless
	/// overload further down logs a different event, completed_email_registration, so choosing the
	/// overload chooses the event.
	/// </summary>
	public void CompletedRegistration(string type)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("completed_registration", "account_type", type);
		}
	}

	/// <summary>
	/// Uses the single-parameter LogEvent overload, so the step string travels as
	/// create_account_step without building an array.
	/// </summary>
	public void SkipRegistration(string step)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("skip_registration", "create_account_step", step);
		}
	}

	public void PartStart(string partCode)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("part_start", "part_code", partCode);
		}
	}

	/// <summary>
	/// Goes through TriggerEvents, so part_load_time and part_code reach Firebase as strings;
	/// timeEndPart is passed on as given, with no conversion or validation.
	/// </summary>
	public void PartLoadDone(string partCode, string timeEndPart)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["part_load_time"] = timeEndPart;
			paramaterList["part_code"] = partCode;
			TriggerEvents("part_load_done", paramaterList);
		}
	}

	public void PartRetry(string partCode)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("part_retry", "part_code", partCode);
		}
	}

	/// <summary>
	/// partScore is turned into text with double.ToString(), which follows the current culture, so
	/// a score of 8.5 may arrive as "8.5" or "8,5". CompletedLesson below keeps its score numeric
	/// instead.
	/// </summary>
	public void CompletedPart(string partCode, double partScore)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["part_code"] = partCode;
			paramaterList["part_score"] = partScore.ToString();
			TriggerEvents("completed_part", paramaterList);
		}
	}

	/// <summary>
	/// lessonScore uses the double Parameter overload, so it stays a number in Firebase, unlike the
	/// stringified part score in CompletedPart.
	/// </summary>
	public void CompletedLesson(string lessonCode, double lessonScore)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("lesson_code", lessonCode),
				new Parameter("lesson_score",lessonScore)
				};
			FirebaseAnalytics.LogEvent("completed_lesson", paramaters);
		}
	}

	public void CompletedUnit(string unitName, string unitCode)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("unit_name", unitName),
				new Parameter("unit_code", unitCode) };
			FirebaseAnalytics.LogEvent("completed_unit", paramaters);
		}
	}

	public void CompletedTrialUnit()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("completed_trial_unit");
		}
	}

	public void CompletedL1Unit()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("completed_l1_unit");
		}
	}

	/// <summary>
	/// Single-parameter overload: login_method carries the given method string unchanged.
	/// </summary>
	public void LoginSuccess(string loginMethod)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("login_success", "login_method", loginMethod);
		}
	}

	/// <summary>
	/// Builds two string pairs and hands them to TriggerEvents after repeating the same checks it
	/// applies.
	/// </summary>
	public void ActivedCode(string firebaseScreen, string vipType)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["firebase_screen"] = firebaseScreen;
			paramaterList["vip_type"] = vipType;
			TriggerEvents("actived_code", paramaterList);
		}
	}

	public void RatingPopupOpen()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("rating_popup_open");
		}
	}

	/// <summary>
	/// starNumber is converted to text before sending, so a 4-star choice arrives as the string "4"
	/// rather than a number. Tet2024RatingStarSelect does the same under another event name.
	/// </summary>
	public void RatingStarSelect(int starNumber)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("starNumber",starNumber.ToString () ) };
			FirebaseAnalytics.LogEvent("rating_star_select", paramaters);
		}
	}

	public void RatingStoreView()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("rating_store_view");
		}
	}

	public void RatingStoreError()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("rating_store_error");
		}
	}

	public void ListTopicLiveClass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("liveclass_list");
		}
	}
    //call liveclass bị lag
    public void LiveClassVideoStuck()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("liveclass_VideoStuck");
		}
	}
    //call liveclass bị đơ tự thử lại sau n lần ok call không
    public void LiveClassVideoStuckThenRetry(int retryTimes, int result)
	{
		// Both ints use the numeric Parameter overload, so retryTimes and result are stored as
		// numbers; for example 3 retries with result 1 sends retryTimes=3 and result=1.
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("retryTimes",retryTimes ),
                new Parameter("result",result )
            };
			FirebaseAnalytics.LogEvent("LiveClass_VideoStuck_ThenRetry", paramaters);
		}
	}

    public void LiveClassVideoDie()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("LiveClassVideoDie");
		}
	}
	public void LiveClassDetail(string idLive)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("idLive",idLive )};
			FirebaseAnalytics.LogEvent("liveclass_detail", paramaters);
		}
	}

	public void PlayLiveClass(string status)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("status",status )};
			FirebaseAnalytics.LogEvent("liveclass_play", paramaters);
		}
	}

	/// <summary>
	/// score is taken and sent as a string, so no numeric conversion or range check happens here.
	/// </summary>
	public void UpPointLiveClass(string score)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("score",score )};
			FirebaseAnalytics.LogEvent("liveclass_game", paramaters);
		}
	}

	public void TouchGiftLiveClass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("liveclass_gift");
		}
	}

	public void JoinLiveClassFromPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Join_frompopup"); //Log each time user joins liveclass
		}
	}

	public void ClosePopupJoinLiveClass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Close_frompopup"); //Log each time user close popup
		}
	}

	public void ClickPopupUnlockVIPFromLiveclass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("ClickPopup_FromLiveclass"); //Log each time user clickPopup
		}
	}

	public void ClickBannerUnlockVIPFromLiveclass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Clickbanner_FromLiveclass"); //Log each time user ClickBanner
		}
	}

	public void ClickBackLessonFromLiveClass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Clickbacklesson_FromLiveClass");
		}
	}

	public void ClickConfirm_FromPopupErrorsLiveClass()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("Clickconfirmpreloading_Frompopuperrors"); //Log each user click Popup when Errors
		}
	}

	/// <summary>
	/// Step 1 carries no parameters; steps 2 and 3 below add content type, currency and value, and
	/// step 3 also adds payment_method.
	/// </summary>
	public void BeginCheckoutStep_1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("begin_checkout_step1");
		}
	}

	/// <summary>
	/// value is a string, and TriggerEvents sends every dictionary entry as text, so Firebase
	/// receives the amount as text rather than as a number.
	/// </summary>
	public void BeginCheckoutStep_2(string contentType, string currency, string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["content_type"] = contentType;
			paramaterList["currency"] = currency;
			paramaterList["value"] = value;
			TriggerEvents("begin_checkout_step2", paramaterList);
		}
	}

	public void BeginCheckoutStep_3(string contentType, string currency, string value, string paymentMethod)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["content_type"] = contentType;
			paramaterList["currency"] = currency;
			paramaterList["value"] = value;
			paramaterList["payment_method"] = paymentMethod;
			TriggerEvents("begin_checkout_step3", paramaterList);
		}
	}

	/// <summary>
	/// Same four keys as Purchase further down, which differs only in event name; both route
	/// through TriggerEvents.
	/// </summary>
	public void GenerateLead(string paymentMethod, string contentType, string currency, string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["payment_method"] = paymentMethod;
			paramaterList["content_type"] = contentType;
			paramaterList["currency"] = currency;
			paramaterList["value"] = value;

			TriggerEvents("generate_lead", paramaterList);
		}
	}

	public void LessonReportShare(string lessonCode)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("lesson_code", lessonCode)
				};
			FirebaseAnalytics.LogEvent("lesson_report_share", paramaters);
		}
	}

	/// <summary>
	/// lessonComplete and score use the numeric overloads, so both stay numbers; level_code is the
	/// only string parameter.
	/// </summary>
	public void StatisticalShare(string levelCode, int lessonComplete, double score)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("level_code", levelCode),
				new Parameter("lesson_complete", lessonComplete),
				new Parameter("score", score)
				};
			FirebaseAnalytics.LogEvent("statistical_share", paramaters);
		}
	}

	public void TeachersConnect()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("teachers_connect");
		}
	}

	public void UnlockPopupOpen()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("unlock_popup_open");
		}
	}

	public void UnlockPopupClick()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("unlock_popup_click");
		}
	}

	public void Purchase(string paymentMethod, string contentType, string currency, string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["payment_method"] = paymentMethod;
			paramaterList["content_type"] = contentType;
			paramaterList["currency"] = currency;
			paramaterList["value"] = value;

			TriggerEvents("purchase", paramaterList);
		}
	}

	/// <summary>
	/// Sends current and previous level as strings, current first.
	/// </summary>
	public void LevelUp(string currentLevel, string previousLevel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("current_level", currentLevel),
                    new Parameter("previous_level", previousLevel)
                };
			FirebaseAnalytics.LogEvent("level_up", paramaters);
		}
	}

	public void HomeScreenView()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("home_screen_view");
		}
	}

	public void ParentScreenView()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("parent_screen_view");
		}
	}

	public void LoginScreenView()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("login_screen_view");
		}
	}

	public void LoginAccountSuccess()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("login_account_success");
		}
	}

	public void ForgetPassword()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("forget_password");
		}
	}

	public void LoginPhone(string loginByPhoneStep)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("login_phone", "login_by_phone_step", loginByPhoneStep);
		}
	}

	public void ViewBanner(string campaignName)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("view_banner", "campaign_name", campaignName);
		}
	}

	public void BannerSkip()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("banner_skip");
		}
	}

	public void BannerClick(string callToAction)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("banner_click", "call_to_action", callToAction);
		}
	}

	/// <summary>
	/// step travels as view_step; NewOnboardingView sends the same parameter key under
	/// new_onboarding_view.
	/// </summary>
	public void OnboardingView(string step)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("onboarding_view", "view_step", step);
		}
	}

	public void OnboardingFreeTrial()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("clickOn_Freetrail");
		}
	}

	/// <summary>
	/// Maps the page index to one of four event names, so index 1 gives clickOn_Next1. Any index
	/// outside 1 to 4 matches no case, so nothing is logged even when both checks pass.
	/// </summary>
	public void OnboardingOnClickNext(int index)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			switch (index)
			{
				case 1:
					FirebaseAnalytics.LogEvent("clickOn_Next1");
					break;
				case 2:
					FirebaseAnalytics.LogEvent("clickOn_Nex2");
					break;
				case 3:
					FirebaseAnalytics.LogEvent("clickOn_Next3");
					break;
				case 4:
					FirebaseAnalytics.LogEvent("clickOn_Next4");
					break;
			}
		}
	}

	public void OnboardingScreen()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("onscreen_Onboarding");
		}
	}

	public void NewOnboardingView(string step)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("new_onboarding_view", "view_step", step);
		}
	}

	/// <summary>
	/// Logs trial_account_view with a user_region parameter. JalnenixTrialAccount logs the same
	/// event name with no parameters, so both feed one Firebase event.
	/// </summary>
	public void TrialAccountView(string user_region)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("trial_account_view", "user_region", user_region);
		}
	}

	public void ToOfflineScreen()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("offline_screen");
		}
	}

	public void OpenWebviewThai()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("regis_tha");
		}
	}

	/// <summary>
	/// Parameterless overload of CompletedRegistration; it logs completed_email_registration, not
	/// completed_registration.
	/// </summary>
	public void CompletedRegistration()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("completed_email_registration");
		}
	}

	public void AddtoCart()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("add_to_cart");
		}
	}

	public void SkipIAPOnboarding()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("skip_iap_onboarding");
		}
	}

	public void ResetPassword()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("reset_password");
		}
	}

	public void FB_CompletedRegistration()
	{
	}

	public void FB_Actived()
	{
	}

	public void FB_Lead(string contentType, string currency, string value)
	{
	}

	public void FB_Purchase(string paymentMethod, string contentType, string currency, string value)
	{
	}


	/// <summary>
	/// deviceID is sent under the key deviceid; ISpeak_Permission below differs only in event name.
	/// </summary>
	public void ISpeak_KK_Permission(string deviceID)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("iSpeak_kk_permission", "deviceid", deviceID);
		}
	}

	public void ISpeak_Permission(string deviceID)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("iSpeak_permission", "deviceid", deviceID);
		}
	}

	/// <summary>
	/// point is formatted with float.ToString() under the current culture, so it reaches Firebase
	/// as text, for example 72.5f as "72.5" where the decimal separator is a dot.
	/// </summary>
	public void Real_ISpeak_Point(string deviceID, float point)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter ("deviceid", deviceID),
				new Parameter("point",point.ToString () ) };
			FirebaseAnalytics.LogEvent("real_iSpeak_point", paramaters);
		}
	}

	/// <summary>
	/// Same string formatting of point as Real_ISpeak_Point, without a device id.
	/// </summary>
	public void Real_2023ISpeak_Point(float point)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("point",point.ToString () ) };
			FirebaseAnalytics.LogEvent("real_iSpeaknew_point", paramaters);
		}
	}

	/// <summary>
	/// Called with no argument, the default 0 is formatted and sent as point="0".
	/// </summary>
	public void Real_2023ISpeak_Point_Start(float point = 0f)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("point",point.ToString () ) };
			FirebaseAnalytics.LogEvent("real_iSpeaknew_point_start", paramaters);
		}
	}

	/// <summary>
	/// errorCode goes through the numeric overload and platform as a string.
	/// </summary>
	public void IspeakTrackingErrorStart2023(int errorCode, string platform)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter ("errorCode", errorCode),
				new Parameter("platform",platform) };
			FirebaseAnalytics.LogEvent("iSpeaknew_Tracking_ERROR_Start", paramaters);
		}
	}

	/// <summary>
	/// Generic helper for an event with at most one caller-named parameter.
	/// </summary>
	public void ISpeak_Tracking(string eventName, string paramater = null, string value = null)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			// Both the parameter name and its value must be non-null for the pair to be attached.
			// If either is null the event is logged bare, so a name passed without a value is
			// silently dropped.
			if (paramater != null && value != null)
			{
				Parameter[] paramaters = new Parameter[]{
					new Parameter (paramater, value)};
				FirebaseAnalytics.LogEvent(eventName, paramaters);
			}
			else
			{
				FirebaseAnalytics.LogEvent(eventName);
			}
		}
	}

	/// <summary>
	/// Sends the caller's user id under userid; RecordResultIsNull below uses the same key.
	/// </summary>
	public void TotalTimesUseSpeechRecord(string userID)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("total_times_use_speech_record", "userid", userID);
		}
	}

	/// <summary>
	/// step uses the numeric overload while userid stays a string.
	/// </summary>
	public void SpeechRecordErrorTimes(string userID, int step)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("userid", userID),
				new Parameter("step", step)
				};
			FirebaseAnalytics.LogEvent("speech_record_error_times", paramaters);
		}
	}

	public void RecordResultIsNull(string userID)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("record_result_is_null", "userid", userID);
		}
	}

	/**************    IAP     *********/
	public void COD(string channel)
	{
		// The COD variants that follow differ only in event name; each sends the channel string as
		// its single parameter.
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("cod", "channel", channel);
		}
	}

	public void COD_2023(string channel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("cod2023", "channel", channel);
		}
	}

	/// <summary>
	/// TrackingCTAReportL1 calls this with the name of the register source it has just stored, for
	/// example "Report_CTA_Promo" for CTA index 5.
	/// </summary>
	public void COD_2023_Report(string channel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("CODReport2023", "channel", channel);
		}
	}

	/// <summary>
	/// TrackingCTAReportL2 calls this with its stored L2 source name, for example
	/// "Report_CTA_LiveClass2" for index 4.
	/// </summary>
	public void COD_2023_Report_L2(string channel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("CODL2Report2023", "channel", channel);
		}
	}

	/// <summary>
	/// Routes through SendTrackingEvent, so the same availability and PC checks apply; the next two
	/// methods work the same way.
	/// </summary>
	public void OpenRegisterMHBL()
	{
		SendTrackingEvent("mhbl_open_register");
	}

	public void OpenMHBLLocal()
	{
		SendTrackingEvent("mhbl_open_local");
	}

	public void OpenMHBLBundle()
	{
		SendTrackingEvent("mhbl_open_bundle");
	}

	/// <summary>
	/// Reports only to DataManager's server tracking, not to Firebase, and runs without the
	/// availability or PC checks.
	/// </summary>
	public void TrackingMHBLBundleError()
	{
		// Falls back to -1 when no user id is stored, so a device with no saved id sends userId
		// "-1".
		int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "mhbl_bundle_error");
		p.Add("userId", userId.ToString());
		// Device name and model are read from APIRequest.instance at call time. Add would throw on
		// a repeated key, which cannot occur in this freshly built dictionary.
		p.Add("deviceName", APIRequest.instance.deviceName);
		p.Add("deviceModel", APIRequest.instance.deviceModel);
		DataManager.Instance.TrackingForJalnenixServer(p);
	}


	public void COD_AB(string channel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("cod_AB_Btn", "channel", channel);
		}
	}



	public void CloseRegisterPopup(string openFromWhich, string ABTest, bool isFocusedOnText, int numOfTry)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			// Encodes the bool as 0 or 1 so it travels through the numeric Parameter overload;
			// numOfTry goes the same way, while the two labels stay strings.
			int IsFocusedOnText = (isFocusedOnText == false) ? 0 : 1;
			Parameter[] paramaters = new Parameter[]{
				new Parameter("FromWhich",openFromWhich),
				new Parameter("ABTest",ABTest), new Parameter("FocusedOnText",IsFocusedOnText), new Parameter("numOfTrySubmit",numOfTry) };
			FirebaseAnalytics.LogEvent("CloseRegisterPopup", paramaters);
		}
	}

	/// <summary>
	/// Sends the opening source and ABTest as strings; CloseRegisterPopup and SendRegisterRequest
	/// reuse the FromWhich and ABTest keys.
	/// </summary>
	public void OpenRegisterPopup(string openFromWhich, string ABTest)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("FromWhich",openFromWhich),
				new Parameter("ABTest",ABTest) };
			FirebaseAnalytics.LogEvent("OpenRegisterPopup", paramaters);
		}
	}

	public void OpenRegisterFlow(string ABTest)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("ABTest",ABTest) };
			FirebaseAnalytics.LogEvent("OpenRegisterFlow", paramaters);
		}
	}

	/// <summary>
	/// status goes through the numeric overload, the two labels as strings.
	/// </summary>
	public void SendRegisterRequest(string openFromWhich, string ABTest, int status)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("FromWhich",openFromWhich),
				new Parameter("ABTest",ABTest), new Parameter("Status",status)

			};
			FirebaseAnalytics.LogEvent("SendRegisterRequest", paramaters);
		}
	}

	/// <summary>
	/// Private; only TrackingRegisterResultPhaser1 calls it, passing the source name as
	/// register_source.
	/// </summary>
	private void RegisterResultPhaser2023(string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("register_source",value) };
			FirebaseAnalytics.LogEvent("RegisterResult2023", paramaters);
		}
	}

	/// <summary>
	/// Private; reached only from TrackingRegisterResultReportL1.
	/// </summary>
	private void RegisterResultPhaser2023ReportL1(string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("register_source",value) };
			FirebaseAnalytics.LogEvent("RegisterResultReport2023", paramaters);
		}
	}

	/// <summary>
	/// Private; reached only from TrackingRegisterResultReportL2.
	/// </summary>
	private void RegisterResultPhaser2023ReportL2(string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("register_source",value) };
			FirebaseAnalytics.LogEvent("RegisterResultL2Report2023", paramaters);
		}
	}

	/// <summary>
	/// Private; reached only from TrackingCategoryDetails, which passes the category name as
	/// category_source.
	/// </summary>
	private void RegisterCategoryDetails(string value)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("category_source",value) };
			FirebaseAnalytics.LogEvent("CategoryDetail", paramaters);
		}
	}

	/// <summary>
	/// Stores the source that the next TrackingRegisterResultPhaser1 call reports; the value
	/// persists until set again.
	/// </summary>
	public void SetSourceRegisterResult(REGISTER_RESULT_SOURCE source)
	{
		sourceRegisterResult = source;
	}

	/// <summary>
	/// Turns the stored source into its member name via nameof, so PopupLimit sends
	/// register_source="PopupLimit" and other sends "other". Any value not listed in the switch
	/// sends nothing. The checks run inside RegisterResultPhaser2023, and sourceRegisterResult is
	/// left unchanged, unlike the category source, which TrackingCategoryDetails resets.
	/// </summary>
	public void TrackingRegisterResultPhaser1()
	{
		switch (sourceRegisterResult)
		{
			case REGISTER_RESULT_SOURCE.PopupReport:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupReport));
				break;
			case REGISTER_RESULT_SOURCE.ReportL1:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.ReportL1));
				break;
			case REGISTER_RESULT_SOURCE.ReportL2:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.ReportL2));
				break;
			case REGISTER_RESULT_SOURCE.PopupKhuyenMai:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupKhuyenMai));
				break;
			case REGISTER_RESULT_SOURCE.PopupLimit:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupLimit));
				break;
			case REGISTER_RESULT_SOURCE.PopUpFull:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopUpFull));
				break;
			case REGISTER_RESULT_SOURCE.PopUpUnlock:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopUpUnlock));
				break;
			case REGISTER_RESULT_SOURCE.PopUpSticker:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopUpSticker));
				break;
			case REGISTER_RESULT_SOURCE.LiveClass:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.LiveClass));
				break;
			case REGISTER_RESULT_SOURCE.LiveClassFull:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.LiveClassFull));
				break;
			case REGISTER_RESULT_SOURCE.Category_GiftBox:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Category_GiftBox));
				break;
			case REGISTER_RESULT_SOURCE.Category_Popup_Home:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Category_Popup_Home));
				break;
			case REGISTER_RESULT_SOURCE.Category_Popup_Story:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Category_Popup_Story));
				break;
			case REGISTER_RESULT_SOURCE.Setting_CTA:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Setting_CTA));
				break;
			case REGISTER_RESULT_SOURCE.Notify:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Notify));
				break;
			case REGISTER_RESULT_SOURCE.Math_Lession1:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Math_Lession1));
				break;
			case REGISTER_RESULT_SOURCE.Math_Lession2:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Math_Lession2));
				break;
			case REGISTER_RESULT_SOURCE.Math_PopupKhuyenMai:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Math_PopupKhuyenMai));
				break;
			case REGISTER_RESULT_SOURCE.Math_Report:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Math_Report));
				break;
			case REGISTER_RESULT_SOURCE.BannerFooter:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.BannerFooter));
				break;
			case REGISTER_RESULT_SOURCE.MHBL_Footer:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.MHBL_Footer));
				break;
			case REGISTER_RESULT_SOURCE.MHBL_iSpeak:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.MHBL_iSpeak));
				break;
			case REGISTER_RESULT_SOURCE.PopUpLockSticker:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopUpLockSticker));
				break;
			case REGISTER_RESULT_SOURCE.KeepUser:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.KeepUser));
				break;
			case REGISTER_RESULT_SOURCE.Register:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.Register));
				break;
			case REGISTER_RESULT_SOURCE.PopupSpinGift:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupSpinGift));
				break;
			case REGISTER_RESULT_SOURCE.PopupVideo:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupVideo));
				break;
			case REGISTER_RESULT_SOURCE.PopupUnlock_Test:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupUnlock_Test));
				break;
			case REGISTER_RESULT_SOURCE.PopupReportNew:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupReportNew));
				break;
			case REGISTER_RESULT_SOURCE.PopupReportIspeak:
				RegisterResultPhaser2023(nameof(REGISTER_RESULT_SOURCE.PopupReportIspeak));
				break;
			case REGISTER_RESULT_SOURCE.other:
				RegisterResultPhaser2023("other");
				break;
		}
	}
	/// <summary>
	/// Reads the L1 source that TrackingCTAReportL1 stored in DataManager's state; None means no
	/// CTA was recorded, so nothing is sent.
	/// </summary>
	public void TrackingRegisterResultReportL1()
	{
		if (DataManager.Instance.jalnenixState.registerSourceReportL1 == REGISTER_RESULT_SOURCE_REPORT.None)
			return;

		// ToString gives the member name, so Report_CTA_BGV is sent as "Report_CTA_BGV". The
		// stored value is not cleared here, so repeated calls report it again.
		RegisterResultPhaser2023ReportL1(DataManager.Instance.jalnenixState.registerSourceReportL1.ToString());
	}

	/// <summary>
	/// Same as the L1 version but reads registerSourceReportL2, which TrackingCTAReportL2 writes.
	/// </summary>
	public void TrackingRegisterResultReportL2()
	{
		if (DataManager.Instance.jalnenixState.registerSourceReportL2 == REGISTER_RESULT_SOURCE_REPORT_L2.None)
			return;

		RegisterResultPhaser2023ReportL2(DataManager.Instance.jalnenixState.registerSourceReportL2.ToString());
	}

	/// <summary>
	/// Arms TrackingCategoryDetails for exactly one send.
	/// </summary>
	public void SetSourceCategoryDetails(REGISTER_CATEGORY_DETAILS source)
	{
		sourceCategoryDetails = source;
	}

	public void TrackingCategoryDetails()
	{
		// With no source set, returns before logging or resetting anything.
		if (sourceCategoryDetails == REGISTER_CATEGORY_DETAILS.None)
			return;

		// Each listed member is sent under its own name, so Story gives category_source="Story".
		// Any other value sends nothing but still reaches the console log line and the reset
		// below.
		switch (sourceCategoryDetails)
		{
			case REGISTER_CATEGORY_DETAILS.Song:
				RegisterCategoryDetails(nameof(REGISTER_CATEGORY_DETAILS.Song));
				break;
			case REGISTER_CATEGORY_DETAILS.Story:
				RegisterCategoryDetails(nameof(REGISTER_CATEGORY_DETAILS.Story));
				break;
			case REGISTER_CATEGORY_DETAILS.SupperMarket:
				RegisterCategoryDetails(nameof(REGISTER_CATEGORY_DETAILS.SupperMarket));
				break;
			case REGISTER_CATEGORY_DETAILS.Game:
				RegisterCategoryDetails(nameof(REGISTER_CATEGORY_DETAILS.Game));
				break;
			case REGISTER_CATEGORY_DETAILS.Popup:
				RegisterCategoryDetails(nameof(REGISTER_CATEGORY_DETAILS.Popup));
				break;
			case REGISTER_CATEGORY_DETAILS.Home:
				RegisterCategoryDetails(nameof(REGISTER_CATEGORY_DETAILS.Home));
				break;
		}
		Debug.Log("Tracking Category    from: " + sourceCategoryDetails.ToString());

		// Clears the source so a repeated call without a new SetSourceCategoryDetails returns at
		// the None check.
		sourceCategoryDetails = REGISTER_CATEGORY_DETAILS.None;
	}

	/// <summary>
	/// action and ABTest are sent as strings under PopUpKeepUser.
	/// </summary>
	public void UserInteractRemindPopup(string action, string ABTest)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("action",action),
				new Parameter("ABTest",ABTest)
				};
			FirebaseAnalytics.LogEvent("PopUpKeepUser", paramaters);
		}
	}

	public void CODRegister()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("cod_regis");
		}
	}
	public void COD_AB_Register()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("cod_regis_AB_Btn");
		}
	}

	public void CODConfirm(string result)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("cod_confirm", "result", result);
		}
	}
	public void CODConfirm_AB_Btn(string result)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("cod_confirm_AB_Btn", "result", result);
		}
	}

	public void IAP(string channel)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("iap", "channel", channel);
		}
	}

	public void IAPRegister()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("iap_regis");
		}
	}

	public void IAPResult(string result)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("iap_result", "result", result);
		}
	}

	public void IAPFirstView()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("iap_first_view");
		}
	}

	/// <summary>
	/// package is sent under the key package_name.
	/// </summary>
	public void IAPFirstReg(string package)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("iap_first_reg", "package_name", package);
		}
	}

	public void IAPFirstRegSuccess()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("iap_first_regsuccess");
		}
	}

	public void SaveLanguage(string chosenLanguage)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("save_language", "language", chosenLanguage);
		}
	}



	/********** Video Call Tracking *********/
	public void JalnenixCallClick(int type)
	{
		// type uses the long overload of the single-parameter LogEvent, so open_type is numeric.
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_click", "open_type", type);
		}
	}

	public void JalnenixCallAccept()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_accept");
		}
	}

	public void JalnenixCallExitPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_exit_popup");
		}
	}
	public void JalnenixCallSkipPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_skip_popup");
		}
	}

	//this trigger when end video
	public void JalnenixCallEnd(double timeCancel)
	{
		// timeCancel is sent as a double under time_cancel; JalnenixCallExit and JalnenixCallSkip
		// below do the same with their own keys.
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_end", "time_cancel", timeCancel);
		}
	}

	//this trigger when click button exit
	public void JalnenixCallExit(double timeExit)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_exit", "time_exit", timeExit);
		}
	}

	//this trigger when click button skip
	public void JalnenixCallSkip(double timeSkip)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("jalnenix_call_skip", "time_skip", timeSkip);
		}
	}

	/// <summary>
	/// Feeds the caller's dictionary to Firebase and then, with an extra key, to DataManager's
	/// server tracking.
	/// </summary>
	public void JalnenixCallStartNewDownload(Dictionary<string, string> paramaterList)
	{
		// These checks mirror the ones in TriggerEvents; whether or not they pass, the server send
		// below still runs.
		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			TriggerEvents("videoCall_start_New_Download", paramaterList);
		}
		// Added after the Firebase call, so trigger_event reaches only the server. The dictionary
		// is changed in place: a null argument throws here, and one that already holds
		// trigger_event makes Add throw ArgumentException.
		paramaterList.Add("trigger_event", "videoCall_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// Firebase gets the caller's keys; the server then also receives trigger_event, time_start and
	/// time_end.
	/// </summary>
	public void JalnenixCallLoadDoneNewDownloaded(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		// No checks of its own; TriggerEvents applies them, and the additions and server send
		// below run regardless.
		TriggerEvents("videoCall_LoadDone_New_Downloaded", paramaterList);

		// For an input holding only an id key, Firebase sees 1 parameter and the server 4 keys,
		// all with string values.
		paramaterList.Add("trigger_event", "videoCall_LoadDone_New_Downloaded");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// Same order as JalnenixCallStartNewDownload, under the videoCall_start_Downloaded name.
	/// </summary>
	public void JalnenixCallStartNewDownloaded(Dictionary<string, string> paramaterList)
	{
		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			TriggerEvents("videoCall_start_Downloaded", paramaterList);
		}
		paramaterList.Add("trigger_event", "videoCall_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void EnterStickerList()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("EnterStickerList");
		}
	}

	/// <summary>
	/// topicId uses the numeric overload.
	/// </summary>
	public void EnterStickerDetail(int topicId)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("StickerTopicId",topicId )};
			FirebaseAnalytics.LogEvent("EnterStickerDetail", paramaters);
		}
	}

	/// <summary>
	/// topicId is numeric; the duration milestone and destination are strings under DurationTime
	/// and goto.
	/// </summary>
	public void ExitStickerDetail(int topicId, string durationMilestone, string gotoWhere)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("StickerTopicId",topicId ),
				new Parameter("DurationTime",durationMilestone),
				new Parameter("goto",gotoWhere)
				};
			FirebaseAnalytics.LogEvent("ExitStickerDetail", paramaters);
		}
	}

	public void StickerGotoLession(int stickerId)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("StickerId",stickerId )};
			FirebaseAnalytics.LogEvent("StickerGotoLession", paramaters);
		}
	}

	public void CancleChooseSticker(int stickerId)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("StickerId",stickerId )};
			FirebaseAnalytics.LogEvent("CancleChooseSticker", paramaters);
		}
	}

	/// <summary>
	/// Logs StickerUnlocked with the numeric sticker id and the context string under UserChoosed.
	/// </summary>
	public void UnlockSticker(int stickerId, string context)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("StickerId",stickerId ),
				new Parameter("UserChoosed",context)
			};
			FirebaseAnalytics.LogEvent("StickerUnlocked", paramaters);
		}
	}

	public void JalnenixCategoryListDefault()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("categories_list");
		}
	}

	public void JalnenixCategoryPlayVideo()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_video_play");
		}
	}

	public void JalnenixCategoryVideoList()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_video_list");
		}
	}


	public void JalnenixCategoryPlayStory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_story_play");
		}
	}

	public void JalnenixCategoryStoryList()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_story_list");
		}
	}


	public void JalnenixCategoryOpenTopicGame()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_topic_popup");
		}
	}

	public void JalnenixCategoryPlayGame()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_game_play");
		}
	}

	public void JalnenixCategoryTopicList()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_topic_alllist");
		}
	}

	/// <summary>
	/// Behaves the same as SendTrackingEvent under another name: checks, then a parameterless
	/// event.
	/// </summary>
	public void LogEvent(string eventName)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent(eventName);
		}
	}

	/// <summary>
	/// Builds the two-entry array inline; age and phone are both sent as strings.
	/// </summary>
	public void JalnenixAgeRegister(string age, string phone)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("age_register", new Parameter[] { new Parameter("age", age), new Parameter("phone", phone) });
		}
	}

	public void JalnenixTrialAccount()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("trial_account_view");
		}
	}

	/// <summary>
	/// phone is sent as given under the key phone.
	/// </summary>
	public void JalnenixAccountOffline(string phone)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("create_account_offline", "phone", phone);
		}
	}

	/// <summary>
	/// Filters local-notification event names before the usual checks.
	/// </summary>
	public void TrackingLocalNotification(string eventLogName)
	{
		// A null or empty name is dropped before any other check runs.
		if (string.IsNullOrEmpty(eventLogName))
		{
			return;
		}
		// Names beginning with flash_sale, such as "flash_sale_1", are never logged here, whatever
		// the flag and platform.
		if (eventLogName.StartsWith("flash_sale"))
		{
			return;
		}
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent(eventLogName);
		}
	}

	/// <summary>
	/// Three string parameters. The Debug.Log line runs only when both checks pass, so the console
	/// echo appears only for events actually handed to Firebase.
	/// </summary>
	public void TrackingTimeCompleteGame(string gameId, string time, string typeGame)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("id", gameId),
				new Parameter("type_game", typeGame),
				new Parameter("time",time)
			};
			Debug.Log("Tracking : " + typeGame +
				" ---time: " + time +
				" ---gameID: " + gameId);
			FirebaseAnalytics.LogEvent("time_complete_game", paramaters);
		}
	}

	public void TrackingScoreCompleteGame(string gameId, string score, string typeGame)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("id", gameId),
				new Parameter("type_game", typeGame),
				new Parameter("score",score)
			};
			Debug.Log("Tracking : " + typeGame +
				" ---score: " + score +
				" ---gameID: " + gameId);
			FirebaseAnalytics.LogEvent("score_complete_game", paramaters);
		}
	}

	/// <summary>
	/// rate is a string parameter; the console echo omits it and prints only the type and id.
	/// </summary>
	public void TrackingTimeOutGame(string gameId, string typeGame, string rate)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("id", gameId),
				new Parameter("type_game", typeGame),
				new Parameter("rate",rate)
			};
			Debug.Log("Tracking timeout: " + typeGame + " ---gameID: " + gameId);
			FirebaseAnalytics.LogEvent("rate_timeout_game", paramaters);
		}
	}

	/// <summary>
	/// Replay events list type_game before id; the next three methods follow the same layout with
	/// their own event names.
	/// </summary>
	public void TrackingGameReplayInCar(string gameId, string typeGame)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("type_game", typeGame),
				new Parameter("id", gameId)
			};
			Debug.Log("Tracking replay: " + typeGame +
				"--Replayid: " + gameId);
			FirebaseAnalytics.LogEvent("top_game_replay_car", paramaters);
		}
	}

	public void TrackingMusicReplayInCar(string id, string typeGame)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("type_game", typeGame),
				new Parameter("id", id)
			};
			Debug.Log("Tracking music: " + typeGame +
				"--Musicid: " + id);
			FirebaseAnalytics.LogEvent("top_music_replay_car", paramaters);
		}
	}

	public void TrackingGameReplayInCategory(string gameId, string typeGame)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("type_game", typeGame),
				new Parameter("id", gameId)
			};
			Debug.Log("Tracking replay category: " + typeGame +
				"--Replayid: " + gameId);
			FirebaseAnalytics.LogEvent("top_game_replay_category", paramaters);
		}
	}

	public void TrackingMusicReplayInCategory(string id, string typeGame)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("type_game", typeGame),
				new Parameter("id", id)
			};
			Debug.Log("Tracking music: " + typeGame +
				"--Musicid: " + id);
			FirebaseAnalytics.LogEvent("top_music_replay_category", paramaters);
		}
	}

	/// <summary>
	/// The VIP test runs first; non-VIP users then go through SendTrackingEvent's checks. The next
	/// four methods repeat this two-stage filter.
	/// </summary>
	public void TrackingUnvipOpenHome()
	{
		if (!Define.isUserVip())
		{
			SendTrackingEvent("home_screen_view_unvip");
		}
	}

	public void TrackingShowUpPopupLimit()
	{
		if (!Define.isUserVip())
		{
			SendTrackingEvent("PopupLimit_showup");
		}
	}

	public void TrackingShowUpPopupFull()
	{
		if (!Define.isUserVip())
		{
			SendTrackingEvent("PopUpFull_showup");
		}
	}

	public void TrackingUnVipOpenAccountView()
	{
		if (!Define.isUserVip())
		{
			SendTrackingEvent("account_view_unvip");
		}
	}

	public void TrackingUnVipOpenReport()
	{
		if (!Define.isUserVip())
		{
			SendTrackingEvent("report_view_unvip");
		}
	}

	/// <summary>
	/// Unconditional wrappers over SendTrackingEvent; only its checks decide whether the event goes
	/// out.
	/// </summary>
	public void TrackingOpenAccountDetails()
	{
		SendTrackingEvent("account");
	}

	public void TrackingGoMGM()
	{
		SendTrackingEvent("mgm_go_to_ldp_from_button_account");
	}

	public void TrackingGoBannerFooter()
	{
		SendTrackingEvent("bannerfooter");
	}

	/// <summary>
	/// The Formv2 methods below are plain SendTrackingEvent wrappers, one fixed event name each.
	/// </summary>
	public void TrackingFormV2Step1ShowUp()
	{
		SendTrackingEvent("Formv2_step1_showup");
	}
	public void TrackingFormV2Step1ClickPH()
	{
		SendTrackingEvent("Formv2_step1_clickPH");
	}

	public void TrackingFormV2Step1ClickTE()
	{
		SendTrackingEvent("Formv2_step1_clickTE");
	}
	public void TrackingFormV2Step1Close()
	{
		SendTrackingEvent("Formv2_step1_close");
	}
	public void TrackingFormV2Step2ShowUp()
	{
		SendTrackingEvent("Formv2_step2_showup");
	}

	public void TrackingFormV2Step2Close()
	{
		SendTrackingEvent("Formv2_step2_close");
	}

	public void TrackingFormV2Step2Verify()
	{
		SendTrackingEvent("Formv2_step2_ph_verify");
	}

	public void TrackingFormV2Step2NonVerify()
	{
		SendTrackingEvent("Formv2_step2_ph_nonverify");
	}

	/// <summary>
	/// Firebase half of a pair. It only reads the dictionary, so calling it before
	/// TriggerTimeDownloadPartJalnenix with the same dictionary keeps the server keys out of
	/// Firebase.
	/// </summary>
	public void TriggerTimeDownloadPartFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_part", paramaterList);
	}

	/// <summary>
	/// Server half: appends trigger_event, time_start and time_end to the caller's dictionary and
	/// posts it, with no availability or PC check. Run before the Firebase half on the same
	/// dictionary, those three keys would reach Firebase too; a second call with the same
	/// dictionary makes Add throw ArgumentException.
	/// </summary>
	public void TriggerTimeDownloadPartJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_part");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// Same split as the time_download_part pair, under time_only_download_part.
	/// </summary>
	public void TriggerTimeOnlyDownloadPartFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_only_download_part", paramaterList);
	}

	public void TriggerTimeOnlyDownloadPartJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_only_download_part");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// Combined form: Firebase gets the caller's keys, then trigger_event is added and the server
	/// send happens regardless of the checks. The part_* methods below follow the same order.
	/// </summary>
	public void TriggerCancelDownloadPart(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("CancelDownloadPart", paramaterList);
		paramaterList.Add("trigger_event", "CancelDownloadPart");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerCancelDownloadPartWhileLoading(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("CancelDownloadPartWhileLoading", paramaterList);
		paramaterList.Add("trigger_event", "CancelDownloadPartWhileLoading");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerPartStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("part_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "part_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerPartLoadDoneNewDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("part_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "part_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerPartStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("part_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "part_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	#region Tracking L2
	/// <summary>
	/// Records which report CTA was pressed, taking a flash-sale or non-VIP path from global state,
	/// and logs the matching click. When neither FlashSale.isFlashSale nor NonVipInstall.isNone is
	/// true, nothing is stored or sent.
	/// </summary>
	public void TrackingCTAReportL1(int index)
	{
		// The flash-sale path wins when both conditions hold; the non-VIP branch is tried only
		// otherwise.
		if (FlashSale.isFlashSale())
		{
			// Maps index 1 to 6 onto FlashSale.channelReport, so 3 selects
			// Report_CTA_JalnenixCall4. Other indexes leave channelReport as it was, so the send
			// below reports the previous channel, or nothing if it was None.
			switch (index)
			{
				case 1:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_Unlock4;
						break;
					}
				case 2:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_iSpeak4;
						break;
					}
				case 3:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_JalnenixCall4;
						break;
					}
				case 4:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_Advice4;
						break;
					}
				case 5:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_Promo4;
						break;
					}
				case 6:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_BGV4;
						break;
					}
			}

			// Reads the channelReport just set and logs CLick_Report_FlashSale_L1 to Firebase and
			// the server.
			TrackingFlashSale_COD_ReportL1();
		}
		else if (NonVipInstall.isNone())
		{
			// The same index mapping stored into DataManager's registerSourceReportL1, which
			// TrackingRegisterResultReportL1 reads later; an index outside 1 to 6 keeps the old
			// value.
			switch (index)
			{
				case 1:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.Report_CTA_Unlock;
						break;
					}
				case 2:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.Report_CTA_iSpeak;
						break;
					}
				case 3:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.Report_CTA_JalnenixCall;
						break;
					}
				case 4:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.Report_CTA_Advice;
						break;
					}
				case 5:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.Report_CTA_Promo;
						break;
					}
				case 6:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL1 = REGISTER_RESULT_SOURCE_REPORT.Report_CTA_BGV;
						break;
					}
			}

			// Marks the non-VIP popup type as ReportL1 before logging.
			NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.ReportL1;
			// Logs CODReport2023 with the stored source name, for example "Report_CTA_Advice" for
			// index 4.
			COD_2023_Report(DataManager.Instance.jalnenixState.registerSourceReportL1.ToString());
		}
	}

	/// <summary>
	/// Only updates shared state, choosing FlashSale.channel or NonVipInstall.typePopupNormal by
	/// the same flash-sale-first rule; it logs nothing itself.
	/// </summary>
	public void TrackingCTAReportL1New(int index)
	{
		if (FlashSale.isFlashSale())
		{
			FlashSale.channel = FLASH_SALE_CHANNEL.ReportL1_New;
		}
		else if (NonVipInstall.isNone())
		{
			NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.ReportL1_New;
		}
	}

	/// <summary>
	/// Firebase gets the caller's pairs first; trigger_event is then added in place and the server
	/// send runs without the checks.
	/// </summary>
	public void TrackingTimeAliveReportL1(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Report_TimeOnSite", paramaterList);

		paramaterList.Add("trigger_event", "Report_TimeOnSite");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// L2 counterpart of TrackingCTAReportL1 with seven indexes. Index 4 here means LiveClass, so
	/// Advice, Promo and BGV move to 5, 6 and 7 compared with L1.
	/// </summary>
	public void TrackingCTAReportL2(int index)
	{
		if (FlashSale.isFlashSale())
		{
			// Index 7 selects Report_CTA_BGV4; values outside 1 to 7 leave channelReport
			// unchanged.
			switch (index)
			{
				case 1:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_Unlock4;
						break;
					}
				case 2:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_iSpeak4;
						break;
					}
				case 3:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_JalnenixCall4;
						break;
					}
				case 4:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_LiveClass4;
						break;
					}
				case 5:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_Advice4;
						break;
					}
				case 6:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_Promo4;
						break;
					}
				case 7:
					{
						FlashSale.channelReport = FLASH_SALE_REPORT_CHANNEL.Report_CTA_BGV4;
						break;
					}
			}

			// Logs CLick_Report_FlashSale_L2 with the channel just set.
			TrackingFlashSale_COD_ReportL2();
		}
		else if (NonVipInstall.isNone())
		{
			// Stores into registerSourceReportL2, read later by TrackingRegisterResultReportL2.
			switch (index)
			{
				case 1:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_Unlock2;
						break;
					}
				case 2:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_iSpeak2;
						break;
					}
				case 3:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_JalnenixCall2;
						break;
					}
				case 4:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_LiveClass2;
						break;
					}
				case 5:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_Advice2;
						break;
					}
				case 6:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_Promo2;
						break;
					}
				case 7:
					{
						DataManager.Instance.jalnenixState.registerSourceReportL2 = REGISTER_RESULT_SOURCE_REPORT_L2.Report_CTA_BGV2;
						break;
					}
			}

			NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.ReportL2;
			// Logs CODL2Report2023 with the stored name, for example "Report_CTA_Promo2" for index
			// 6.
			COD_2023_Report_L2(DataManager.Instance.jalnenixState.registerSourceReportL2.ToString());
		}
	}

	/// <summary>
	/// Same Firebase-then-server order as TrackingTimeAliveReportL1, under Report_TimeOnSite_L2.
	/// </summary>
	public void TrackingTimeAliveReportL2(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Report_TimeOnSite_L2", paramaterList);

		paramaterList.Add("trigger_event", "Report_TimeOnSite_L2");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	#endregion

	#region Tracking L3

	/// <summary>
	/// The L1 onboarding screens below are plain SendTrackingEvent wrappers.
	/// </summary>
	public void TrackingL1_ChooseAgeView()
	{
		SendTrackingEvent("onscreen_Age");
	}

	public void TrackingL1_OnChooseAge()
	{
		SendTrackingEvent("clickOn_chooseAge");
	}

	public void TrackingL1_OnBackAge()
	{
		SendTrackingEvent("clickOn_Back_Age");
	}

	public void TrackingL1_TutorialView_1()
	{
		SendTrackingEvent("onscreen_tutorial_1");
	}

	public void TrackingL1_TutorialView_2()
	{
		SendTrackingEvent("onscreen_tutorial_2");
	}

	public void TrackingL1_TutorialView_3()
	{
		SendTrackingEvent("onscreen_tutorial_3");
	}

	public void TrackingCategoryGoLearnHome()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_go_to_learn");
		}
	}

	/// <summary>
	/// The story id travels as id_story through TriggerEvents; the two methods after this use the
	/// same key under other event names.
	/// </summary>
	public void TrackingFinishAudioCategory(string _idStory)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["id_story"] = _idStory;
			TriggerEvents("story_audio_finish", paramaterList);
		}
	}

	public void TrackingFinishISpeakCategory(string _idStory)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["id_story"] = _idStory;
			TriggerEvents("story_iSpeaknew_finish", paramaterList);
		}
	}

	public void TrackingFinishStoryAllCategory(string _idStory)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Dictionary<string, string> paramaterList = new Dictionary<string, string>();
			paramaterList["id_story"] = _idStory;
			TriggerEvents("story_all_finish", paramaterList);
		}
	}

	public void TrackingOnClickRegisterSuccessStory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("story_register_vip_success");
		}
	}

	public void TrackingOnClickStory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("story_lesson_click");
		}
	}

	public void TrackingOnClickViewDetail()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("story_viewdetail_click");
		}
	}

	public void TrackingOnClickAudio()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("story_audio_click");
		}
	}

	public void TrackingOnClickISpeak()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("story_iSpeaknew_click");
		}
	}

	public void TrackingOnClickMHBLMainCategory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_press_gift_home");
		}
	}

	public void TrackingOnClickMHBLSupperMarketCategory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_press_gift_suppermarket");
		}
	}

	public void TrackingOnClickMHBLVideoCategory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_press_gift_video");
		}
	}

	public void TrackingOnClickMHBLGameCategory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_press_gift_game");
		}
	}

	public void TrackingOnClickMHBLStoryCategory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_press_gift_story");
		}
	}

	public void TrackingOnClickMHBLPopupCategory()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("category_press_gift_popup");
		}
	}

	public void TrackingMHBLForm3Showup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Form3_showup");
		}
	}

	public void TrackingMHBLForm3Success()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Form3_finish");
		}
	}

	/// <summary>
	/// Same Firebase/server split as the part download pair, under time_download_market_games.
	/// </summary>
	public void TriggerTimeDownloadMarketGamesFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_market_games", paramaterList);
	}

	public void TriggerTimeDownloadMarketGamesJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_market_games");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// Supermarket download events go to Firebase before trigger_event is added, then to the server
	/// whatever the checks decided.
	/// </summary>
	public void TriggerSupermarketStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Supermarket_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "Supermarket_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerSupermarketLoadDoneNewdownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Supermarket_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Supermarket_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerSupermarketStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Supermarket_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Supermarket_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}
	#endregion

	#region Tracking Story
	public void TrackingShowVipStoryPopup1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_express_Popup1_story");
		}
	}

	public void TrackingShowVipStoryPopup2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_express_Popup2_story");
		}
	}

	public void TrackingStoryOnClickRegisterPopup1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("v2_count_click_buttonRegist_Popup1_story");
		}
	}

	public void TrackingStoryOnClickRegisterPopup2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_buttonRegist_Popup2_story");
		}
	}

	public void TrackingStoryOnClickThumbnailPopup1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_thumbnail_Popup1_story");
		}
	}

	public void TrackingStoryOnClickThumbnailPopup2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_thumbnail_Popup2_story");
		}
	}

	public void TrackingStoryMHBLClickBody()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("story_mhbl_count_press_body");
		}
	}

	public void TrackingStoryMHBLClickFooter()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("story_mhbl_count_press_footer");
		}
	}

	/// <summary>
	/// Story download timing: the Firebase method only reads, the Jalnenix method appends three
	/// keys and posts.
	/// </summary>
	public void TriggerTimeDownloadStoryFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_part_story", paramaterList);
	}

	public void TriggerTimeDownloadStoryJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_part_story");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);

		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerStoryStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Story_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "Story_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerStoryLoadDoneNewdownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Story_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Story_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerStoryStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Story_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Story_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// The game, video and live-class blocks below repeat the story pattern, differing only in
	/// event names.
	/// </summary>
	public void TriggerTimeDownloadGameFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_part_game", paramaterList);
	}

	public void TriggerTimeDownloadGameJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_part_game");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);

		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerGameStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Game_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "Game_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerGameLoadDoneNewdownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Game_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Game_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerGameStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Game_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Game_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerTimeDownloadVideoFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_part_video", paramaterList);
	}

	public void TriggerTimeDownloadVideoJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_part_video");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);

		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerVideoStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Video_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "Video_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerVideoLoadDoneNewdownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Video_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Video_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerVideoStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Video_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Video_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerTimeDownloadLiveClassFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_part_liveclass", paramaterList);
	}

	public void TriggerTimeDownloadLiveClassJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_part_liveclass");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);

		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerLiveClassStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("LiveClass_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "LiveClass_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerLiveClassLoadDoneNewdownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("LiveClass_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "LiveClass_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerLiveClassStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("LiveClass_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "LiveClass_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	#endregion

	#region Tracking L5
	/// <summary>
	/// MGM events are plain SendTrackingEvent wrappers.
	/// </summary>
	public void TrackingMGMPopupBanner()
	{
		SendTrackingEvent("mgm_popup_banner_limit");
	}

	public void TrackingMGMOpenFromHome()
	{
		SendTrackingEvent("mgm_go_to_ldp_from_box");
	}

	public void TrackingMGMOnClickFriendPage2()
	{
		SendTrackingEvent("mgm_click_refer_friend_2");
	}

	public void TrackingMGMOnClickFriendPage3()
	{
		SendTrackingEvent("mgm_click_refer_friend_3");
	}

	public void TrackingMGMOnClickFriendPage5()
	{
		SendTrackingEvent("mgm_click_refer_friend_5");
	}

	public void TrackingMGMOnClickFriendPage6()
	{
		SendTrackingEvent("mgm_click_refer_friend_6");
	}

	public void TrackingMGMSendInfo()
	{
		SendTrackingEvent("mgm_click_send_info");
	}

	public void TrackingMGMSendInfoSuccess()
	{
		SendTrackingEvent("mgm_click_send_info_success");
	}

	public void TrackingMGMOnClickPreview()
	{
		SendTrackingEvent("mgm_click_preview_gifts");
	}

	public void TrackingMGMOnClickInviteMore()
	{
		SendTrackingEvent("mgm_click_invite_more");
	}

	/// <summary>
	/// Reports a failed bundle download to the server only, tagged with a platform label; there is
	/// no Firebase call and no availability check.
	/// </summary>
	public void TrackingBundleError(string bundleId)
	{
		string platform = string.Empty;
		// The three tests are independent and later ones overwrite earlier ones, so if isiOS and
		// isPC both returned true the label would be "PC"; if none matches, the label stays empty.
		if (Define.isAndroid())
		{
			platform = "Android";
		}
		if (Define.isiOS())
		{
			platform = "iOS";
		}
		if (Define.isPC())
		{
			platform = "PC";
		}

		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "download_bundle_error");
		p.Add("id", bundleId);
		p.Add("platform", platform);

		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	/// <summary>
	/// Same platform labelling as TrackingBundleError; the path is sent as given.
	/// </summary>
	public void TrackingDeleteBundle(string bundlePath)
	{
		string platform = string.Empty;
		if (Define.isAndroid())
		{
			platform = "Android";
		}
		if (Define.isiOS())
		{
			platform = "iOS";
		}
		if (Define.isPC())
		{
			platform = "PC";
		}

		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "delete_bundle_error");
		p.Add("platform", platform);
		p.Add("path", bundlePath);
		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	/// <summary>
	/// Server-only report. The caller's frame, time, OS and device strings are joined with the
	/// current lesson id and user id read from DataManager at call time.
	/// </summary>
	public void TrackingAVProError(string frame, string time, string osVersion, string deviceName)
	{
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "avpro_error");
		p.Add("frame_error", frame);
		p.Add("time_error", time);
		p.Add("os", osVersion);
		p.Add("device_name", deviceName);
		p.Add("lessonid", DataManager.Instance.jalnenixKeyInt.idLesson.ToString());
		p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	/// <summary>
	/// Same payload shape as TrackingAVProError, with stalled-specific key names.
	/// </summary>
	public void TrackingAVProStalled(string frame, string time, string osVersion, string deviceName)
	{
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "avpro_stalled");
		p.Add("frame_stalled", frame);
		p.Add("time_stalled", time);
		p.Add("os", osVersion);
		p.Add("device_name", deviceName);
		p.Add("lessonid", DataManager.Instance.jalnenixKeyInt.idLesson.ToString());
		p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	/// <summary>
	/// Same payload shape again, with replay-specific key names.
	/// </summary>
	public void TrackingAVProReplay(string frame, string time, string osVersion, string deviceName)
	{
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "avpro_replay");
		p.Add("frame_replay", frame);
		p.Add("time_replay", time);
		p.Add("os", osVersion);
		p.Add("device_name", deviceName);
		p.Add("lessonid", DataManager.Instance.jalnenixKeyInt.idLesson.ToString());
		p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);

		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	/// <summary>
	/// Server-only; sends at most the first 30 characters of the key.
	/// </summary>
	public void TrackingVideoCannotPlay(string key)
	{
		string key30 = string.Empty;
		// A key of up to 30 characters is copied whole; a 45-character key keeps characters 0 to
		// 29. A null key throws at Length.
		if (key.Length <= 30)
		{
			key30 = key.Substring(0, key.Length);
		}
		else
		{
			key30 = key.Substring(0, 30);
		}
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "key_video_error");
		p.Add("key", key30);
		DataManager.Instance.TrackingForJalnenixServer(p);
	}
	#endregion

	#region Tracking SpecialPopup
	/// <summary>
	/// Maps the index to a channel label and logs MHBL_Tet2024 directly through FirebaseAnalytics,
	/// without the availability and PC checks used elsewhere.
	/// </summary>
	public void TrackingMHBLCTA_Holiday2024(int index)
	{
		string channel = string.Empty;
		// 1 to 7 give CTA1 to CTA7 and 8 to 10 give the video labels; any other index leaves
		// channel at its initial value.
		switch (index)
		{
			case 1:
				{
					channel = "CTA1";
					break;
				}
			case 2:
				{
					channel = "CTA2";
					break;
				}
			case 3:
				{
					channel = "CTA3";
					break;
				}
			case 4:
				{
					channel = "CTA4";
					break;
				}
			case 5:
				{
					channel = "CTA5";
					break;
				}
			case 6:
				{
					channel = "CTA6";
					break;
				}
			case 7:
				{
					channel = "CTA7";
					break;
				}
			case 8:
				{
					channel = "video_30s";
					break;
				}
			case 9:
				{
					channel = "video_60s";
					break;
				}
			case 10:
				{
					channel = "video_finish";
					break;
				}
		}

		FirebaseAnalytics.LogEvent("MHBL_Tet2024", "channel", channel);

		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "MHBL_Tet2024");
		p.Add("channel", channel);
	}

	/// <summary>
	/// Plain wrappers over SendTrackingEvent.
	/// </summary>
	public void TrackingMHBLCTA_Form1()
	{
		SendTrackingEvent("MHBL_CTA_Form1");
	}

	public void TrackingMHBLCTA_Promo1()
	{
		SendTrackingEvent("MHBL_CTA_Promo1");
	}

	public void TrackingMHBLCTA_Form2()
	{
		SendTrackingEvent("MHBL_CTA_Form2");
	}

	public void TrackingMHBLCTA_Promo2()
	{
		SendTrackingEvent("MHBL_CTA_Promo2");
	}

	/// <summary>
	/// Chooses one of three event names: flash sale first, then isRemote, then the default. With a
	/// flash sale running and isRemote true, MHBL_CTA_Form_4 is sent. The Promo through Kols
	/// methods below use the same precedence.
	/// </summary>
	public void TrackingMHBLCTA_Form(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Form_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Form_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Form");
		}
	}

	public void TrackingMHBLCTA_Promo(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Promo_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Promo_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Promo");
		}
	}

	public void TrackingMHBLCTA_Benefit(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Benifit_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Benifit_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Benifit");
		}
	}

	public void TrackingMHBLCTA_iSpeak(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_iSpeak_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_iSpeak_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_iSpeak");
		}
	}

	public void TrackingMHBLCTA_Feature(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Feature_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Feature_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Feature");
		}
	}

	public void TrackingMHBLCTA_Level(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Level_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Level_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Level");
		}
	}

	public void TrackingMHBLCTA_Refund(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Refund_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Refund_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Refund");
		}
	}

	public void TrackingMHBLCTA_Trust(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Trust_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Trust_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Trust");
		}
	}

	public void TrackingMHBLCTA_Kols(bool isRemote)
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_CTA_Kols_4");
		}
		else if (isRemote)
		{
			SendTrackingEvent("MHBL_CTA_Kols_3");
		}
		else
		{
			SendTrackingEvent("MHBL_CTA_Kols");
		}
	}

	/// <summary>
	/// Footer has only the flash-sale and default variants; there is no remote flag.
	/// </summary>
	public void TrackingMHBLCTA_Footer()
	{
		if (FlashSale.isFlashSale())
		{
			SendTrackingEvent("MHBL_Footer_4");
		}
		else
		{
			SendTrackingEvent("MHBL_Footer");
		}
	}

	public void TrackingMHBLCTA_Gift()
	{
		SendTrackingEvent("MHBL_Khuyenmai");
	}

	#region MgmOpenMath
	/// <summary>
	/// The user type label is derived before the checks and sent as type_user.
	/// </summary>
	public void TrackingOnClickIconMath(bool _isUserVip)
	{
		string type_user = _isUserVip ? "vip" : "free";
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("type_user",type_user)};
			FirebaseAnalytics.LogEvent("math_icon_click", paramaters);
		}
	}

	public void TrackingOnClickIconMathNotVip()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("user_nonVipMath_Click_IconMath");
		}
	}

	public void TrackingOnClickLessonMath()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_lesson_click");
		}
	}

	public void TrackingOnClickGiftMHBL()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_press_gift_mhbl");
		}
	}

	public void TrackingOnClickReportMHBL()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_press_report_mhbl");
		}
	}

	public void TrackingOnClickGameMath()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_game_click");
		}
	}

    public void TrackingOnClickRegisterVipMath()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            if (Define.isPC())
                return;

            FirebaseAnalytics.LogEvent("math_register_vip_buttonClick");
        }
    }

    public void TrackingOnClickRegisterSuccessMath()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            if (Define.isPC())
                return;

           FirebaseAnalytics.LogEvent("math_register_vip_success");
        }
    }

	public void TrackingMathMHBLClose()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_mhbl_popup_close");
		}
	}

	public void TrackingMathMHBLBuy()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_mhbl_popup_buy");
		}
	}

	public void TrackingMathMHBLClickBody()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_mhbl_count_press_body");
		}
	}

	public void TrackingMathMHBLClickFooter()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_mhbl_count_press_footer");
		}
	}

	public void TrackingMHBLAliveNonVip()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("math_mhbl_alive_nonvip");
		}
	}

	/// <summary>
	/// Math download timing and load events follow the same Firebase-then-server pattern as the
	/// part, story and game groups.
	/// </summary>
	public void TriggerTimeDownloadMathFirebase(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("time_download_part_math", paramaterList);
	}

	public void TriggerTimeDownloadMathJalnenix(Dictionary<string, string> paramaterList, string timeStart, string timeEnd)
	{
		paramaterList.Add("trigger_event", "time_download_part_math");
		paramaterList.Add("time_start", timeStart);
		paramaterList.Add("time_end", timeEnd);

		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerMathStartNewDownload(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Math_start_New_Download", paramaterList);
		paramaterList.Add("trigger_event", "Math_start_New_Download");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerMathLoadDoneNewdownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Math_LoadDone_New_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Math_LoadDone_New_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	public void TriggerMathStartDownloaded(Dictionary<string, string> paramaterList)
	{
		TriggerEvents("Math_start_Downloaded", paramaterList);
		paramaterList.Add("trigger_event", "Math_start_Downloaded");
		DataManager.Instance.TrackingForJalnenixServer(paramaterList);
	}

	/// <summary>
	/// These v2 popup counters are parameterless; the story versions earlier in the file log the
	/// same names with a _story suffix.
	/// </summary>
	public void TrackingShowVipMathPopup1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_express_Popup1");
		}
	}

	public void TrackingShowVipMathPopup2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_express_Popup2");
		}
	}

	public void TrackingMathOnClickRegisterPopup1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("v2_count_click_buttonRegist_Popup1");
		}
	}

	public void TrackingMathOnClickRegisterPopup2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_buttonRegist_Popup2");
		}
	}

	public void TrackingMathOnClickThumbnailPopup1()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_thumbnail_Popup1");
		}
	}

	public void TrackingMathOnClickThumbnailPopup2()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_thumbnail_Popup2");
		}
	}

	public void TrackingOnClickLessonMathNotVip()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_lesson");
		}
	}

	public void TrackingOnClickPart1Lesson1MathNotVip()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("v2_count_click_part1_lesson_1");
		}
	}
	#endregion

	#region MathPopup2023
	/// <summary>
	/// channel defaults to "none". After logging, the channel is echoed with Debug.LogError, and
	/// only when the event was actually handed to Firebase.
	/// </summary>
	public void MathPopupRegisterResult(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_RegisterResult", "channel", channel);
			Debug.LogError("Event: Math_Popup_RegisterResult with parameeeeeeeee:    " + channel);
		}
	}

	public void MathPopupClick(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_Click", "channel", channel);
			Debug.LogError("Event: Math_Popup_Click with parameeeeeeeee:    " + channel);
		}
	}

	public void MathPopupView(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_View", "channel", channel);
			Debug.LogError("Event: Math_Popup_View with parameeeeeeeee:    " + channel);
		}
	}

	public void OpenMathMHBLScene(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("onScreen_MHBL_Math", "channel", channel);
			Debug.LogError("Event: onScreen_MHBL_Math with parameeeeeeeee:    " + channel);
		}
	}

	/// <summary>
	/// Both the event name and channel can be overridden; with no arguments it logs onScreen_Math
	/// with channel IconMath. Unlike its neighbours it writes nothing to the console.
	/// </summary>
	public void GoToMathFromHome(string eventName = "onScreen_Math", string channel = "IconMath")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent(eventName, "channel", channel);
		}
	}

	/// <summary>
	/// The free-user variants below repeat the pattern above with their own event names.
	/// </summary>
	public void FreeUserMathPopupRegisterResult(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_RegisterResult_Free", "channel", channel);
			Debug.LogError("Event: Math_Popup_RegisterResult_Free with parameeeeeeeee:    " + channel);
		}
	}

	public void FreeUserMathPopupRegisterResultPassGate(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_Register_FreePassGate", "channel", channel);
			Debug.LogError("Event: Math_Popup_Register_FreePassGate with parameeeeeeeee:    " + channel);
		}
	}

	public void FreeUserMathPopupRegisterResultNotPassGate(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_Register_FreeNoPassGate", "channel", channel);
			Debug.LogError("Event: Math_Popup_Register_FreeNoPassGate with parameeeeeeeee:    " + channel);
		}
	}

	public void FreeUserMathPopupClick(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_Click_Free", "channel", channel);
			Debug.LogError("Event: Math_Popup_Click_Free with parameeeeeeeee:    " + channel);
		}
	}

	public void FreeUserMathPopupView(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Math_Popup_View_Free", "channel", channel);
			Debug.LogError("Event: Math_Popup_View_Free with parameeeeeeeee:    " + channel);
		}
	}

	public void OpenMathFreeUserMHBLScene(string channel = "none")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("onScreen_MHBL_Math_Free", "channel", channel);
			Debug.LogError("Event: onScreen_MHBL_Math_Free with parameeeeeeeee:    " + channel);
		}
	}
	#endregion

	#region Tracking SpecialPackage
	/// <summary>
	/// Non-VIP users only, then SendTrackingEvent's checks.
	/// </summary>
	public void TrackingShowUpPopUpSticker()
	{
		if (!Define.isUserVip())
		{
			SendTrackingEvent("PopUpSticker_showup");
		}
	}

	/// <summary>
	/// page picks the numbered suffix and each home-scene test adds its own suffix. The three tests
	/// are independent, so more than one event would go out if more than one returned true. Pages
	/// other than 1 and 2 send nothing.
	/// </summary>
	public void TrackingSpecialPackageOnClickMHBL(int page)
	{
		if (page == 1)
		{
			if (Define.isSceneHomeEnglish())
			{
				SendTrackingEvent("Special_Package_Onclick_MHBL_1");
			}
			if (Define.isSceneHomeMath())
			{
				SendTrackingEvent("Special_Package_Onclick_MHBL_1_Math");
			}
			if (Define.isSceneHomeCategory())
			{
				SendTrackingEvent("Special_Package_Onclick_MHBL_1_Cate");
			}
		}
		else if (page == 2)
		{
			if (Define.isSceneHomeEnglish())
			{
				SendTrackingEvent("Special_Package_Onclick_MHBL_2");
			}
			if (Define.isSceneHomeMath())
			{
				SendTrackingEvent("Special_Package_Onclick_MHBL_2_Math");
			}
			if (Define.isSceneHomeCategory())
			{
				SendTrackingEvent("Special_Package_Onclick_MHBL_2_Cate");
			}
		}
	}

	/// <summary>
	/// Same page and scene scheme as TrackingSpecialPackageOnClickMHBL, for the live-class entry
	/// point.
	/// </summary>
	public void TrackingSpecialPackageOnClickLiveClass(int page)
	{
		if (page == 1)
		{
			if (Define.isSceneHomeEnglish())
			{
				SendTrackingEvent("Special_Package_Onclick_LiveClass_1");
			}
			if (Define.isSceneHomeMath())
			{
				SendTrackingEvent("Special_Package_Onclick_LiveClass_1_Math");
			}
			if (Define.isSceneHomeCategory())
			{
				SendTrackingEvent("Special_Package_Onclick_LiveClass_1_Cate");
			}
		}
		else if (page == 2)
		{
			if (Define.isSceneHomeEnglish())
			{
				SendTrackingEvent("Special_Package_Onclick_LiveClass_2");
			}
			if (Define.isSceneHomeMath())
			{
				SendTrackingEvent("Special_Package_Onclick_LiveClass_2_Math");
			}
			if (Define.isSceneHomeCategory())
			{
				SendTrackingEvent("Special_Package_Onclick_LiveClass_2_Cate");
			}
		}
	}

	/// <summary>
	/// The scene tests are independent here too; when none of the three scenes matches, nothing is
	/// sent.
	/// </summary>
	public void TrackingShowEventHome()
	{
		if (Define.isSceneHomeEnglish())
		{
			SendTrackingEvent("Event_Onclick_icon");//Log each number user click Icon at Home
		}
		if (Define.isSceneHomeMath())
		{
			SendTrackingEvent("Event_Onclick_icon_Math");//Log each number user click Icon at Home
		}
		if (Define.isSceneHomeCategory())
		{
			SendTrackingEvent("Event_Onclick_icon_Cate");//Log each number user click Icon at Home
		}
	}

	public void TrackingSuggestShowEventHome()
	{
		if (Define.isSceneHomeEnglish())
		{
			SendTrackingEvent("Event_Popup_count");
		}
		if (Define.isSceneHomeMath())
		{
			SendTrackingEvent("Event_Popup_count_Math");
		}
		if (Define.isSceneHomeCategory())
		{
			SendTrackingEvent("Event_Popup_count_Cate");
		}
	}

	public void TrackingSpecialPackageOnClickPopupEvent()
	{
		SendTrackingEvent("Onclick_Popup_Event");
	}

	/// <summary>
	/// _isView chooses between the View and X events, and VIP users send neither. The following
	/// TrackingPopupViewClose_* methods use the same rule.
	/// </summary>
	public void TrackingPopupViewClose_Limit(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopupLimit_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopupLimit_X");
			}
		}
	}

	public void TrackingPopupViewClose_Unlock(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopupUnlock_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopupUnlock_X");
			}
		}
	}

	public void TrackingPopupViewClose_Full(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopUpFull_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopUpFull_X");
			}
		}
	}

	public void TrackingPopupViewClose_Sticker(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopUpSticker_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopUpSticker_X");
			}
		}
	}

	public void TrackingPopupViewClose_LockSticker(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopUpLockSticker_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("PopUpLockSticker_X");
			}
		}
	}

	public void TrackingPopupViewClose_LiveClass(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("LiveClass_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("LiveClass_X");
			}
		}
	}

	public void TrackingPopupViewClose_LiveClassFull(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("LiveclassFull_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("LiveclassFull_X");
			}
		}
	}

	public void TrackingPopupViewClose_Category(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Category_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Category_X");
			}
		}
	}

	public void TrackingPopupViewClose_Math_Lession1(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Math_Lession1_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Math_Lession1_X");
			}
		}
	}

	public void TrackingPopupViewClose_Math_Lession2(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Math_Lession2_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Math_Lession2_X");
			}
		}
	}

	public void TrackingPopupViewClose_KeepUser(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("KeepUser_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("KeepUser_X");
			}
		}
	}

	public void TrackingPopupViewClose_RegisterPopup(bool _isView)
	{
		if (_isView)
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Register_View");
			}
		}
		else
		{
			if (!Define.isUserVip())
			{
				SendTrackingEvent("Register_X");
			}
		}
	}

	/// <summary>
	/// The register and sign-up screen events below are plain SendTrackingEvent wrappers.
	/// </summary>
	public void TrackingRegisterPhone_Valid()
	{
		SendTrackingEvent("clickOn_register_valid");
	}

	public void TrackingRegisterPhone_InValid()
	{
		SendTrackingEvent("clickOn_register_invalid");
	}

	public void TrackingRegisterPhone_ClickBack()
	{
		SendTrackingEvent("clickOn_back");
	}

	public void TrackingRegisterPhone_PutPhone()
	{
		SendTrackingEvent("clickOn_reEnter_screenphone");
	}

	public void TrackingSignUp_OnScreen_1()
	{
		SendTrackingEvent("onscreen_signUp_1");
	}

	public void TrackingSignUp_OnScreen_2()
	{
		SendTrackingEvent("onscreen_signUp_2");
	}

	public void TrackingSignUp_BoxPhone_OnClick()
	{
		SendTrackingEvent("onClick_boxphone");
	}

	public void TrackingParentGate_Showup()
	{
		SendTrackingEvent("parentGate_onscreen");
	}

	public void TrackingParentGate_Success()
	{
		SendTrackingEvent("parentGate_verify_true");
	}
	public void TrackingParentGate_Failed()
	{
		SendTrackingEvent("parentGate_verify_false");
	}
	public void TrackingParentGate_Close()
	{
		SendTrackingEvent("parentGate_close_x");
	}
	public void TrackingSigUp_Formv3Step2_ph_verify()
	{
		SendTrackingEvent("Formv3_step2_ph_verify");
	}

	public void TrackingSigUp_CountFinishFormVerify()
	{
		SendTrackingEvent("count_finish_formVerify");
	}
	public void TrackingOnBoardingNew_OnScreen()
	{
		SendTrackingEvent("onscreen_Onboarding_2");
	}

	/// <summary>
	/// Calls FirebaseAnalytics directly, without the availability and PC checks; the channel is the
	/// name of NonVipInstall.typeSlideOnboarding.
	/// </summary>
	public void TrackingOnBoardingNew_LearnTrial()
	{
		FirebaseAnalytics.LogEvent("clickOn_Freetrail_2", "channel", NonVipInstall.typeSlideOnboarding.ToString());
	}

	public void TrackingOnBoardingNew_HasAccount()
	{
		SendTrackingEvent("login_screen_view_2");
	}
	public void TrackingOnBoardingNew_LearnTrial_FromHasAccount()
	{
		SendTrackingEvent("clickOn_Freetrail_3");
	}

	public void TrackingOnBoardingNew_LearnTrial_FromAll()
	{
		SendTrackingEvent("clickOn_Freetrail_All");
	}

	public void TrackingSplash_GetConfigError()
	{
		SendTrackingEvent("splash_get_config_error");
	}

	public void TrackingSplash_GetNotificationError()
	{
		SendTrackingEvent("splash_get_notification_error");
	}

	public void TrackingSplash_ValidateTokenError()
	{
		SendTrackingEvent("splash_validate_token_error");
	}

	/// <summary>
	/// Flash-sale events return at once while FlashSale.channel is None. Past that, Firebase and
	/// the server both get the event, and the server send sits inside the checks, so on PC or with
	/// the flag off neither receives it.
	/// </summary>
	public void TrackingFlashSale_View_Popup()
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("View_FlashSale_L1", "channel", FlashSale.channel.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "View_FlashSale_L1");
			p.Add("channel", FlashSale.channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// Same gating and dual send as TrackingFlashSale_View_Popup.
	/// </summary>
	public void TrackingFlashSale_View_FlashSale_L1_Vip()
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("View_FlashSale_L1_VIPAccess", "channel", FlashSale.channel.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "View_FlashSale_L1_VIPAccess");
			p.Add("channel", FlashSale.channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingFlashSale_ParentGate_Verify()
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;
			FirebaseAnalytics.LogEvent("ParentGate_FlashSale_L1_Verify", "channel", FlashSale.channel.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "ParentGate_FlashSale_L1_Verify");
			p.Add("channel", FlashSale.channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingFlashSale_ParentGate_NoneVerify()
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("ParentGate_FlashSale_L1_NonVerify", "channel", FlashSale.channel.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "ParentGate_FlashSale_L1_NonVerify");
			p.Add("channel", FlashSale.channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingFlashSale_ParentGate_Close()
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("ParentGate_FlashSale_L1_Close", "channel", FlashSale.channel.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "ParentGate_FlashSale_L1_Close");
			p.Add("channel", FlashSale.channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// channel is optional, but FlashSale.channel must still be set for anything to be sent.
	/// </summary>
	public void TrackingFlashSale_COD(string channel = null)
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			// A null or empty argument falls back to the current FlashSale.channel name; otherwise
			// the given text is used for both Firebase and the server.
			if (string.IsNullOrEmpty(channel))
			{
				FirebaseAnalytics.LogEvent("Click_FlashSale_L1", "channel", FlashSale.channel.ToString());

				Dictionary<string, string> p = new Dictionary<string, string>();
				p.Add("trigger_event", "Click_FlashSale_L1");
				p.Add("channel", FlashSale.channel.ToString());
				DataManager.Instance.TrackingForJalnenixServer(p);
			}
			else
			{
				FirebaseAnalytics.LogEvent("Click_FlashSale_L1", "channel", channel);

				Dictionary<string, string> p = new Dictionary<string, string>();
				p.Add("trigger_event", "Click_FlashSale_L1");
				p.Add("channel", channel);
				DataManager.Instance.TrackingForJalnenixServer(p);
			}
		}
	}

	public void TrackingFlashSale_RegisterResult()
	{
		if (FlashSale.channel == FLASH_SALE_CHANNEL.None)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("RegisterResult_FlashSale_L1", "channel", FlashSale.channel.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "RegisterResult_FlashSale_L1");
			p.Add("channel", FlashSale.channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}


	/// <summary>
	/// Uses FlashSale.channelReport, which TrackingCTAReportL1 sets just before calling this; None
	/// sends nothing.
	/// </summary>
	public void TrackingFlashSale_COD_ReportL1()
	{
		if (FlashSale.channelReport == FLASH_SALE_REPORT_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("CLick_Report_FlashSale_L1", "channel", FlashSale.channelReport.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "CLick_Report_FlashSale_L1");
			p.Add("channel", FlashSale.channelReport.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingFlashSale_COD_ReportL2()
	{
		if (FlashSale.channelReport == FLASH_SALE_REPORT_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("CLick_Report_FlashSale_L2", "channel", FlashSale.channelReport.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "CLick_Report_FlashSale_L2");
			p.Add("channel", FlashSale.channelReport.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// The register-result counterparts read the same channelReport, so they report whatever CTA
	/// was recorded last.
	/// </summary>
	public void TrackingFlashSale_RegisterResult_ReportL1()
	{
		if (FlashSale.channelReport == FLASH_SALE_REPORT_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("RegisterResult_Report_FlashSale_L1", "channel", FlashSale.channelReport.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "RegisterResult_Report_FlashSale_L1");
			p.Add("channel", FlashSale.channelReport.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingFlashSale_RegisterResult_ReportL2()
	{
		if (FlashSale.channelReport == FLASH_SALE_REPORT_CHANNEL.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("RegisterResult_Report_FlashSale_L2", "channel", FlashSale.channelReport.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "RegisterResult_Report_FlashSale_L2");
			p.Add("channel", FlashSale.channelReport.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// Gated on FlashSale.channelForm instead of channel.
	/// </summary>
	public void TrackingFlashSale_FormVerify()
	{
		if (FlashSale.channelForm == FLASH_SALE_FORM_VERIFY.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Form_FlashSale_L1", "channel", FlashSale.channelForm.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "Form_FlashSale_L1");
			p.Add("channel", FlashSale.channelForm.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// Gated on NonVipInstall.typePopupNormalView; its member name becomes the channel for both
	/// sinks.
	/// </summary>
	public void TrackingNonVip_Normal_Popup_View()
	{
		if (NonVipInstall.typePopupNormalView == NonVipInstall.TYPE_POPUP_NORMAL_VIEW.None)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Normal_PopUp_View", "channel", NonVipInstall.typePopupNormalView.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "Normal_PopUp_View");
			p.Add("channel", NonVipInstall.typePopupNormalView.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// Same scheme with typePopupNormalX.
	/// </summary>
	public void TrackingNonVip_Normal_Popup_Close()
	{
		if (NonVipInstall.typePopupNormalX == NonVipInstall.TYPE_POPUP_NORMAL_X.None)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Normal_Popup_Close", "channel", NonVipInstall.typePopupNormalX.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "Normal_Popup_Close");
			p.Add("channel", NonVipInstall.typePopupNormalX.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingNonVip_Tutorial_2_View()
	{
		SendTrackingEvent("onscreen_tutorial2");
	}

	/// <summary>
	/// true is labelled "Hart" and false "Easy"; the label goes to both Firebase and the server,
	/// and both sends sit inside the checks.
	/// </summary>
	public void TrackingNonVip_Tutorial_2_Choose(bool isOld)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			string isOldS = isOld == true ? "Hart" : "Easy";

			FirebaseAnalytics.LogEvent("click_level_Tutorial", "channel", isOldS);

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "click_level_Tutorial");
			p.Add("channel", isOldS);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// source travels under category_source; the Click and Result variants below use the same key.
	/// </summary>
	public void TrackingSwapPart_View(string source)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("SwapPart_View", "category_source", source);
		}
	}

	public void TrackingSwapPart_Click(string source)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("SwapPart_Click", "category_source", source);
		}
	}

	public void TrackingSwapPart_Result(string source)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("SwapPart_Result", "category_source", source);
		}
	}

	/// <summary>
	/// channel defaults to "English".
	/// </summary>
	public void DailyLessonsClick(string channel = "English")
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("onClick_Popup_Recommend", "channel", channel);
		}
	}
	#endregion

	#region Tracking IxtaNix
	/// <summary>
	/// Firebase goes through SendTrackingEvent's checks, but the server send below runs regardless,
	/// carrying profile id and user id from DataManager.
	/// </summary>
	public void TrackingIxtaNix_Onboarding_view()
	{
		SendTrackingEvent("Onboarding_view");

		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "Onboarding_view");
		p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
		p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	public void TrackingIxtaNix_Freetrial_click()
	{
		SendTrackingEvent("Freetrial_click");

		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("trigger_event", "Freetrial_click");
		p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
		p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
		DataManager.Instance.TrackingForJalnenixServer(p);
	}

	/// <summary>
	/// Returns when ixtaNixConfig.sourceMHBL is NONE, even if an explicit channel was passed.
	/// </summary>
	public void TrackingIxtaNix_ViewPopup(string _channel = null)
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;

		// A null or empty _channel falls back to the sourceMHBL name; a non-empty one is used as
		// given.
		string chanelTracking = string.IsNullOrEmpty(_channel) == true ? DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString() : _channel;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_view", "channel", chanelTracking);

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "Popup_view");
			p.Add("channel", chanelTracking);
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	/// <summary>
	/// The IxtaNix CTA and form methods below share this gate and payload: the sourceMHBL name as
	/// channel plus profile and user ids, sent to both sinks only when the checks pass.
	/// </summary>
	public void TrackingIxtaNix_CTA_MHBL_Ver1_click()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("CTA_MHBL_Ver1_click", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "CTA_MHBL_Ver1_click");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_CTA_click()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("CTA_Click", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "CTA_Click");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_MHBL_Ver1_view()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("MHBL_Ver1_view", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "MHBL_Ver1_view");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_MHBL_Ver1_Form1_register()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("MHBL_Ver1_Form1_register", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());

			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "MHBL_Ver1_Form1_register");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_MHBL_Ver1_Form2_selectparent()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("MHBL_Ver1_Form2_selectparent", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "MHBL_Ver1_Form2_selectparent");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_MHBL_Ver1_Form2_selectkid()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("MHBL_Ver1_Form2_selectkid", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "MHBL_Ver1_Form2_selectkid");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_MHBL_Ver1_Form3_registerparent()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("MHBL_Ver1_Form3_registerparent", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "MHBL_Ver1_Form3_registerparent");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public void TrackingIxtaNix_MHBL_Ver1_Form3_registerkid()
	{
		if (DataManager.Instance.ixtaNixConfig.sourceMHBL == IxtaNix.SOURCE_MHBL.NONE)
			return;
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("MHBL_Ver1_Form3_registerkid", "channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "MHBL_Ver1_Form3_registerkid");
			p.Add("channel", DataManager.Instance.ixtaNixConfig.sourceMHBL.ToString());
			p.Add("profileid", DataManager.Instance.jalnenixKeyProfile.profileid);
			p.Add("userid", DataManager.Instance.jalnenixKeyProfile.userId);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region Tracking Package2Popup
	/// <summary>
	/// Gate events carry no parameters and go only to Firebase; the popup and form events below
	/// also post to the server.
	/// </summary>
	public void Package2GateViewTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_View");
		}
	}
	public void Package2GatePassTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_Pass");
		}
	}
	public void Package2GateNotPassTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_NotPass");
		}
	}
	/// <summary>
	/// The channel comes from SpecialPackageLevel2.ComeFromSource, read separately for Firebase and
	/// for the server dictionary.
	/// </summary>
	public void Package2PopupViewTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Popup_View", "channel", SpecialPackageLevel2.ComeFromSource);

			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Popup_View");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}
	public void Package2PopupClickTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Popup_Click", "channel", SpecialPackageLevel2.ComeFromSource);
			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Popup_Click");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}
	public void Package2GatePopupForm1GateTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_Popup_Form1_Gate", "channel", SpecialPackageLevel2.ComeFromSource);
			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Gate_Popup_Form1_Gate");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}
	public void Package2GatePopupForm1NotGateTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_Popup_Form1_NotGate", "channel", SpecialPackageLevel2.ComeFromSource);
			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Gate_Popup_Form1_NotGate");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}
	public void Package2GatePopupForm2Tracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_Popup_Form2", "channel", SpecialPackageLevel2.ComeFromSource);
			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Gate_Popup_Form2");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}
	public void Package2GatePopupForm3Tracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Gate_Popup_Form3", "channel", SpecialPackageLevel2.ComeFromSource);
			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Gate_Popup_Form3");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}
	public void Package2PopupClickCloseTracking()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Package2_Popup_Click_Close", "channel", SpecialPackageLevel2.ComeFromSource);
			Dictionary<string, string> paramaterList = GetParamesterListPackage2("Package2_Popup_Click_Close");
			DataManager.Instance.TrackingForJalnenixServer(paramaterList);
		}
	}

	/// <summary>
	/// Builds a fresh two-key server payload for Package2 events: trigger_event plus the current
	/// ComeFromSource as channel.
	/// </summary>
	private Dictionary<string, string> GetParamesterListPackage2(string event_name)
	{
		Dictionary<string, string> paramaterList = new Dictionary<string, string>();
		paramaterList.Add("trigger_event", event_name);
		paramaterList.Add("channel", SpecialPackageLevel2.ComeFromSource);
		return paramaterList;
	}
	#endregion

	#region Tracking Special Sale

	/// <summary>
	/// Sends vipAsset_Package2 at most once per component.
	/// </summary>
	public void Package2CountUserAccept()
	{
		// Once a send has gone through, later calls stop here.
		if (isTracking)
			return;

		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			// Set only after both checks pass, so a call dropped for the flag or platform does not
			// use up the one send.
			isTracking = true;

			FirebaseAnalytics.LogEvent("vipAsset_Package2");
		}
	}
	public void Package2CountOpenMHBL()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("vipAsset_MHBL");
		}
	}

	public void Tet2024VIPUserOpenHome()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Daily_active_Vip_User");
		}
	}

	public void Tet2024InAppRating()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_rating_inapp_Tet_View");
		}
	}

	/// <summary>
	/// starNumber is sent as text, as in RatingStarSelect.
	/// </summary>
	public void Tet2024RatingStarSelect(int starNumber)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("starNumber",starNumber.ToString () ) };
			FirebaseAnalytics.LogEvent("Popup_rating_inapp_Tet_star", paramaters);
		}
	}

	public void Tet2024NativeRating()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_rating_native_Tet_view");
		}
	}

	public void Tet2024ShowNewDayPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_Newday_view");
		}
	}

	public void Tet2024ClickNewDayPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_Newday_click");
		}
	}

	public void Tet2024ShowFinishPartPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_finishpart_view");
		}
	}

	public void Tet2024ClickFinishPartPopup()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("Popup_finishpart_click");
		}
	}

	public void Tet2024ClickIconHome()
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			FirebaseAnalytics.LogEvent("onClick_Icon_Tet");
		}
	}
	#endregion

	#region Daily For Vip User
	/// <summary>
	/// userid travels under UserID as a string; the Open variant below uses the same key.
	/// </summary>
	public void Class_DailyForVip_Create(string userid)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("UserID",userid )};
			FirebaseAnalytics.LogEvent("Noti_Dailyreminder_User_Create", paramaters);
		}
	}

	public void Class_DailyForVip_Open(string userid)
	{
		if (UsingFirebaseAuth.instance.isAvailable)
		{
			if (Define.isPC())
				return;

			Parameter[] paramaters = new Parameter[]{
				new Parameter("UserID",userid )};
			FirebaseAnalytics.LogEvent("Noti_dailyreminder_User_Open", paramaters);
		}
	}
	#endregion
	#endregion
	#endregion
}
