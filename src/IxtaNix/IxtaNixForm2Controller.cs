/*
 * Drives a three-step age form: choose parent or kid, type a birth year digit by digit, then
 * confirm it, which sends stored contact data and the year to the purchase API. NavigateStep is
 * the one switch for which panels are active and which voice clip plays. ChooseParent and
 * ChooseStudent set the shared JalnenixMHBLClass.form2TypeUser, which InitDataByType, PlaySE and
 * ShowAgeConfirm all read. InitDataByType must run before digits are entered, because ChooseNumber
 * and ConfirmAge check the age against the _ageFrom and _ageTo it sets. The age is the year from
 * the server config time minus the typed year.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace IxtaNix
{
    public class IxtaNixForm2Controller : MonoBehaviour
    {
        [SerializeField] private GameObject TypeUser;
        [SerializeField] private GameObject ParentAge;
        [SerializeField] private GameObject AgeConfirm;
        [SerializeField] private GameObject PopupSuccess;

        [SerializeField] private GameObject BlockInput;


        [SerializeField] private GameObject Error;
        [SerializeField] private List<Text> textAges;
        /// <summary>
        /// Parallel to textAges: the border of slot i shows while slot i is empty. DeleteNumber
        /// indexes both lists with the same index, so this list must be at least as long as
        /// textAges.
        /// </summary>
        [SerializeField] private List<GameObject> boderTextAges;
        /// <summary>
        /// Typed digits joined into a year string once every slot is filled; ConfirmAge parses it.
        /// </summary>
        private string ageInput;
        /// <summary>
        /// Count of filled slots, from 0 to textAges.Count; slot numInput - 1 holds the latest
        /// digit.
        /// </summary>
        private int numInput;

        [SerializeField] private Text textAgeConfirm;
        /// <summary>
        /// Default inclusive age ranges per type. InitDataByType copies them into _ageFrom and
        /// _ageTo and then overwrites them from config.
        /// </summary>
        private int ageFromPH = 18;
        private int ageToPH = 100;
        private int ageFromTE = 3;
        private int ageToTE = 8;
        private int _ageFrom;
        private int _ageTo;

        [Header("UI Type")]
        [SerializeField] private TMP_Text _txtTitle;
        [SerializeField] private Text _txtTitleConfirm;
        [SerializeField] private TMP_Text _txtError;

        //MHBLClassAudio
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip typeUserClip, yearParentClip, confirmYearClip;

        /// <summary>
        /// Each activation returns to the type step and hides the success popup, so a reopened form
        /// never keeps an earlier step.
        /// </summary>
        private void OnEnable()
        {
            InitData();
        }

        private void InitData()
        {
            PopupSuccess.SetActive(false);
            NavigateStep(true, false, false, false);
        }

        private void InitDataByType()
        {
            _txtTitle.text = JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.PH ? "Nhập năm sinh của bạn" : "Nhập năm sinh của bé";
            _txtTitleConfirm.text = JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.PH ? "Hãy xác nhận lại năm sinh của bạn để tiếp tục": "Hãy xác nhận lại năm sinh của bé để tiếp tục";
            _txtError.text = JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.PH ? "Xin cha mẹ hãy điền đúng năm sinh của mình!" : "Xin cha mẹ hãy điền đúng năm sinh của bé!";
            if (JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.PH)
            {
                _ageFrom = ageFromPH;
                _ageTo = ageToPH;
                // The config string is split on '-', with the lowest age first and the highest
                // second; for "20-60" the range is 20 to 60 inclusive. int.TryParse writes 0 when
                // a part doesn't parse, so the defaults set just above are replaced, not kept.
                string[] words = JalnenixMHBLClass.CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_PARENT.Split(new[] { '-' });
                int.TryParse(words[0], out _ageFrom);
                int.TryParse(words[1], out _ageTo);
            }
            else
            {
                _ageFrom = ageFromTE;
                _ageTo = ageToTE;
                string[] words = JalnenixMHBLClass.CYROTO_MHBL_FORM3_VER1_INPUT_YEAR_KID.Split(new[] { '-' });
                int.TryParse(words[0], out _ageFrom);
                int.TryParse(words[1], out _ageTo);
            }
            Debug.LogError("type: " + JalnenixMHBLClass.form2TypeUser.ToString() + "--age: " + _ageFrom.ToString() + " --: " + _ageTo.ToString());
        }

        /// <summary>
        /// Each flag turns one panel on or off. isOpenV2 only counts together with isOpenParentAge
        /// and means a fresh entry: numInput resets, every slot is emptied and every border shown.
        /// Passing false keeps the typed digits, as the confirm step and ChangeAge need.
        /// </summary>
        private void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
        {
            TypeUser.SetActive(isOpenTypeUser);
            if(isOpenTypeUser)
            {
                PlaySE(typeUserClip);
            }
            ParentAge.SetActive(isOpenParentAge);
            if(isOpenParentAge && isOpenV2)
            {
                numInput = 0;
                for (int i = 0; i < textAges.Count; i++)
                {
                    textAges[i].text = string.Empty;
                }
                for (int i = 0; i < boderTextAges.Count; i++)
                {
                    boderTextAges[i].SetActive(true);
                }
                PlaySE(yearParentClip);
            }
            AgeConfirm.SetActive(isOpenAgeConfirm);
            if(isOpenAgeConfirm)
            {
                PlaySE(confirmYearClip);
            }
        }

        private void PlaySE(AudioClip clipPlay)
        {
            // Voice clips play only for the parent type; kid mode stays silent, and a missing
            // source or clip is skipped.
            if (JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.TE)
                return;
            if (audioSource != null && clipPlay != null)
            {
                audioSource.clip = clipPlay;
                audioSource.Play();
            }

        }

        public void ChooseParent()
        {
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_MHBL_Ver1_Form2_selectparent();
            // The type is set before InitDataByType because that method picks the titles and age
            // range from it.
            JalnenixMHBLClass.form2TypeUser = MHBL_FORM2_TYPE_USER.PH;

            InitDataByType();
            NavigateStep(false, true, false, true);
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
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_MHBL_Ver1_Form2_selectkid();
            JalnenixMHBLClass.form2TypeUser = MHBL_FORM2_TYPE_USER.TE;

            // Kid year entry opens only when the config switch reads ON, in any letter case.
            // Otherwise the form resets to the type step and closes without asking for a year.
            if (JalnenixMHBLClass.CYROTO_MHBL_FORM2_VER1_KID.ToUpper().Equals("ON"))
            {
                InitDataByType();
                NavigateStep(false, true, false, true);
            }
            else
            {
                NavigateStep(true, false, false, false);
                this.gameObject.SetActive(false);
            }
        }

        private void UploadSucessStudentCallBack(bool isSuccess)
        {
            // On success it hides the waiting indicator, then opens kid year entry or closes the
            // form by the same ON switch as ChooseStudent. A failed upload leaves everything as it
            // is.
            if (isSuccess)
            {
                Debug.Log("success upload");
                WaitingCycle.HideCycle();
                if (JalnenixMHBLClass.CYROTO_MHBL_FORM2_VER1_KID.ToUpper().Equals("ON"))
                {
                    InitDataByType();
                    NavigateStep(false, true, false, true);
                }
                else
                {
                    this.gameObject.SetActive(false);
                }
            }
        }

        public void CloseForm()
        {
            // Hides any error and resets to the type step before deactivating, so the next opening
            // starts from the first step.
            Error.SetActive(false);
            NavigateStep(true, false, false,false);
            this.gameObject.SetActive(false);
        }

        public void CloseFormV2()
        {
            Error.SetActive(false);
            NavigateStep(true, false, false,false);
            this.gameObject.SetActive(false);
        }

        public void CloseFormV2HasLogEvent()
        {
            Error.SetActive(false);
            NavigateStep(true, false, false, false);
            this.gameObject.SetActive(false);
        }

        public void BackToTypeUser()
        {
            Error.SetActive(false);
            // Returns to the type step without closing. The digits are cleared once a type is
            // chosen again, because that path passes isOpenV2.
            NavigateStep(true, false, false,false);
        }

        public void DeleteNumber()
        {
            // Steps back one slot, never below 0, then empties that slot and every later one and
            // shows their borders. With numInput 3 it becomes 2, and slots 2 onward are cleared.
            // Error is hidden too, so a rejected year can be corrected digit by digit.
            numInput--;
            numInput = numInput < 0 ? 0 : numInput;
            for (int i = 0; i < textAges.Count; i++)
            {
                if (i > numInput - 1)
                {
                    textAges[i].text = string.Empty;
                    boderTextAges[i].SetActive(true);
                }
            }
            Error.SetActive(false);
        }

        public void ChooseNumber(int number)
        {
            // Digits beyond the last slot are ignored, and the year is only checked once the last
            // slot is filled.
            if (numInput < textAges.Count)
            {
                numInput++;
                textAges[numInput - 1].text = number.ToString();
                boderTextAges[numInput - 1].SetActive(false);
                if (numInput == textAges.Count)
                {
                    string _ageComplete = string.Empty;
                    for (int i = 0; i < textAges.Count; i++)
                    {
                        _ageComplete += textAges[i].text;
                    }
                    ageInput = _ageComplete;

                    // BlockInput stops further taps while the year is checked and during the
                    // half-second wait before the confirm step.
                    BlockInput.SetActive(true);
                    int yearInput = 0;
                    int currentYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
                    int.TryParse(ageInput, out yearInput);
                    Debug.LogError("age From: " + _ageFrom.ToString() + " -: ageTo: " + _ageTo.ToString() + " --distance: " + (currentYear - yearInput).ToString());
                    // The age is the server year minus the typed year, inclusive at both ends.
                    // With range 20 to 60, a year 30 below the server year gives 30 and passes.
                    // One 10 below gives 10 and shows Error, leaving the digits in place.
                    if (currentYear - yearInput >= _ageFrom && currentYear - yearInput <= _ageTo)
                    {
                        TaskUtil.Delay(this, () =>
                        {
                            ShowAgeConfirm(_ageComplete);
                            // The year panel stays active behind the confirm panel, and isOpenV2
                            // false keeps the typed digits for ChangeAge.
                            NavigateStep(false, true, true,false);
                            BlockInput.SetActive(false);
                        }, 0.5f);
                        
                    }
                    else
                    {
                        Error.SetActive(true);
                        BlockInput.SetActive(false);
                    }
                }
            }
        }

        public void CheckResult()
        {
            // Only an unfilled entry is handled: Error and BlockInput show, and HideError hides
            // them after 3000 ms. A full entry does nothing here.
            if (numInput < textAges.Count)
            {
                Error.SetActive(true);
                BlockInput.SetActive(true);
                HideError().Forget();
            }
        }

        private async UniTaskVoid HideError()
        {
            await UniTask.Delay(3000);
            Error.SetActive(false);
            BlockInput.SetActive(false);
        }

        private void ShowAgeConfirm(string age)
        {
            // Only the wording depends on the type; the year is inserted exactly as typed.
            if (JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.PH)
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
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID);
            string _profileId = userId.ToString();
            int yearInput = int.Parse(ageInput);
            int yearOld = 0;
            int currentYear = Define.ConvertStringtoDateTime(APIRequest.instance.dataConfig.data.current_time).Year;
            int.TryParse(ageInput, out yearOld);
            // The range is checked again with the same rule as ChooseNumber. On failure every
            // panel is hidden while the form itself stays active.
            if (currentYear - yearOld >= _ageFrom && currentYear - yearOld <= _ageTo)
            {
                // The indicator stays up until UploadSucessCallBack hides it.
                WaitingCycle.WaitingForResponse();
                string _nameMHBL = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
                string _phoneMHBL = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
                string _addressMHBL = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
                // A missing user id is sent as -1 and a missing token as an empty string.
                int userMHBLId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
                string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
                StartCoroutine(APIRequest.instance.ApiBuyPackageV2Class(_nameMHBL, _phoneMHBL, _addressMHBL, "1", yearInput.ToString(), "", "1", userMHBLId.ToString(), token, "", "", "", "", UploadSucessCallBack));
                // The analytics event fires right after the request starts, without waiting for
                // its result.
                if (JalnenixMHBLClass.form2TypeUser == MHBL_FORM2_TYPE_USER.PH)
                {
                    UsingFirebaseAnalytic.instance.TrackingIxtaNix_MHBL_Ver1_Form3_registerparent();
                }
                else
                {
                    UsingFirebaseAnalytic.instance.TrackingIxtaNix_MHBL_Ver1_Form3_registerkid();
                }
            }
            else
            {
                NavigateStep(false, false, false, false);
                WaitingCycle.HideCycle();
                PopupSuccess.SetActive(false);
            }
        }

        /// <summary>
        /// On failure the waiting indicator is hidden, and the form stays on the confirm step.
        /// </summary>
        private void UploadSucessCallBack(bool isSuccess)
        {
            if (isSuccess)
            {
                // Marks registration as done; GetBundle in IxtaNixDownloadMHBLForce sets it back
                // to NO when it runs.
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);
                NavigateStep(false, false, false, false);
                WaitingCycle.HideCycle();
                PopupSuccess.SetActive(true);
                return;
            }
            WaitingCycle.HideCycle();
        }

        public void ChangeAge()
        {
            // Goes back to year entry with the typed digits kept and the confirm panel hidden.
            // ChooseNumber ignores digits while every slot is full, so DeleteNumber must be used
            // before a new year can be typed.
            NavigateStep(false, true, false,false);
        }
    }
}
