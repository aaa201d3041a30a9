/*
 * Collects a name and phone number for a benefit sign-up, checks that neither is empty, and sends
 * them to APIRequest.Enroll. OnEnable and OnEnter both fill the phone field from the stored user
 * info and hide every error label, and OnEnter also stores the tracking line and AB key and clears
 * the name. Update and the end-edit listeners keep the form clear of the on-screen keyboard. When
 * isFromBackground is set they do this through mStaticRegisterPanel.SetBodyRegister; otherwise,
 * when mIsPopup is set, they tween mMainObj. A successful enroll is recorded in PlayerPrefs and
 * passed back to mStaticRegisterPanel.
 */
namespace Benefit
{
	using System.Collections.Generic;
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;

	public class BenefitRegisterPopupCtrl : MonoBehaviour
	{
		public InputField mInputName;
		public InputField mInputPhone;
		string mAB_Key = "";

		/// <summary>
		/// Children of this object are the error labels: index 0 is for an empty name and index 1
		/// is for an empty phone.
		/// </summary>
		public GameObject mErrorText;
		public bool mIsPopup;
		public BenefitRegisterPanelCtrl mStaticRegisterPanel;
		string mTrackingLine = "";
		public RectTransform mMainObj;
		List<InputField> mInputFieldsInSection;

		/// <summary>
		/// When true, keyboard handling goes through mStaticRegisterPanel instead of moving
		/// mMainObj.
		/// </summary>
		public bool isFromBackground = false;
		
		private void OnEnable()
		{
			string phone = APIRequest.instance.userInfo.info.phone;
			this.mInputPhone.text = phone;
			
			for (int i = 0; i < mErrorText.transform.childCount; i++)
			{
				mErrorText.transform.GetChild(i).gameObject.SetActive(false);
			}

			mInputFieldsInSection = new List<InputField>();
			mInputFieldsInSection.Add(mInputName);
			mInputFieldsInSection.Add(mInputPhone);

			if (isFromBackground)
			{
				mInputName.keyboardType = TouchScreenKeyboardType.Default;
				// Once editing ends, the panel body is told to leave its keyboard layout if the
				// touch keyboard is done, cancelled or has lost focus, or if the field is no
				// longer focused. Where no touch keyboard is supported, nothing happens.
				mInputName.onEndEdit.AddListener(val =>
				{
					if (isFromBackground)
					{
						if (TouchScreenKeyboard.isSupported)
						{
							if (mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done
							    || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
							    || mInputName.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
							    || !mInputName.isFocused)
							{
								mStaticRegisterPanel.SetBodyRegister(false);
							}
						}
					}
				});

				mInputPhone.keyboardType = TouchScreenKeyboardType.PhonePad;
				mInputPhone.onEndEdit.AddListener(val =>
				{
					if (isFromBackground)
					{
						if (TouchScreenKeyboard.isSupported)
						{
							if (mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Done
							    || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.Canceled
							    || mInputPhone.touchScreenKeyboard.status == TouchScreenKeyboard.Status.LostFocus
							    || !mInputPhone.isFocused)
							{
								mStaticRegisterPanel.SetBodyRegister(false);
							}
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
			this.mAB_Key = ab;
		}

		public void OnEnter(BenefitRegisterPanelCtrl parrent, string abKey, string fromWhich)
		{
			this.mTrackingLine = fromWhich;
			this.mAB_Key = abKey;

			// If the object was inactive, activating it runs OnEnable, which also fills the phone
			// field before the lines below.
			this.gameObject.SetActive(true);
			for (int i = 0; i < mErrorText.transform.childCount; i++)
			{
				mErrorText.transform.GetChild(i).gameObject.SetActive(false);
			}

			string phone = APIRequest.instance.userInfo.info.phone;
			this.mInputPhone.text = phone;

			this.mInputName.text = "";
		}

		public void OnClose()
		{
			this.gameObject.SetActive(false);
		}

		public void OnRegister()
		{
			for (int i = 0; i < mErrorText.transform.childCount; i++)
			{
				mErrorText.transform.GetChild(i).gameObject.SetActive(false);
			}

			string name = this.mInputName.text;
			string phone = this.mInputPhone.text;
			bool register = true;
			// Both checks always run, so an empty name and an empty phone show both labels
			// together; either failure blocks the request.
			if (name == "")
			{
				mErrorText.transform.GetChild(0).gameObject.SetActive(true);
				DisableErrorText();
				register = false;
			}

			if (phone == "")
			{
				mErrorText.transform.GetChild(1).gameObject.SetActive(true);
				DisableErrorText();
				register = false;
			}

			if (register)
			{
				string nameGoi = "1";
				string position = "Inhouse_Jalnenix_App_Referral_Benefit";
				// The package "1" and the position string are fixed. The call is not awaited, so
				// the result arrives only through CallBackBuyPackage.
				APIRequest.instance
					.Enroll(name, phone, nameGoi, position, CallBackBuyPackage)
					.Forget();
			}
		}

		void DisableErrorText()
		{
			// Two seconds later both labels are hidden, whichever one was shown; each failed check
			// schedules its own delay.
			TaskUtil.Delay(this, () =>
			{
				mErrorText.transform.GetChild(0).gameObject.SetActive(false);
				mErrorText.transform.GetChild(1).gameObject.SetActive(false);
			},2f);
		}

		private void CallBackBuyPackage(bool callback)
		{
			if (callback)
			{
				BenefitClass.TrackingBenifit_Register();
				// Whatever its earlier value, this flag ends as YES after a success.
				if (PlayerPrefs.GetString(BenefitClass.KEY_REGISTER_SUCCESS_ONLY_BENEFIT,DataInfo.NO).Equals(DataInfo.NO))
				{
					PlayerPrefs.SetString(BenefitClass.KEY_REGISTER_SUCCESS_ONLY_BENEFIT,DataInfo.YES);
				}
				
				mStaticRegisterPanel.OnShowPopupSuccess();
				PlayerPrefs.SetString(BenefitClass.REGISTER_FORM_V3_SUCCESS_BENEFIT, DataInfo.YES);
				PlayerPrefs.SetString(DataInfo.NAME_MHBL, mInputName.text);
				PlayerPrefs.SetString(DataInfo.PHONE_MHBL, mInputPhone.text);
				// Stored as day, month and four-digit year with no separators.
				string dateStr = System.DateTime.Today.ToString("ddMMyyyy");
				PlayerPrefs.SetString(DataInfo.OrderPackageSuccess, dateStr);
				if (mIsPopup)
				{
					this.gameObject.SetActive(false);
				}
			}
			else
			{
				// On failure an OK dialog with an empty close action is shown, and the form stays
				// open for another try.
				PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
					PopupManager.DialogType.OkDialog, null, () =>
					{
					}, null);
			}
		}

		void Update()
		{
			bool focus = false;
			float offsetValue = 0;
			if (this.mInputName.isFocused)
			{
				focus = true;
				offsetValue = 750f;
			}

			if (this.mInputPhone.isFocused)
			{
				focus = true;
				offsetValue = 750f;
			}

			// On each frame where either field is focused, background mode asks the panel for its
			// keyboard layout and popup mode slides mMainObj to y = 300 over 0.25 s. When neither
			// field is focused, mMainObj slides back to 0.
			if (focus)
			{
				float value = GetKeyboardHeight() - offsetValue;
				value = Mathf.Clamp(value, 0, value);
				if (isFromBackground)
				{
					mStaticRegisterPanel.SetBodyRegister(true);
				}
				else
				{
					if (mIsPopup)
					{
						value = 300f;
						var mainObjPos = mMainObj.anchoredPosition;
						mainObjPos.y = value;
						mMainObj.DOAnchorPosY(value, 0.25f);
					}
				}
			}
			else
			{
				//Close keyboard
				mMainObj.DOAnchorPosY(0, 0.25f);
			}
		}
		bool isUpdatePhone = true;

		public int GetKeyboardHeight()
		{
			return 0;
		}
	}
}
