/*
 * Runs a step-by-step registration form. The user picks parent or student; a parent then enters a
 * birth year digit by digit, confirms it, and the form registers and shows a success popup.
 * NavigateStep is the single switch for which step panels are visible, and it plays each opened
 * step's voice clip. Digits are kept in textAges and counted by numInput. ChooseNumber checks a
 * complete year against the age range read in OnEnable, and ConfirmAge checks it again before
 * sending. The parent and student choices also upload the stored name, phone, address, user id and
 * token, with "yes" or "no".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Benefit
{
    public class BenefitForm2Controller : MonoBehaviour
    {
        /// <summary>
        /// Step panels toggled by NavigateStep. BlockInput is shown while a completed year is being
        /// checked.
        /// </summary>
        [SerializeField] GameObject TypeUser;
        [SerializeField] GameObject ParentAge;
        [SerializeField] GameObject AgeConfirm;
        [SerializeField] GameObject PopupSuccess;
        [SerializeField] GameObject BlockInput;
        [SerializeField] GameObject BtnBack;
        [SerializeField] GameObject Error;

        [SerializeField] List<Text> textAges;
        [SerializeField] Text textAgeConfirm;

        [SerializeField] AudioSource audioSource;
        [SerializeField] AudioClip typeUserClip;
        [SerializeField] AudioClip yearParentClip;
        [SerializeField] AudioClip confirmYearClip;

        /// <summary>
        /// Accepted age range, inclusive at both ends. OnEnable replaces these defaults from
        /// config.
        /// </summary>
        int ageFrom = 18;
        int ageTo = 100;

        /// <summary>
        /// ageInput holds the last complete year string. numInput counts the filled digit slots,
        /// from 0 to textAges.Count.
        /// </summary>
        string ageInput;
        int numInput;

        void OnEnable()
        {
            // The range comes from config as "from-to", such as "18-100", as on the normal form 2.
            string[] arrNum = DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeForm3Normal.Split('-');
            int.TryParse(arrNum[0], out this.ageFrom);
            int.TryParse(arrNum[1], out this.ageTo);

            PopupSuccess.SetActive(false);
            // Every enable starts at the parent-or-student choice with the success popup hidden.
            NavigateStep(true, false, false, false);

        }

        /// <summary>
        /// Shows or hides each step panel from its flag and plays the clip of each opened step. The
        /// digit slots are cleared and the counter reset only when both isOpenParentAge and
        /// isOpenV2 are set, as from ChooseParent. ChangeAge and a valid year reopen the entry with
        /// the old digits still shown.
        /// </summary>
        void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
        {
            TypeUser.SetActive(isOpenTypeUser);
            if (isOpenTypeUser)
            {
                PlaySE(typeUserClip);
            }
            ParentAge.SetActive(isOpenParentAge);
            if (isOpenParentAge & isOpenV2)
            {
                numInput = 0;
                for (int i = 0; i < textAges.Count; i++)
                {
                    textAges[i].text = string.Empty;
                }
                PlaySE(yearParentClip);
            }
            AgeConfirm.SetActive(isOpenAgeConfirm);

            if (isOpenAgeConfirm)
            {
                PlaySE(confirmYearClip);
            }

        }

        /// <summary>
        /// Replaces the clip on the single audio source, so a new step's voice cuts off the
        /// previous one. A missing source or clip is skipped.
        /// </summary>
        void PlaySE(AudioClip clipPlay)
        {
            if (audioSource != null && clipPlay != null)
            {
                audioSource.clip = clipPlay;
                audioSource.Play();
            }
        }

        /// <summary>
        /// Moves to birth year entry and uploads the stored contact data with "yes". Its callback
        /// only logs success.
        /// </summary>
        public void ChooseParent()
        {
            NavigateStep(false, true, false, true);

            string fullName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);

            // When no user is stored, -1 and an empty token are sent.
            int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

            StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(fullName, phone, address,
                "1", "", "", "1",
                id.ToString(), token, "", "", "", "", "yes", this.UploadSucessParentCallBack));
        }

        void UploadSucessParentCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                Debug.Log("success upload");
            }
        }

        /// <summary>
        /// Returns to the first step and uploads with "no". On success the form is destroyed.
        /// </summary>
        public void ChooseStudent()
        {
            NavigateStep(true, false, false, false);

            string fullName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);

            int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

            // Scaling to zero hides the form while its GameObject stays active, so the coroutine
            // started on it keeps running. Deactivating the object would stop that coroutine.
            this.transform.localScale = Vector3.zero;

            StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(fullName, phone, address,
                    "1", "", "", "1",
                    id.ToString(), token, "", "", "", "", "no", this.UploadSucessStudentCallBack));
        }

        void UploadSucessStudentCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                Debug.Log("success upload");
                WaitingCycle.HideCycle();
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// All three close methods reset to the first step before hiding the form.
        /// </summary>
        public void CloseForm()
        {
            NavigateStep(true, false, false, false);
            this.gameObject.SetActive(false);
        }
        public void CloseFormV2()
        {
            NavigateStep(true, false, false, false);
            this.gameObject.SetActive(false);
        }
        public void CloseFormV2HasLogEvent()
        {
            NavigateStep(true, false, false, false);
            this.gameObject.SetActive(false);
        }

        public void BackToTypeUser()
        {
            Error.SetActive(false);
            NavigateStep(true, false, false, false);
        }

        /// <summary>
        /// Removes the last digit. The counter drops by one, never below 0, and every slot from the
        /// new count on is cleared. With 3 digits filled, the count becomes 2 and slot 2 is
        /// emptied. The error is hidden only under the remote form 3 rule.
        /// </summary>
        public void DeleteNumber()
        {
            this.numInput -= 1;
            this.numInput = this.numInput < 0 ? 0 : this.numInput;
            for (int i = 0; i < textAges.Count; i++)
            {
                if (i > this.numInput - 1)
                {
                    textAges[i].text = string.Empty;
                }
            }

            if (DataManager.Instance.isRemoteRuleForm3())
            {
                Error.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the next slot. Taps past the last slot are ignored until a slot is freed.
        /// </summary>
        public void ChooseNumber(int number)
        {
            if (this.numInput < textAges.Count)
            {
                this.numInput += 1;
                textAges[this.numInput - 1].text = number + "";
                if (this.numInput == textAges.Count)
                {
                    /// CHECK AGE
                    this.numInput = 0;
                    // The counter was reset just above, so after an error the next digit
                    // overwrites slot 0 while the old digits stay visible.
                    string ageComplete = string.Empty;

                    for (int i = 0; i < textAges.Count; i++)
                    {
                        ageComplete = ageComplete + textAges[i].text;
                    }

                    this.ageInput = ageComplete;

                    this.BlockInput.SetActive(true);
                    int ageInt = 0;
                    // Age is the config's current year minus the entered year. A year 30 below the
                    // current one gives 30, inside the default 18 to 100. One 10 below gives 10
                    // and shows the error.
                    int ageInApp = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                    int.TryParse(this.ageInput, out ageInt);
                    if ((ageInApp - ageInt) >= this.ageFrom && (ageInApp - ageInt) <= this.ageTo)
                    {
                        // After half a second the confirm step opens on top of the still-open year
                        // entry, and input is unblocked.
                        TaskUtil.Delay(this, () =>
                        {
                            ShowAgeConfirm(ageComplete);
                            NavigateStep(false, true, true, false);
                            this.BlockInput.SetActive(false);
                        }, 0.5f);
                    }
                    else
                    {
                        Error.SetActive(true);
                        this.BlockInput.SetActive(false);
                    }

                }
            }
        }


        /// <summary>
        /// Fills the confirmation prompt with the entered year.
        /// </summary>
        void ShowAgeConfirm(string age)
        {
            this.textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
        }

        /// <summary>
        /// Repeats the range check on the stored year, then shows the waiting indicator and sends
        /// the registration. Outside the range nothing happens.
        /// </summary>
        public void ConfirmAge()
        {
            int age = int.Parse(this.ageInput);

            int ageInt = 0;
            int ageInApp = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;

            int.TryParse(this.ageInput, out ageInt);

            if ((ageInApp - ageInt) >= this.ageFrom && (ageInApp - ageInt) <= this.ageTo)
            {
                WaitingCycle.WaitingForResponse();

                string fullName = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
                string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
                string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);

                int id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

                // The value passed as age is the entered birth year, not the computed age.
                DataManager.Instance.SendRegisterApiBuyPackageV2(fullName, phone, address, age, id.ToString(), token, this.UploadSucessCallBack);
            }
        }

        /// <summary>
        /// On success it stores REGISTER_FORM_V3_SUCCESS as YES, hides every step and shows the
        /// success popup. On failure only the waiting indicator is hidden, and the confirm step
        /// stays open.
        /// </summary>
        void UploadSucessCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);
                NavigateStep(false, false, false, false);
                WaitingCycle.HideCycle();
                PopupSuccess.SetActive(true);
            }
            else
            {
                WaitingCycle.HideCycle();
            }

        }

        /// <summary>
        /// Goes back to year entry without clearing the digits. The counter is already 0, so the
        /// next digit replaces the first slot.
        /// </summary>
        public void ChangeAge()
        {
            NavigateStep(false, true, false, false);
        }

    }
}
