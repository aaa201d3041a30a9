/*
 * Drives the account settings screen. On Start it hides the reviewList objects when the review
 * flag is on, opens the phone-update flow if the fetched user info has no phone, shows the app
 * version and reflects the subtitle preference. Opening account info copies
 * APIRequest.instance.userInfo.info into a new UserInfomation in DataManager after the loading
 * delay. That object is the data HomeAccountInfo displays and edits. The subtitle state is kept in
 * PlayerPrefs under "Sub_UnSub" as "1" or "0"; the remaining buttons post events or call Define
 * helpers.
 */
using Lean.Localization;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class HomeAccountSetupAccount : MonoBehaviour
    {
        [SerializeField] GameObject _panelInfoAccount;
        [SerializeField] UpdatePhoneController _updatePhone;
        [SerializeField] PanelQuanLyThietBi devicesController;
        [SerializeField] GameObject _subON;
        [SerializeField] TMP_Text _txtVersion;
        [SerializeField] List<GameObject> reviewList;
        RectTransform main;
        bool _isSub;

        void Start()
        {
            main = GetComponent<RectTransform>();
            ShowReviewUI();
            InitData();
        }

        private void ShowReviewUI()
        {
            bool _isReview = DataManager.Instance.ixtaNixConfig.isReview;
            // Review mode hides the listed objects. The layout is then rebuilt immediately so the
            // hidden items leave no gaps this frame; main is checked in case there is no
            // RectTransform.
            ONMainButton(!_isReview);
            if (main)
                LayoutRebuilder.ForceRebuildLayoutImmediate(main);
        }

        private void ONMainButton(bool _isShow)
        {
            // A null list, an empty list and null entries are all skipped without error.
            if (reviewList != null)
                if (reviewList.Count > 0)
                    foreach (var item in reviewList)
                        item?.SetActive(_isShow);
        }

        void InitData()
        {
            CheckUpdatePhone();
            ShowVersion();
            ShowSub();
        }

        private void CheckUpdatePhone()
        {
            // The null-conditional chain treats a missing userInfo or info the same as an empty
            // phone, so the update panel opens in any of those cases.
            if(string.IsNullOrEmpty( APIRequest.instance.userInfo?.info?.phone))            
                ShowUpdatePhoneNumbersPanel();
        }

        void ShowVersion()
        {
            _txtVersion.text = "Version: " + Application.version;
            int v;
            // The build code is appended only if it parses as an int. For example, version "1.2.0"
            // with code "45" gives "Version: 1.2.0-45"; a non-numeric code leaves "Version:
            // 1.2.0".
            if (!string.IsNullOrEmpty(AppConfig.GetInstance().bundleVersionCode) &&
            int.TryParse(AppConfig.GetInstance().bundleVersionCode, out v))
                _txtVersion.text += "-" + v;
        }

        void ShowSub()
        {
            // The default is "0", so subtitles are off until the toggle is used.
            _isSub = PlayerPrefs.GetString("Sub_UnSub", "0") == "1";
            _subON.SetActive(_isSub);
        }

        public void OnClickInfoAccount()
        {
            WaitingCycle.WaitingForResponse(null);
            TaskUtil.Delay(this, () =>
            {
                WaitingCycle.HideCycle();
                // A fresh object replaces the previous one on each open, so values come from the
                // last fetched userInfo. userInfo and info must be non-null by the time this
                // delayed action runs.
                UserInfomation userInfomation = new UserInfomation();
                userInfomation._name = APIRequest.instance.userInfo.info.full_name;
                userInfomation._phone = APIRequest.instance.userInfo.info.phone;
                userInfomation._username = APIRequest.instance.userInfo.info.username;
                userInfomation._password = APIRequest.instance.userInfo.info.password;
                userInfomation._email = APIRequest.instance.userInfo.info.email;
                userInfomation._address = APIRequest.instance.userInfo.info.address;

                DataManager.Instance._userInfomation = userInfomation;

                _panelInfoAccount.SetActive(true);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClickManagerDevice()
        {
            devicesController.InitPanel();
        }

        #region Language

        public void OnClickLanguage()
        {
            this.PostEvent(EventID.HOME_ACCOUNT_SHOW_LANGUAGE);
        }
        #endregion

        #region SubTitle
        public void OnClickSubTitle()
        {
            // The in-memory flag and the PlayerPrefs value are flipped together so ShowSub reads
            // the same state next time.
            _isSub = !_isSub;

            if (_isSub)
            {
                PlayerPrefs.SetString("Sub_UnSub", "1");
            }
            else
            {
                PlayerPrefs.SetString("Sub_UnSub", "0");
            }
            _subON.SetActive(_isSub);
        }
        #endregion

        public void OnClickRateApp()
        {
            Define.RateApp();
        }

        public void OnClickShareApp()
        {
            Define.ShareApp();
        }

        public void OnClickAboutCompany()
        {
            Define.AboutJalnenix();
        }

        public void OnClickLogOut()
        {
            this.PostEvent(EventID.HOME_ACCOUNT_LOGOUT);
        }
        #region Edit Phone
        /// <summary>
        /// Passes the flag to the phone controller before starting its panel; CheckUpdatePhone and
        /// HomeAccountInfo both use the default of false.
        /// </summary>
        public void ShowUpdatePhoneNumbersPanel(bool isDirectGetOTP = false)
        {
            _updatePhone.GetOTPDirectly(isDirectGetOTP);
            _updatePhone.StartPanel();
        }
        #endregion

        public void OnClickBack()
        {
            Destroy(gameObject);
        }
    }

}
