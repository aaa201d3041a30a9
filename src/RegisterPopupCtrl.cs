/*
 * Runs the name, phone and address register form, either as a popup (mIsPopup) or as an embedded
 * form. OnEnter stores the parent panel, tracking line and AB key, then activates the object.
 * OnRegister requires all three fields, sends them through DataManager.SendRegisterApiBuyPackage
 * and routes the reply to the flash-sale or normal callback. On resultCode 1 those callbacks save
 * the inputs and open the next form. OnClose and the callbacks restore the register source and
 * popup type that RegisterPanelCtrl backed up in PanelAccountDetail. Update counts down to
 * midnight and shifts the form while a field has focus.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPopupCtrl : MonoBehaviour
{
	[Header("Non VIp Install")]
	[SerializeField]
	private GameObject objCheckBox;
	
	[SerializeField]
	private GameObject mPopupSuccess;	

	public InputField mInputName;
	public InputField mInputPhone;
	public InputField mInputAddress;
	
	/// <summary>
	/// Set by OnEnter or by RegisterPanelCtrl.OnScrollToBottom; both feed the request and close
	/// tracking calls.
	/// </summary>
	string mAB_Key;
	string mTrackingLine = "";

	RegisterPanelCtrl mParentPanle;

	public GameObject       mErrorText;
	/// <summary>
	/// When set, a focused field moves the owning panel body through
	/// mStaticRegisterPanel.SetBodyRegister instead of moving mMainObj. OnEnable then adds end-edit
	/// listeners that move the body back.
	/// </summary>
	public bool isFromBackground;
	public TextMeshProUGUI textTime;
	public TextMeshProUGUI textTimeHours;
	public TextMeshProUGUI textTimeMinutes;
	public TextMeshProUGUI textTimeSeconds;
	public TextMeshProUGUI textSlotFree;

	/// <summary>
	/// Only the popup variant sends popup view and close tracking, sets the popup type to Register
	/// on a reply, and hides itself after a successful registration.
	/// </summary>
	public bool mIsPopup;
	public RegisterPanelCtrl mStaticRegisterPanel;
	
	public RectTransform mMainObj;

	void OnEnable()
	{
		// In a flash sale this leaves OnEnable early, so the phone prefill, error reset and
		// listener setup below are skipped too.
		if (mIsPopup)
		{
			if (FlashSale.isFlashSale())
			{
				return;
			}
			
			NonVipInstall.typePopupNormalView = NonVipInstall.TYPE_POPUP_NORMAL_VIEW.Register_View;
			
			NonVipInstall.Tracking_Popup_Normal_View();

			UsingFirebaseAnalytic.instance.TrackingPopupViewClose_RegisterPopup(true);
			
			// Lowers the parent's head sorting layer while the popup is on top; OnClose raises it
			// again. OnEnter assigns mParentPanle before activating this object, so the parent is
			// known here.
			if (NonVipInstall.isNone() && mParentPanle)
			{
				mParentPanle.ActiveLayerSortHead(false);
			}
		}
		
		mInputPhone.text = APIRequest.instance.userInfo.info.phone;

		for (int i = 0, j = mErrorText.transform.childCount; i < j; ++i)
		{
			mErrorText.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		mInputFieldsInSection = new List<InputField>();
		mInputFieldsInSection.Add(mInputName);
		mInputFieldsInSection.Add(mInputPhone);
		mInputFieldsInSection.Add(mInputAddress);

		OnCheckBoxDisable();

		
		if (isFromBackground)
		{
			mInputAddress.keyboardType = TouchScreenKeyboardType.Default;
			// Each listener returns the panel body to rest once the on-screen keyboard reports
			// Done, Canceled or LostFocus, or the field loses focus. The status is read only where
			// TouchScreenKeyboard.isSupported.
			mInputAddress.onEndEdit.AddListener((val) =>
			{
				if (isFromBackground && TouchScreenKeyboard.isSupported)
				{
					if (mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled || mInputAddress.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus || !mInputAddress.isFocused)
					{
						mStaticRegisterPanel.SetBodyRegister(false);
					}
				}
			});
			
			mInputName.keyboardType = TouchScreenKeyboardType.Default;
			mInputName.onEndEdit.AddListener((val) =>
			{
				if (isFromBackground && TouchScreenKeyboard.isSupported)
				{
					if (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus || !mInputName.isFocused)
					{
						mStaticRegisterPanel.SetBodyRegister(false);
					}
				}
			});
			
			mInputPhone.keyboardType = TouchScreenKeyboardType.Default;
			mInputPhone.onEndEdit.AddListener((val) =>
			{
				if (isFromBackground && TouchScreenKeyboard.isSupported)
				{
					if (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus || !mInputPhone.isFocused)
					{
						mStaticRegisterPanel.SetBodyRegister(false);
					}
				}
			});
		}
	}

	public void SetTrackingLine(string line)
	{
		mTrackingLine = line;
	}

	public void SetABTest(string ab)
	{
		mAB_Key = ab;
	}

	/// <summary>
	/// Fields are assigned before SetActive(true) because activation runs OnEnable at once, and
	/// OnEnable reads mParentPanle. In a flash sale the channel is retagged Register4 so OnClose
	/// can recognise it and undo it.
	/// </summary>
	public void OnEnter(RegisterPanelCtrl parrent, string abKey, string fromWhich)
	{
		mTrackingLine = fromWhich;
		mParentPanle = parrent;
		mAB_Key = abKey;
		this.gameObject.SetActive(true);

		if (FlashSale.isFlashSale())
		{
			FlashSale.channel = FLASH_SALE_CHANNEL.Register4;
			UsingFirebaseAnalytic.instance.TrackingFlashSale_View_Popup();
		}
		else
		{
			UsingFirebaseAnalytic.instance.OpenRegisterPopup(fromWhich, abKey);
		}


		// DISABLE ALL ERROR TEXT

		for (int i = 0, j = mErrorText.transform.childCount; i < j; ++i)
		{
			mErrorText.transform.GetChild(i).gameObject.SetActive(false);
		}

		mInputPhone.text = APIRequest.instance.userInfo.info.phone;
		
		mInputName.text = "";
		mInputAddress.text = "";
	}

	/// <summary>
	/// mIsFocuseddddd records whether any field got focus and mNumOfTry counts failed validations.
	/// Both go into the close tracking event and are reset at the end of OnClose.
	/// </summary>
	bool                mIsFocuseddddd;
	int                 mNumOfTry;
	
	 
	/// <summary>
	/// In a flash sale the channel reverts to its backup only if it is still Register4. Otherwise
	/// the source reverts if it is still Register. When NonVipInstall.isNone(), source and popup
	/// type are also restored from non-default backups, and the parent's layer and video resume.
	/// </summary>
	public void OnClose()
	{
		if (!FlashSale.isFlashSale())
		{
			if (mIsPopup)
			{
				NonVipInstall.typePopupNormalX = NonVipInstall.TYPE_POPUP_NORMAL_X.Register_X;
			
				NonVipInstall.Tracking_Popup_Normal_Close();
				
				UsingFirebaseAnalytic.instance.TrackingPopupViewClose_RegisterPopup(false);
			}
				
			UsingFirebaseAnalytic.instance.CloseRegisterPopup(mTrackingLine, mAB_Key, mIsFocuseddddd, mNumOfTry);
		}


		if (FlashSale.isFlashSale())
		{
			if (FlashSale.channel == FLASH_SALE_CHANNEL.Register4)
			{
				FlashSale.channel = PanelAccountDetail.instance.sourceBackUPFlashSale;
			}
		}
		else
		{
			if (UsingFirebaseAnalytic.instance.sourceRegisterResult == REGISTER_RESULT_SOURCE.Register)
			{
				UsingFirebaseAnalytic.instance.SetSourceRegisterResult(PanelAccountDetail.instance.sourceBackUp);
			}
		
			if (NonVipInstall.isNone())
			{
				if (PanelAccountDetail.instance.sourceBackUp != REGISTER_RESULT_SOURCE.other)
				{
					UsingFirebaseAnalytic.instance.SetSourceRegisterResult(PanelAccountDetail.instance.sourceBackUp);
				}

				if (PanelAccountDetail.instance.sourceBackUpNormalForm23 != NonVipInstall.TYPE_POPUP_NORMAL.None)
				{
					NonVipInstall.typePopupNormal = PanelAccountDetail.instance.sourceBackUpNormalForm23;
				}
					
				if (mParentPanle)
				{
					mParentPanle.ActiveLayerSortHead(true);

					if (mParentPanle.mathVideo)
					{
						mParentPanle.mathVideo.PlayVideo();
					}
				}
			}
		}
		
		this.gameObject.SetActive(false);
		mIsFocuseddddd = false;
		mNumOfTry = 0;
	}

	/// <summary>
	/// Checks name, phone and address in that order; each empty one shows error child 0, 1 or 2.
	/// Only exact empty strings fail, so a space passes. Example: name and address empty shows
	/// children 0 and 2, sets two hide timers, sends SendRegisterRequest with 0, and raises
	/// mNumOfTry by one.
	/// </summary>
	public void OnRegister()
	{
		UsingFirebaseAnalytic.instance.TrackingMHBLCTA_Form(DataManager.Instance.isRemoteMHBL());
		
		// DISABLE ALL ERROR TEXT
		for (int i = 0, j = mErrorText.transform.childCount; i < j; ++i)
		{
			mErrorText.transform.GetChild(i).gameObject.SetActive(false);
		}

		var nameInput = mInputName.text;
		var phoneInput = mInputPhone.text;
		var addressInput = mInputAddress.text;

		bool isValidateInput = true;

		if (nameInput == "")
		{
			// SHOW ERROR TEXT - EMPTY INPUT
			mErrorText.transform.GetChild(0).gameObject.SetActive(true);
			DisableErrorText();
			isValidateInput = false;
		}

		if (phoneInput == "")
		{
			// SHOW ERROR TEXT - EMPTY INPUT
			mErrorText.transform.GetChild(1).gameObject.SetActive(true);
			DisableErrorText();
			isValidateInput = false;
		}

		if (addressInput == "")
		{
			// SHOW ERROR TEXT - EMPTY INPUT
			mErrorText.transform.GetChild(2).gameObject.SetActive(true);
			DisableErrorText();
			isValidateInput = false;
		}

		// API REQUEST
		if (isValidateInput)
		{
			// A missing stored user id becomes -1 and a missing token an empty string; both are
			// sent as they are.
			int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
			string accessToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
 
			if (!FlashSale.isFlashSale())
			{
				UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 1);
			}
			
			DataManager.Instance.SendRegisterApiBuyPackage(nameInput, phoneInput, addressInput, userId.ToString(), accessToken,
				(isSuccess) =>
				{
					if (FlashSale.isFlashSale())
					{
						CallBackBuyPackageFlashSale(isSuccess);
					}
					else
					{
						// Runs before CallBackBuyPackage so the event name built there ends in
						// Register for the popup variant.
						if (mIsPopup)
						{
							NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.Register;
						}
						
						CallBackBuyPackage(isSuccess);
					}
				});
		}
		else
		{
			if (!FlashSale.isFlashSale())
			{
				UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 0);
			}

			mNumOfTry++;
		}
	}

	/// <summary>
	/// Hides all three error children after a delay of 2, whichever were shown; each empty field
	/// schedules its own call.
	/// </summary>
	private void DisableErrorText()
	{
		TaskUtil.Delay(this, () =>
		{
			this.mErrorText.transform.GetChild(0).gameObject.SetActive(false);
			this.mErrorText.transform.GetChild(1).gameObject.SetActive(false);
			this.mErrorText.transform.GetChild(2).gameObject.SetActive(false);
		}, 2);
	}

	/// <summary>
	/// Success needs both a true callback and resultCode 1; every other case shows the same OK
	/// dialog. The event name is built from typePopupNormal before that type is restored from its
	/// backup, e.g. "Normal_Form23_Register". The L1 and L2 reports are exclusive here, with L1
	/// checked first.
	/// </summary>
	private void CallBackBuyPackage(bool callback)
	{
		if (callback)
		{
			if (APIRequest.instance.buyPackage.resultCode == 1)
			{
				NonVipInstall.nameEventFormNormal = "Normal_Form23_" + NonVipInstall.typePopupNormal.ToString();
				
				UsingFirebaseAnalytic.instance.TrackingRegisterResultPhaser1();
				UsingFirebaseAnalytic.instance.TrackingCategoryDetails();
				if (PanelAccountDetail.instance.sourceBackUp != REGISTER_RESULT_SOURCE.other)
				{
					UsingFirebaseAnalytic.instance.SetSourceRegisterResult(PanelAccountDetail.instance.sourceBackUp);
				}

				if (PanelAccountDetail.instance.sourceBackUpNormalForm23 != NonVipInstall.TYPE_POPUP_NORMAL.None)
				{
					NonVipInstall.typePopupNormal = PanelAccountDetail.instance.sourceBackUpNormalForm23;
				}

				if (DataManager.Instance.jalnenixConfigL1.isL1)
				{
					UsingFirebaseAnalytic.instance.TrackingRegisterResultReportL1();
				}
				else if (DataManager.Instance.jalnenixConfigL1.isL2)
				{
					UsingFirebaseAnalytic.instance.TrackingRegisterResultReportL2();
				}

				PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
				
				APIRequest.instance.ScheduleNotifySuccessMHBLNormal();

				// Falls back to the RegisterPanelCtrl on the parent object when OnEnter never set
				// one.
				if (mParentPanle == null)
				{
					mParentPanle = this.gameObject.transform.parent.gameObject.GetComponent<RegisterPanelCtrl>();
				}

				PlayerPrefs.SetString(DataInfo.NAME_MHBL, mInputName.text);
				PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, mInputAddress.text);
				PlayerPrefs.SetString(DataInfo.PHONE_MHBL, mInputPhone.text);

				 PanelAccountDetail.instance.OpenMHBLForm2();

				// Local date written as day, month and four-digit year with no separators.
				var registerDate = DateTime.Today.ToString("ddMMyyyy");
				PlayerPrefs.SetString(DataInfo.OrderPackageSuccess, registerDate);

				if (mIsPopup)
				{
					this.gameObject.SetActive(false);
				}
			}
			else
			{
				PopupManager.PopUpDialog("Thông báo",
					"Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
					PopupManager.DialogType.OkDialog,
					null,
					delegate { },
					null);
			}
		}
		else
		{
			PopupManager.PopUpDialog("Thông báo",
				"Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
				PopupManager.DialogType.OkDialog,
				null,
				delegate { },
				null);
		}
	}
	
	/// <summary>
	/// Same flow as CallBackBuyPackage for a flash sale. Here L1 and L2 are checked separately, so
	/// both reports fire when both flags are set. The channel is restored only from a backup other
	/// than None.
	/// </summary>
	private void CallBackBuyPackageFlashSale(bool callback)
	{
		if (callback)
		{
			if (APIRequest.instance.buyPackage.resultCode == 1)
			{
				UsingFirebaseAnalytic.instance.TrackingFlashSale_RegisterResult();

				if (DataManager.Instance.jalnenixConfigL1.isL1)
				{
					UsingFirebaseAnalytic.instance.TrackingFlashSale_RegisterResult_ReportL1();
				}

				if (DataManager.Instance.jalnenixConfigL1.isL2)

				{
					UsingFirebaseAnalytic.instance.TrackingFlashSale_RegisterResult_ReportL2();
				}

				if (PanelAccountDetail.instance.sourceBackUPFlashSale != FLASH_SALE_CHANNEL.None)
				{
					FlashSale.channel = PanelAccountDetail.instance.sourceBackUPFlashSale;
				}
				
				PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
				
				APIRequest.instance.ScheduleNotifySuccessMHBLFlashSale();

				if (mParentPanle == null)
				{
					mParentPanle = this.gameObject.transform.parent.gameObject.GetComponent<RegisterPanelCtrl>();
				}

				PlayerPrefs.SetString(DataInfo.NAME_MHBL, mInputName.text);
				PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, mInputAddress.text);
				PlayerPrefs.SetString(DataInfo.PHONE_MHBL, mInputPhone.text);

				PanelAccountDetail.instance.OpenMHBLForm2();

				var registerDate = DateTime.Today.ToString("ddMMyyyy");
				PlayerPrefs.SetString(DataInfo.OrderPackageSuccess, registerDate);


				if (mIsPopup)
				{
					this.gameObject.SetActive(false);
				}
			}
			else
			{
				PopupManager.PopUpDialog("Thông báo",
					"Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
					PopupManager.DialogType.OkDialog,
					null,
					delegate { },
					null);
			}
		}
		else
		{
			PopupManager.PopUpDialog("Thông báo",
				"Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
				PopupManager.DialogType.OkDialog,
				null,
				delegate { },
				null);
		}
	}

	List<InputField> mInputFieldsInSection;
	private void Update()
	{
		// Counts down to the next local midnight. Example: at 22:15:30 the span is 1:44:30, shown
		// as "01", "44", "30". At exactly midnight the span is one full day, whose Hours part is
		// 0.
		var now = DateTime.Now;
		var today = new DateTime(now.Year, now.Month, now.Day);
		var tomorrow = today.AddDays(1);
		var timeToTomorrow = tomorrow - now;
		
		if (textTimeHours)
		{
			textTimeHours.text = timeToTomorrow.Hours.ToString("00");
		}
		if (textTimeMinutes)
		{
			textTimeMinutes.text = timeToTomorrow.Minutes.ToString("00");
		}
		if (textTimeSeconds)
		{
			textTimeSeconds.text = timeToTomorrow.Seconds.ToString("00");
		}
		
		// Any focused field gives an offset of 750. With GetKeyboardHeight returning 0, number is
		// 0 - 750 = -750, which the clamp raises to 0.
		bool isFocused = false;

		float valueScroll = 0;
		if (mInputName.isFocused)
		{
			isFocused = true;
			valueScroll = 750;
		}
		if (mInputPhone.isFocused)
		{
			isFocused = true;
			valueScroll = 750;
		}
		if (mInputAddress.isFocused)
		{
			isFocused = true;
			valueScroll = 750;
		}

		if (isFocused)
		{
			mIsFocuseddddd = true;

			 
			float number = GetKeyboardHeight() - valueScroll;

			number = Mathf.Clamp(number, 0, number);

			// These moves are issued every frame the condition holds. The embedded form lifts the
			// panel body, the popup raises mMainObj to Y 300, and with no focus mMainObj tweens
			// back to 0.
			if (isFromBackground)
			{
				mStaticRegisterPanel.SetBodyRegister(true);
			}
			else
			{
				if (mIsPopup)
				{
					number = 300;


					Vector2 delta = mMainObj.anchoredPosition;
					delta.y = number;
					mMainObj.DOAnchorPosY(number, 0.25f);
				}
			}
		}
		else
		{
			mMainObj.DOAnchorPosY(0, 0.25f);
		}
	}

	public int GetKeyboardHeight()
	{
		return 0;
	}
	
	/// <summary>
	/// Toggles the shared confirm flag and mirrors it on the checkbox, and does nothing if no
	/// checkbox is assigned. RegisterPanelCtrl.Start resets the flag to false.
	/// </summary>
	public void OnCheckConfirmInfoNonVip()
	{
		if (!objCheckBox) {
			return;
		}
		DataManager.Instance.jalnenixKeyBool.isConfirmInformationMHBL = !DataManager.Instance.jalnenixKeyBool.isConfirmInformationMHBL;
		
		objCheckBox.SetActive(DataManager.Instance.jalnenixKeyBool.isConfirmInformationMHBL);
	}

	/// <summary>
	/// Hides the checkbox without changing the shared flag.
	/// </summary>
	public void OnCheckBoxDisable()
	{
		if (!objCheckBox) {
			return;
		}
		
		objCheckBox.SetActive(false);
	}
	public void OnShowPopupSuccessParent()
	{
		if (!mPopupSuccess) {
			return;
		}
		
		mPopupSuccess.SetActive(true);
	}

}
