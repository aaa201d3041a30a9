/*
 * Decides whether a user should see a flash-sale offer, reads the offer's switches and age ranges
 * from remote CMS config, and logs offer interactions to Firebase Analytics and to DataManager's
 * own tracking. All state is static and shared. ReadConfigCMS must run after APIRequest has loaded
 * its config list before the switches reflect remote values, and isFlashSale reads APIRequest's
 * user profile afresh on each call. UI code sets channel, mhblTypeClick,
 * mhblFlashSaleFooterSession and the related enum fields before calling a Tracking_ method, which
 * reads them to pick the event name and its channel parameter. ResetFlashSale clears the channel
 * fields again.
 */
using System.Collections.Generic;
using UnityEngine;
using DateTime = System.DateTime;
using Firebase.Analytics;
using System;
using Cysharp.Threading.Tasks;

public class FlashSale
{
	public static string sourceReportFromPopup = string.Empty;

	public static bool isOpenClickBox = true;

	/// <summary>
	/// Master switch checked first by isFlashSale; while it is false, isFlashSale, isOffPopup and
	/// Tracking_FlashSale_UserLogin_NotDoneForm3 all stop at that first check.
	/// </summary>
	public static bool isFlashSaleON = false;

	/// <summary>
	/// The offer window opens once days_complete_l1_cyroto reaches this value and stays open
	/// through dayFlashSale + dayFlashSaleAlive; with 14 and 0 it is open only on day 14.
	/// </summary>
	public static int dayFlashSale = 14;

	/// <summary>
	/// Extra days the offer stays open; isFlashSale allows days_complete_l1_cyroto up to
	/// dayFlashSale plus this value inclusive, while isOffPopup needs it strictly below that sum.
	/// </summary>
	public static int dayFlashSaleAlive = 0;

	/// <summary>
	/// Upper bound on days_register_mhbl_flashsale for isOffPopup to report the popup as switched
	/// off.
	/// </summary>
	public static int dayOffPopupFlashSale = 0;

	/// <summary>
	/// Entry point of the current offer, set by the popups on click or start; the OLD trackers send
	/// its name as the channel parameter, and ResetFlashSale puts it back to None.
	/// </summary>
	public static FLASH_SALE_CHANNEL channel = FLASH_SALE_CHANNEL.None;

	public static FLASH_SALE_REPORT_CHANNEL channelReport = FLASH_SALE_REPORT_CHANNEL.None;

	public static FLASH_SALE_FORM_VERIFY channelForm = FLASH_SALE_FORM_VERIFY.None;

	/// <summary>
	/// Home loads counted by AddLoadHomeFlashSale since the last Reset; isAllowPopupFullFlashSale
	/// only looks at whether it is odd.
	/// </summary>
	public static int countLoadHome = 0;

	/// <summary>
	/// While true, the next AddLoadHomeFlashSale call on level 1 is swallowed instead of counted.
	/// </summary>
	public static bool isIgnoreLoadHomeFlashSale = true;

	/// <summary>
	/// Sent as the channel by Tracking_FlashSale_MHBL2_MenuBar_Click, which sends nothing while it
	/// is None.
	/// </summary>
	public static MHBLFlashSale_TAB mhblFlashSaleTab = MHBLFlashSale_TAB.None;

	/// <summary>
	/// Sent as the channel by the footer and keep-user trackers;
	/// Tracking_FlashSale_MHBL2_CTA_Footer_Form3 also uses it to skip some sources.
	/// </summary>
	public static MHBLFlashSale_CTA_FOOTER mhblFlashSaleFooterSession = MHBLFlashSale_CTA_FOOTER.None;

	public static MHBLFlashSale_SWIPE mhblSwipe = MHBLFlashSale_SWIPE.None;

	/// <summary>
	/// Step of form 2 or 3 reported by Tracking_FlashSale_MHBL2_Form23; None suppresses that event.
	/// </summary>
	public static MHBLFlashSale_FORM23 mhblForm23 = MHBLFlashSale_FORM23.None;

	/// <summary>
	/// Chooses which tracker the CTA, Form1, Form2 and Form3 dispatchers call; values other than
	/// FOOTER and KEEP_USER produce no click event there.
	/// </summary>
	public static MHBLFlashSale_TYPE_CLICK mhblTypeClick = MHBLFlashSale_TYPE_CLICK.None;

	/// <summary>
	/// Replaced by ReadConfigCMS from the key of the same name, and put back to 18-100 when that
	/// key's value is empty.
	/// </summary>
	public static string FLASHSALE_REMOTE_AGE_FORM_3 = "18-100";

	/// <summary>
	/// When true, every version-dependent tracker uses the MHBL2 or Ver2 event name, even if VER3
	/// is also true.
	/// </summary>
	public static bool IS_ON_MHBL_FLASHSALE_VER2 = false;

	/// <summary>
	/// Used for event names only while VER2 is false; it also makes MoveMHBL open the flash-sale
	/// scene instead of the account scene.
	/// </summary>
	public static bool IS_ON_MHBL_FLASHSALE_VER3 = false;

	/// <summary>
	/// ReadConfigCMS sets this true only for a remote value of ON in any letter case; an empty
	/// remote value turns it off.
	/// </summary>
	public static bool IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS = true;

	/// <summary>
	/// Read from remote config the same way as IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS.
	/// </summary>
	public static bool IS_ON_MHBL_FLASHSALE2_FORM2 = true;

	/// <summary>
	/// 18-100
	/// </summary>
	public static string FLASHSALE_MHBL2_FORM3_WARNING_AGE = "18-100";

	/// <summary>
	/// When the remote value is empty, ReadConfigCMS sets 21-45 here rather than this initial
	/// 18-100.
	/// </summary>
	public static string FLASHSALE_MHBL2_FORM3_VERIFY_AGE = "18-100";

	/// <summary>
	/// Minimum days_register_mhbl_cyroto before a user who has already registered can see the
	/// offer again; ReadConfigCMS keeps this value when the remote one is not an integer.
	/// </summary>
	public static int IS_ON_FLASHSALE_AFTER_REGISTER_FORM3_MHBL_NORMAL = 7;

	/// <summary>
	/// Decides whether the category popup's CTA opens a parent gate first; an empty remote value
	/// turns it back on, unlike the form switches, which an empty value turns off.
	/// </summary>
	public static bool IS_ON_PARENTGATE_FLASHSALE = true;

	/// <summary>
	/// Restarts the home-load cycle: the count goes back to zero and the next level-1
	/// AddLoadHomeFlashSale call is ignored.
	/// </summary>
	public static void Reset()
	{
		countLoadHome = 0;
		isIgnoreLoadHomeFlashSale = true;
	}

	public static bool isAllowPopupFullFlashSale()
	{
		if (DataManager.Instance.getLevel() != 1)
		{
			return false;
		}

		// Example with _num 1 after Reset: first load ignored (count 0, false), second gives 1
		// (true), third 2 (false), fourth 3 (true), so the full popup is allowed on every other
		// load.
		if (countLoadHome % 2 == 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Calls made while the level is not 1 change nothing, not even the ignore flag, so the skipped
	/// call is always the first one made on level 1.
	/// </summary>
	public static void AddLoadHomeFlashSale(int _num)
	{
		if (DataManager.Instance.getLevel() != 1)
		{
			return;
		}
		if (isIgnoreLoadHomeFlashSale)
		{
			isIgnoreLoadHomeFlashSale = false;
			return;
		}
		countLoadHome += _num;
	}

	/// <summary>
	/// Checks in order: the master switch, then the Define gates (Vietnam build, non-VIP, free
	/// trial lesson done), then the profile's day counters and phone number; a null profile gives
	/// false.
	/// </summary>
	public static bool isFlashSale()
	{
		if (!isFlashSaleON)
		{
			return false;
		}

		if (!Define.isVietNamVersion() || Define.isUserVip() || !Define.isCompleteFreeTrialLesson())
		{
			return false;
		}

		if (APIRequest.instance.profileUser != null)
		{
			if (APIRequest.instance.profileUser.days_complete_l1_cyroto > dayFlashSale + dayFlashSaleAlive)
			{
				// Out Time Available
				return false;
			}

			// In Time Available
			bool b1 = (APIRequest.instance.profileUser.days_complete_l1_cyroto >= dayFlashSale);
			// Users who never registered (0) qualify; registered users qualify again once the
			// count reaches the threshold, so with the default 7, counts 1 to 6 are excluded.
			bool b2_active = APIRequest.instance.profileUser.days_register_mhbl_cyroto == 0;
			bool b2_after = APIRequest.instance.profileUser.days_register_mhbl_cyroto >= IS_ON_FLASHSALE_AFTER_REGISTER_FORM3_MHBL_NORMAL;
			// A phone number on file is required; null or empty fails the check.
			bool b3 = !string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone);
			if (b1 && (b2_active || b2_after) && b3)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True only while isFlashSale holds, days_register_mhbl_flashsale is nonzero and at most
	/// dayOffPopupFlashSale, and the completion day lies inside the window.
	/// </summary>
	public static bool isOffPopup()
	{
		if (isFlashSale())
		{
			// Numdays off
			if (APIRequest.instance.profileUser.days_register_mhbl_flashsale == 0)
			{
				// A zero count never switches the popup off.
				return false;
			}

			if (APIRequest.instance.profileUser.days_register_mhbl_flashsale <= dayOffPopupFlashSale
				&& APIRequest.instance.profileUser.days_complete_l1_cyroto >= dayFlashSale
				&& APIRequest.instance.profileUser.days_complete_l1_cyroto < dayFlashSale + dayFlashSaleAlive)
			{
				return true;
			}
		}
		return false;
	}

	public static void CheckDays()
	{
	}

	/// <summary>
	/// Clears the three channel fields plus the CTA-report and ignore-parent-gate flags in
	/// DataManager, so the next popup starts untagged.
	/// </summary>
	public static void ResetFlashSale()
	{
		channel = FLASH_SALE_CHANNEL.None;
		channelForm = FLASH_SALE_FORM_VERIFY.None;
		channelReport = FLASH_SALE_REPORT_CHANNEL.None;
		DataManager.Instance.jalnenixKeyBool.isClickCTAReport = false;
		DataManager.Instance.jalnenixKeyBool.isIgnoreParentGate = false;
	}

	/// <summary>
	/// Switches scene through Define.loadScene; VER3 picks the dedicated flash-sale scene,
	/// otherwise the account home scene.
	/// </summary>
	public static void MoveMHBL()
	{
		if (IS_ON_MHBL_FLASHSALE_VER3)
		{
			Define.loadScene (Define.SCENE_MHBL_FLASH_SALE);
		}
		else
		{
			Define.loadScene (Define.SCENE_HOME_ACCOUNT);
		}
	}

	#region READ_REMOTE_CONFIG
	/// <summary>
	/// Looks up each known key with a linear Find over the config list APIRequest has loaded. A key
	/// absent from the list leaves its field unchanged, and an empty value resets the field to a
	/// per-key fallback.
	/// </summary>
	public static void ReadConfigCMS()
	{
		List<NodeConfig> listConfig = APIRequest.instance.dataConfig.data.configs;

		NodeConfig node = listConfig.Find(x => x.key.Equals("IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS"));
		if (node != null)
		{
			if (string.IsNullOrEmpty(node.value))
			{
				IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS = false;
			}	
			else
			{
				// ToUpper makes on, On and ON all true; any other text gives false.
				IS_ON_MHBL_FLASHSALE2_FORM1_ADDRESS = node.value.ToUpper().Equals("ON");
			}
				
		}
		NodeConfig node2 = listConfig.Find(x => x.key.Equals("IS_ON_MHBL_FLASHSALE2_FORM2"));
		if (node2 != null)
		{
			if (string.IsNullOrEmpty(node2.value))
			{
				IS_ON_MHBL_FLASHSALE2_FORM2 = false;
			}	
			else
			{
				IS_ON_MHBL_FLASHSALE2_FORM2 = node2.value.ToUpper().Equals("ON");
			}
				
		}
		NodeConfig node3 = listConfig.Find(x => x.key.Equals("FLASHSALE_MHBL2_FORM3_WARNING_AGE"));
		if (node3 != null)
		{
			if (string.IsNullOrEmpty(node3.value))
			{
				FLASHSALE_MHBL2_FORM3_WARNING_AGE = "18-100";
			}
			else	
			{
				FLASHSALE_MHBL2_FORM3_WARNING_AGE = node3.value;
			}
				
		}
		NodeConfig node4 = listConfig.Find(x => x.key.Equals("FLASHSALE_MHBL2_FORM3_VERIFY_AGE"));
		if (node4 != null)
		{
			if (string.IsNullOrEmpty(node4.value))
			{
				FLASHSALE_MHBL2_FORM3_VERIFY_AGE = "21-45";
			}
			else
			{
				FLASHSALE_MHBL2_FORM3_VERIFY_AGE = node4.value;
			}
				
		}

		NodeConfig node5 = listConfig.Find(x => x.key.Equals("IS_ON_FLASHSALE_AFTER_REGISTER_FORM3_MHBL_NORMAL"));
		if (node5 != null)
		{
			if (string.IsNullOrEmpty(node5.value))
			{
				IS_ON_FLASHSALE_AFTER_REGISTER_FORM3_MHBL_NORMAL = 7;
			}	
			else
			{
				int value = 7;
				if (int.TryParse(node5.value, out value))
				{
					IS_ON_FLASHSALE_AFTER_REGISTER_FORM3_MHBL_NORMAL = value;
				}
			}				
		}

		NodeConfig node6 = listConfig.Find(x => x.key.Equals("IS_ON_PARENTGATE_FLASHSALE"));
		if (node6 != null)
		{
			if (!string.IsNullOrEmpty(node6.value))
			{
				IS_ON_PARENTGATE_FLASHSALE = node6.value.ToUpper().Equals("ON");
			}	
			else
			{
				IS_ON_PARENTGATE_FLASHSALE = true;
			}
		}

		NodeConfig node7 = listConfig.Find(x => x.key.Equals("FLASHSALE_REMOTE_AGE_FORM_3"));
		if (node7 != null)
		{
			if (string.IsNullOrEmpty(node7.value))
			{
				FLASHSALE_REMOTE_AGE_FORM_3 = "18-100";
			}	
			else
			{
				FLASHSALE_REMOTE_AGE_FORM_3 = node7.value;
			}
		}
	}
	#endregion

	#region TRACKINGS

	#region HOME_TAB
	/// <summary>
	/// Footer bảng tin, Nuôi giữ giĩ, Lưới quan sát, Tìm hiểu
	/// </summary>
	public static void Tracking_FlashSale_MHBL2_CTA_Click()
	{
        // For home-tab CTA clicks, FOOTER and KEEP_USER each map to one tracker; FORM_1 and None
        // log nothing.
        switch (mhblTypeClick)
        {
			case MHBLFlashSale_TYPE_CLICK.FOOTER:
				{
					Tracking_FlashSale_MHBL2_Click_CTA_Footer();
					break;
				}
			case MHBLFlashSale_TYPE_CLICK.KEEP_USER:
				{
					Tracking_FlashSale_MHBL2_ClickCTA_KeepUser();
					break;
				}
        }
	}

	/// <summary>
	/// Every tracker of this kind picks the MHBL2 name when VER2 is on, otherwise the MHBL3 name
	/// when VER3 is on. It sends only when Firebase auth is available and the build is not PC, once
	/// to Firebase Analytics and once to TrackingForJalnenixServer under trigger_event.
	/// </summary>
	public static void Tracking_FlashSale_MHBL2_Click_CTA_Session1()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_Click_CTA_Session1";
		}	
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_Click_CTA_Session1";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking);
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL2_Click_CTA_Footer()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_Click_CTA_Footer";
		}
		else
        {
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_Click_CTA_Footer";
        }

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			// The channel is the footer-session enum member's name, so renaming a member changes
			// the value reported to both sinks.
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL2_ClickCTA_KeepUser()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_Click_CTA_KeepUser";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_Click_CTA_KeepUser";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			// Keep-user clicks also report the footer-session value as their channel.
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region FORM_1
	public static void Tracking_FlashSale_MHBL2_CTA_Form1()
	{
		// The session event is logged for every form 1 CTA, before the click-type dispatch adds a
		// footer or keep-user event.
		Tracking_FlashSale_MHBL2_CTA_Session1_Form1();
		switch (mhblTypeClick)
        {
			case MHBLFlashSale_TYPE_CLICK.FOOTER:
				{
					Tracking_FlashSale_MHBL2_CTA_Footer_Form1();
					break;
				}
			case MHBLFlashSale_TYPE_CLICK.KEEP_USER:
				{
					Tracking_FlashSale_MHBL2_CTA_KeepUser_Form1();
					break;
				}
		}
	}

	public static void Tracking_FlashSale_MHBL2_CTA_Session1_Form1()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_Session1_Form1";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_Session1_Form1";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking);
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL2_CTA_Footer_Form1()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_Footer_Form1";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_Footer_Form1";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL2_CTA_KeepUser_Form1()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_KeepUser_Form1";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_KeepUser_Form1";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region FORM_2
	public static void Tracking_FlashSale_MHBL2_CTA_Form2()
	{
		// Clicks of type FORM_1 are not reported again at form 2; only FOOTER and KEEP_USER
		// produce an event.
		if (mhblTypeClick == MHBLFlashSale_TYPE_CLICK.FORM_1)
		{
			return;
		}

        switch (mhblTypeClick)
        {
			case MHBLFlashSale_TYPE_CLICK.FOOTER:
				{
					Tracking_FlashSale_MHBL2_CTA_Footer_Form2();
					break;
				}
			case MHBLFlashSale_TYPE_CLICK.KEEP_USER:
				{
					Tracking_FlashSale_MHBL2_CTA_KeepUser_Form2();
					break;
				}
		}
	}	
	public static void Tracking_FlashSale_MHBL2_CTA_Footer_Form2()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_Footer_Form2";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_Footer_Form2";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL2_CTA_KeepUser_Form2()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_KeepUser_Form2";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_KeepUser_Form2";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region FORM_3
	public static void Tracking_FlashSale_MHBL2_CTA_Form3()
	{
		// Same dispatch rules as Tracking_FlashSale_MHBL2_CTA_Form2.
		if (mhblTypeClick == MHBLFlashSale_TYPE_CLICK.FORM_1)
		{
			return;
		}

		switch (mhblTypeClick)
		{
			case MHBLFlashSale_TYPE_CLICK.FOOTER:
				{
					Tracking_FlashSale_MHBL2_CTA_Footer_Form3();
					break;
				}
			case MHBLFlashSale_TYPE_CLICK.KEEP_USER:
				{
					Tracking_FlashSale_MHBL2_CTA_KeepUser_Form3();
					break;
				}
		}
	}
	public static void Tracking_FlashSale_MHBL2_CTA_Footer_Form3()
	{
		// Back presses, keep-user popup clicks or closes, and the form 1 CTA are not logged as
		// footer sources for form 3; every other session value, None included, is logged.
		if (mhblFlashSaleFooterSession == MHBLFlashSale_CTA_FOOTER.ClickBack || 
			mhblFlashSaleFooterSession == MHBLFlashSale_CTA_FOOTER.Close_Popup_Keepuser || 
			mhblFlashSaleFooterSession == MHBLFlashSale_CTA_FOOTER.Click_Popup_Keepuser || 
			mhblFlashSaleFooterSession == MHBLFlashSale_CTA_FOOTER.CTA_Form1)
		{
			return;
		}

		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_Footer_Form3";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_Footer_Form3";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL2_CTA_KeepUser_Form3()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_CTA_KeepUser_Form3";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_CTA_KeepUser_Form3";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleFooterSession.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleFooterSession.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region PROFILE
	public static void Tracking_FlashSale_MHBL2_MenuBar_Click()
	{
		string eventTracking = string.Empty;
		if (FlashSale.IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_MenuBar_Click";
		}
		else
		{
			if (FlashSale.IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_MenuBar_Click";
		}

		// The event name is worked out first, but nothing is sent while no tab is set.
		if (mhblFlashSaleTab == MHBLFlashSale_TAB.None)
		{
			return;
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblFlashSaleTab.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblFlashSaleTab.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region FORM_2_3
	public static void Tracking_FlashSale_MHBL2_Form23()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL2_Form23";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL3_Form23";
		}

		// Nothing is sent while no form step is set.
		if (mhblForm23 == MHBLFlashSale_FORM23.None)
		{
			return;
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", mhblForm23.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", mhblForm23.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region OLD
	/// <summary>
	/// These trackers report the shared channel field rather than the MHBL tab or footer fields,
	/// with Ver2 or Ver3 names chosen by the same flags.
	/// </summary>
	public static void Tracking_FlashSale_MHBL_Ver2_Click()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL_Ver2_Click";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL_Ver3_Click";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", channel.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	public static void Tracking_FlashSale_MHBL_Ver2_Form1()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL_Ver2_Form1";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL_Ver3_Form1";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", channel.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}

	public static void Tracking_FlashSale_MHBL_Ver2_Form2()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL_Ver2_Form2";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL_Ver3_Form2";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", channel.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	/// <summary>
	/// Always logs the Ver3 view name, whatever the VER flags hold.
	/// </summary>
	public static void Tracking_FlashSale_MHBL_Ver3_View()
	{
		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent("FlashSale_MHBL_Ver3_View", "channel", channel.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "FlashSale_MHBL_Ver3_View");
			p.Add("channel", channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	public static void Tracking_FlashSale_MHBL_Ver2_Form3()
	{
		string eventTracking = string.Empty;
		if (IS_ON_MHBL_FLASHSALE_VER2)
		{
			eventTracking = "FlashSale_MHBL_Ver2_Form3";
		}
		else
		{
			if (IS_ON_MHBL_FLASHSALE_VER3)
				eventTracking = "FlashSale_MHBL_Ver3_Form3";
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent(eventTracking, "channel", channel.ToString());
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", eventTracking);
			p.Add("channel", channel.ToString());
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	/// <summary>
	/// Logged only while the offer window is open and isOffPopup is false; both checks read
	/// APIRequest's profile.
	/// </summary>
	public static void Tracking_FlashSale_UserLogin_NotDoneForm3()
	{
		if (!isFlashSale())
		{
			return;
		}

		if (isOffPopup())
		{
			return;
		}

		if (UsingFirebaseAuth.instance.isAvailable && !Define.isPC())
		{
			Firebase.Analytics.FirebaseAnalytics.LogEvent("UserLogin_NotDoneForm3_FlashSale");
			Dictionary<string, string> p = new Dictionary<string, string>();
			p.Add("trigger_event", "UserLogin_NotDoneForm3_FlashSale");
			DataManager.Instance.TrackingForJalnenixServer(p);
		}
	}
	#endregion

	#region READ_JSON_FIREBASE_APP
	/// <summary>
	/// Shape of a bundle-list payload: a result code, a message and a list of named entries with
	/// android, ios and pc strings and a version; bundleMHBL holds one such instance.
	/// </summary>
	public class BundleMHBL
    {
		public int resultCode { get; set; }
		public string message { get; set; }
		public DataBundle data { get; set; }
	}

    public class DataBundle
    {
		public List<Bundle> bundle { get; set; }
	}
	public class Bundle
	{
		public string name { get; set; }
		public string android { get; set; }
		public string ios { get; set; }
		public string pc { get; set; }
		public string version { get; set; }
	}
	public static BundleMHBL bundleMHBL;
	#endregion

	/// <summary>
	/// In each enum None is the last member, so the enum's default value is the first member, not
	/// None; the fields above start at None explicitly. Member names reach analytics through
	/// ToString.
	/// </summary>
	public enum MHBLFlashSale_TAB
    {
		Menu_Tab1,
		Menu_Tab2,
		Menu_Tab3,
		Menu_Tab4,
		None
	}
	public enum MHBLFlashSale_CTA_FOOTER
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
	public enum MHBLFlashSale_SWIPE
    {
		BannerSlide_Swipe,
		SectionSlide_Swipe,
		None
	}
	public enum MHBLFlashSale_FORM23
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

	public enum MHBLFlashSale_TYPE_CLICK
        {
			FORM_1,
			FOOTER,
			KEEP_USER,
			None
        }
}
