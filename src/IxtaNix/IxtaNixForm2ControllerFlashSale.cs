/*
 * Runs a multi-step age form. A user-type choice sets Flashsale.form2TypeUser, which picks the
 * prompt texts, the voice behaviour and the allowed age range read from a "from-to" config string.
 * Digit buttons fill a row of slots. When the last slot fills, the current year minus the entered
 * year is checked against that range, and the confirm step opens after half a second if it passes.
 * Confirming checks the range again and starts ApiBuyPackageV2ClassFlashSale with values from
 * PlayerPrefs; its callback shows the success popup. The three step panels are switched only
 * through NavigateStep, and numInput, ageInput and the range fields carry state between the steps.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxtaNix
{
	public class IxtaNixForm2ControllerFlashSale : MonoBehaviour
	{
		[SerializeField]
		private GameObject TypeUser;

		[SerializeField]
		private GameObject ParentAge;

		[SerializeField]
		private GameObject AgeConfirm;

		[SerializeField]
		private GameObject PopupSuccess;

		[SerializeField]
		private GameObject BlockInput;

		[SerializeField]
		private GameObject Error;

		/// <summary>
		/// One text slot per entered digit. boderTextAges is indexed in parallel with it, so it
		/// needs at least as many entries.
		/// </summary>
		[SerializeField]
		private List<Text> textAges;

		[SerializeField]
		private List<GameObject> boderTextAges;

		[SerializeField]
		private Text textAgeConfirm;

		[SerializeField]
		private AudioSource audioSource;

		[SerializeField]
		private AudioClip typeUserClip;

		[SerializeField]
		private AudioClip yearParentClip;

		[SerializeField]
		private AudioClip confirmYearClip;

		/// <summary>
		/// Set only when ChooseNumber fills the last slot; ConfirmAge passes it to int.Parse, which
		/// throws if it is still null.
		/// </summary>
		private string ageInput;

		/// <summary>
		/// Count of filled slots, from 0 to textAges.Count; it is also the index of the next slot
		/// to write.
		/// </summary>
		private int numInput;

		/// <summary>
		/// Defaults for the PH branch; InitDataByType writes them into the working range and then
		/// overwrites that range from config.
		/// </summary>
		private int ageFromPH = 18;

		private int ageToPH = 100;

		private int ageFromTE = 3;

		private int ageToTE = 8;

		/// <summary>
		/// Inclusive bounds on current year minus entered year. InitDataByType sets them, and
		/// ChooseNumber and ConfirmAge read them.
		/// </summary>
		private int _ageFrom;

		private int _ageTo;

		[Header("UI Type")]
		[SerializeField]
		private TMP_Text _txtTitle;

		[SerializeField]
		private Text _txtTitleConfirm;

		[SerializeField]
		private TMP_Text _txtError;

		/// <summary>
		/// Every re-enable hides the success popup and returns to the type choice; earlier digits
		/// are cleared later, by ChooseParent or ChooseStudent.
		/// </summary>
		private void OnEnable()
		{
			InitData();
		}

		private void InitData()
		{
			PopupSuccess.SetActive(value: false);
			NavigateStep(isOpenTypeUser: true, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
		}

		private void InitDataByType()
		{
			_txtTitle.text = ((Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.PH) ? "Nhập năm sinh của bạn" : "Nhập năm sinh của bé");
			_txtTitleConfirm.text = ((Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.PH) ? "Hãy xác nhận lại năm sinh của bạn để tiếp tục" : "Hãy xác nhận lại năm sinh của bé để tiếp tục");
			_txtError.text = ((Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.PH) ? "Xin cha mẹ hãy điền đúng năm sinh của mình!" : "Xin cha mẹ hãy điền đúng năm sinh của bé!");
			if (Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.PH)
			{
				_ageFrom = ageFromPH;
				_ageTo = ageToPH;
				// The config must hold a pair such as "18-100". A string without '-' makes
				// array[1] throw. TryParse always overwrites the defaults assigned just above, and
				// writes 0 for a part that is not a number.
				string[] array = Flashsale.CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT_FLASHSALE.Split('-');
				int.TryParse(array[0], out _ageFrom);
				int.TryParse(array[1], out _ageTo);
			}
			else
			{
				_ageFrom = ageFromTE;
				_ageTo = ageToTE;
				string[] array2 = Flashsale.CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID_FLASHSALE.Split('-');
				int.TryParse(array2[0], out _ageFrom);
				int.TryParse(array2[1], out _ageTo);
			}
			Debug.LogError("type: " + Flashsale.form2TypeUser.ToString() + "--age: " + _ageFrom.ToString() + " --: " + _ageTo.ToString());
		}

		/// <summary>
		/// Each panel follows its own flag. Digit slots are cleared and numInput reset only when
		/// ParentAge opens with isOpenV2, so ChangeAge and the confirm step keep the entered
		/// digits.
		/// </summary>
		private void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
		{
			TypeUser.SetActive(isOpenTypeUser);
			if (isOpenTypeUser)
			{
				PlaySE(typeUserClip);
			}
			ParentAge.SetActive(isOpenParentAge);
			if (isOpenParentAge && isOpenV2)
			{
				numInput = 0;
				for (int j = 0; j < textAges.Count; j++)
				{
					textAges[j].text = string.Empty;
				}
				for (int k = 0; k < boderTextAges.Count; k++)
				{
					boderTextAges[k].SetActive(value: true);
				}
				PlaySE(yearParentClip);
			}
			AgeConfirm.SetActive(isOpenAgeConfirm);
			if (isOpenAgeConfirm)
			{
				PlaySE(confirmYearClip);
			}
		}

		private void PlaySE(AudioClip clipPlay)
		{
			// In the TE branch no clip plays, whichever step is shown.
			if (Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.TE)
			{
				return;
			}
			if ((bool)audioSource && (bool)clipPlay)
			{
				audioSource.clip = clipPlay;
				audioSource.Play();
			}
		}

		public void ChooseParent()
		{
			Flashsale.TrackingIxtaNix_MHBL_Ver1_Form2_selectparent();
			Flashsale.form2TypeUser = MHBL_FORM2_TYPE_USER.PH;
			InitDataByType();
			NavigateStep(isOpenTypeUser: false, isOpenParentAge: true, isOpenAgeConfirm: false, isOpenV2: true);
		}

		private void UploadSucessParentCallBack(bool isSuccess)
		{
			if (isSuccess)
			{
				Debug.Log("success upload");
			}
		}

		public void ChooseStudent()
		{
			Flashsale.TrackingIxtaNix_MHBL_Ver1_Form2_selectkid();
			Flashsale.form2TypeUser = MHBL_FORM2_TYPE_USER.TE;
			InitDataByType();
			NavigateStep(isOpenTypeUser: false, isOpenParentAge: true, isOpenAgeConfirm: false, isOpenV2: true);
		}

		public void CloseForm()
		{
			Error.SetActive(value: false);
			NavigateStep(isOpenTypeUser: true, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
			base.gameObject.SetActive(value: false);
		}

		public void CloseFormV2()
		{
			Error.SetActive(value: false);
			NavigateStep(isOpenTypeUser: true, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
			base.gameObject.SetActive(value: false);
		}

		public void CloseFormV2HasLogEvent()
		{
			Error.SetActive(value: false);
			NavigateStep(isOpenTypeUser: true, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
			base.gameObject.SetActive(value: false);
		}

		public void BackToTypeUser()
		{
			Error.SetActive(value: false);
			NavigateStep(isOpenTypeUser: true, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
		}

		public void DeleteNumber()
		{
			// The clamp keeps numInput at 0 on an empty row. Every slot from index numInput onward
			// is then cleared; for example, with 3 filled, numInput becomes 2 and slots 2 and 3
			// are cleared.
			numInput--;
			numInput = ((numInput >= 0) ? numInput : 0);
			for (int i = 0; i < textAges.Count; i++)
			{
				if (i > numInput - 1)
				{
					textAges[i].text = string.Empty;
					boderTextAges[i].SetActive(value: true);
				}
			}
			Error.SetActive(value: false);
		}

		public void ChooseNumber(int number)
		{
			// Presses after the row is full are ignored.
			if (numInput >= textAges.Count)
			{
				return;
			}
			numInput++;
			textAges[numInput - 1].text = $"{number}";
			boderTextAges[numInput - 1].SetActive(value: false);
			if (numInput != textAges.Count)
			{
				return;
			}
			// Reached only when the last slot fills; with four slots holding 1, 2, 3 and 4 the
			// text is 1234.
			string text = string.Empty;
			for (int i = 0; i < textAges.Count; i++)
			{
				text += textAges[i].text;
			}
			ageInput = text;
			// BlockInput stays on through the half-second delay, so no further digits land before
			// the confirm step opens.
			BlockInput.SetActive(value: true);
			int num = 0;
			int year = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
			int.TryParse(ageInput, out num);
			Debug.LogError("age From: " + _ageFrom + " -: ageTo: " + _ageTo + " --distance: " + (year - num));
			// Example: if the current year is Y and the entry is Y-30, the distance 30 passes a
			// range of 18-100 but fails 3-8. Out of range, the error shows and the digits stay
			// until deleted. A non-numeric entry parses to 0, which gives a distance of the whole
			// year.
			if (year - num >= _ageFrom && year - num <= _ageTo)
			{
				TaskUtil.Delay(this, delegate
				{
					ShowAgeConfirm(text);
					// ParentAge stays open under AgeConfirm, and isOpenV2 false keeps the digits.
					NavigateStep(isOpenTypeUser: false, isOpenParentAge: true, isOpenAgeConfirm: true, isOpenV2: false);
					BlockInput.SetActive(value: false);
				}, 0.5f);
			}
			else
			{
				Error.SetActive(value: true);
				BlockInput.SetActive(value: false);
			}
		}

		public void CheckResult()
		{
			// Only an incomplete row triggers the error; HideError releases the blocked input
			// after three seconds.
			if (numInput < textAges.Count)
			{
				Error.SetActive(value: true);
				BlockInput.SetActive(value: true);
				HideError().Forget();
			}
		}

		private async Cysharp.Threading.Tasks.UniTaskVoid HideError()
		{
			// Waits 3000 ms on the FixedUpdate timing of the player loop before it hides the error
			// and unblocks input.
			await Cysharp.Threading.Tasks.UniTask.Delay(3000, delayTiming: PlayerLoopTiming.FixedUpdate);
			Error.SetActive(value: false);
			BlockInput.SetActive(value: false);
		}

		private void ShowAgeConfirm(string age)
		{
			if (Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.PH)
			{
				textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
			}
			else
			{
				textAgeConfirm.text = "Bé sinh năm " + age + " phải không ?";
			}
		}

		public void ConfirmAge()
		{
			int age = int.Parse(ageInput);
			int num = 0;
			int year = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
			int.TryParse(ageInput, out num);
			// Same inclusive test as ChooseNumber. On failure no request is sent; every step panel
			// and the success popup are hidden.
			if (year - num >= _ageFrom && year - num <= _ageTo)
			{
				WaitingCycle.WaitingForResponse();
				string _accountName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
				string _phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
				string _address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
				// A missing user id is sent as -1 and a missing token as an empty string.
				int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
				string _token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
				// The request runs as a coroutine and reports through UploadSucessCallBack. The
				// tracking calls below run right away, before any result.
				StartCoroutine(APIRequest.instance.ApiBuyPackageV2ClassFlashSale(_accountName, _phone, _address, "1", age.ToString(), "", "1", $"{userId}", _token, "", "", "", "", UploadSucessCallBack));
				if (Flashsale.form2TypeUser == MHBL_FORM2_TYPE_USER.PH)
				{
					Flashsale.TrackingIxtaNix_MHBL_Ver1_Form3_registerparent();
				}
				else
				{
					Flashsale.TrackingIxtaNix_MHBL_Ver1_Form3_registerkid();
				}
			}
			else
			{
				NavigateStep(isOpenTypeUser: false, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
				WaitingCycle.HideCycle();
				PopupSuccess.SetActive(value: false);
			}
		}

		private void UploadSucessCallBack(bool isSuccess)
		{
			// On failure only the waiting indicator is hidden.
			if (isSuccess)
			{
				// The success flag is stored in PlayerPrefs before the panels close and the
				// success popup appears.
				PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);
				NavigateStep(isOpenTypeUser: false, isOpenParentAge: false, isOpenAgeConfirm: false, isOpenV2: false);
				WaitingCycle.HideCycle();
				PopupSuccess.SetActive(value: true);
			}
			else
			{
				WaitingCycle.HideCycle();
			}
		}

		/// <summary>
		/// Returns from the confirm step to the digit row without clearing it, since isOpenV2 is
		/// false.
		/// </summary>
		public void ChangeAge()
		{
			NavigateStep(isOpenTypeUser: false, isOpenParentAge: true, isOpenAgeConfirm: false, isOpenV2: false);
		}
	}
}
