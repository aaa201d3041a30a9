/*
 * Shows the signed-in user's profile from DataManager.Instance._userInfomation and lets each field
 * be edited in a shared info panel or a separate password panel. _stamp records the field being
 * edited (0 name, 2 username, 3 email, 4 address, 5 password). It chooses the title and input
 * setup, the field that confirm writes, and the panel that shows a server error. Confirming writes
 * the new value into the shared user data, then SaveData sends every field plus _stamp to
 * APIRequest.ApiUpdateUserInfo. On success the panel closes and InitData refreshes the labels.
 * Phone editing is handed to the parent HomeAccountSetupAccount.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

namespace IxtaNix
{
    public class HomeAccountInfo : MonoBehaviour
    {
        [SerializeField] TMP_Text _txtName, _txtPhone;
        [SerializeField] TMP_Text _txtUserName, _txtPassword;
        [SerializeField] TMP_Text _txtEmail, _txtAddress;

        [Header("Edit Info")]
        [SerializeField] GameObject _panelEditInfo;
        [SerializeField] TMP_Text _titleInfo, _errorTextInfo;
        [SerializeField] TMP_InputField _ipfResultInfo;
        /// <summary>
        /// Stays -1 until a field is opened; after that it keeps the last opened field's code until
        /// another one is opened.
        /// </summary>
        int _stamp = -1;

        [Header("Edit Password")]
        [SerializeField] GameObject _panelEditPassword;
        [SerializeField] TMP_Text _errorTextPassword;
        [SerializeField] TMP_InputField _ipfResultPassword;

        /// <summary>
        /// Found with GetComponentInParent in Awake, so this panel has to sit under a
        /// HomeAccountSetupAccount for OnClickPhone to work; it is used only for phone editing.
        /// </summary>
        HomeAccountSetupAccount mainController;

        private void Awake()
        {
            mainController = GetComponentInParent<HomeAccountSetupAccount>();
        }

        void Start()
        {
            InitData();
        }

        
        public void InitData()
        {
            _txtName.text = DataManager.Instance._userInfomation._name;
            _txtPhone.text = DataManager.Instance._userInfomation._phone;
            _txtUserName.text = DataManager.Instance._userInfomation._username;
            // The password itself is never displayed: a non-empty value shows six asterisks, and a
            // null or empty one leaves the label with null text.
            _txtPassword.text = string.IsNullOrEmpty(DataManager.Instance._userInfomation._password) ? null : "******";
            _txtEmail.text = DataManager.Instance._userInfomation._email;
            _txtAddress.text = DataManager.Instance._userInfomation._address;
        }

        // --------------------------- INFO ---------------------------

        #region Edit Info
        public void OnClickName()
        {
            // No code 1 is used in this class, because phone edits go through mainController
            // instead of the shared info panel.
            OpenEditInfo(0);
        }

        #region Edit Phone
        public void OnClickPhone() => mainController.ShowUpdatePhoneNumbersPanel();
        #endregion

        public void OnClickUserName()
        {
            OpenEditInfo(2);
        }

        public void OnClickPassword()
        {
            // Password uses code 5 and its own panel instead of OpenEditInfo, so ShowTitleInfo and
            // the info-panel switch cases never see 5.
            _stamp = 5;
            OpenEditPassword();
        }

        public void OnClickEmail()
        {
            OpenEditInfo(3);
        }

        public void OnClickAddress()
        {
            OpenEditInfo(4);
        }

        void OpenEditInfo(int _type)
        {
            // The code has to be stored before the panel opens, because OnClickConfirmEditInfo and
            // the SaveData error branch read _stamp later.
            _stamp = _type;
            ShowTitleInfo(_type);
            _panelEditInfo.SetActive(true);
        }

        /// <summary>
        /// Fills the title, placeholder and current value for the given field code and adjusts the
        /// shared input field; an unknown code leaves the title and value as empty strings.
        /// </summary>
        void ShowTitleInfo(int _type)
        {
            string _title = "";
            string _resultText = "";
            switch (_type)
            {
                case 0:
                    _title = LeanLocalization.GetTranslationText("user/fullname");
                    _resultText = DataManager.Instance._userInfomation._name;
                    _ipfResultInfo.characterLimit = 255;
                    _ipfResultInfo.contentType = TMP_InputField.ContentType.Name;
                    _ipfResultInfo.lineType = TMP_InputField.LineType.SingleLine;
                    _ipfResultInfo.inputType = TMP_InputField.InputType.Standard;
                    _ipfResultInfo.keyboardType = TouchScreenKeyboardType.ASCIICapable;
                    _ipfResultInfo.characterValidation = TMP_InputField.CharacterValidation.Name;
                    break;
                case 2:
                    _title = LeanLocalization.GetTranslationText("user/username");
                    _resultText = DataManager.Instance._userInfomation._username;
                    _ipfResultInfo.contentType = TMP_InputField.ContentType.Alphanumeric;
                    _ipfResultInfo.characterLimit = 255;
                    break;
                case 3:
                    _title = LeanLocalization.GetTranslationText("user/email");
                    _resultText = DataManager.Instance._userInfomation._email;
                    _ipfResultInfo.contentType = TMP_InputField.ContentType.Standard;
                    _ipfResultInfo.characterLimit = 255;
                    break;
                case 4:
                    _title = LeanLocalization.GetTranslationText("user/address");
                    _resultText = DataManager.Instance._userInfomation._address;
                    _ipfResultInfo.characterLimit = 255;
                    _ipfResultInfo.contentType = TMP_InputField.ContentType.Name;
                    _ipfResultInfo.lineType = TMP_InputField.LineType.SingleLine;
                    _ipfResultInfo.inputType = TMP_InputField.InputType.Standard;
                    _ipfResultInfo.keyboardType = TouchScreenKeyboardType.ASCIICapable;
                    _ipfResultInfo.characterValidation = TMP_InputField.CharacterValidation.None;
                    break;
                default:
                    break;
            }
            _titleInfo.text = _title;
            // The placeholder repeats the title; this assumes the placeholder object carries a
            // TMP_Text component.
            _ipfResultInfo.placeholder.GetComponent<TMP_Text>().text = _title;
            _ipfResultInfo.text = _resultText;
            // Hides any error left over from an earlier failed save whenever the panel is
            // reopened.
            _errorTextInfo.gameObject.SetActive(false);
        }

        public void OnClickConfirmEditInfo()
        {
            // Input is trimmed before it is stored, so "  Ann " becomes "Ann" and whitespace-only
            // input becomes "". The value goes into the shared user data before the request. After
            // a failed save it stays there and the panel remains open with the error.
            string data = _ipfResultInfo.text.Trim();
            switch (_stamp)
            {
                case 0:
                    DataManager.Instance._userInfomation._name = data;
                    break;
                case 2:
                    DataManager.Instance._userInfomation._username = data;
                    break;
                case 3:
                    DataManager.Instance._userInfomation._email = data;
                    break;
                case 4:
                    DataManager.Instance._userInfomation._address = data;
                    break;
                default:
                    break;
            }
            SaveData(() =>
            {
                // The same close-and-refresh callback as the password confirm: _stamp decides
                // which panel closes, then InitData reloads every label from the saved data.
                if(_stamp != 5)
                {
                    OnClickBackEditInfo();
                }
                else
                {
                    OnClickBackEditPassword();
                }
                InitData();
            });
        }

        public void OnClickBackEditInfo()
        {
            _panelEditInfo.SetActive(false);
        }

        public void OnClickClearTextInfo()
        {
            _ipfResultInfo.text = string.Empty;
        }
        #endregion

        // --------------------------- PASSWORD ---------------------------

        #region Edit Password
        void OpenEditPassword()
        {
            _panelEditPassword.SetActive(true);
            _errorTextPassword.gameObject.SetActive(false);
        }

        public void OnClickConfirmEditPassword()
        {
            // The password is stored as typed, without the Trim applied to the info fields.
            DataManager.Instance._userInfomation._password = _ipfResultPassword.text;
            SaveData(() =>
            {
                if (_stamp != 5)
                {
                    OnClickBackEditInfo();
                }
                else
                {
                    OnClickBackEditPassword();
                }
                InitData();
            });
        }

        public void OnClickBackEditPassword()
        {
            _panelEditPassword.SetActive(false);
        }

        public void OnClickClearTextPassword()
        {
            _ipfResultPassword.text = string.Empty;
        }
        #endregion

        // --------------------------- SAVE DATA ---------------------------

        #region Save Data
        void SaveData(System.Action action)
        {
            // Each field is read back from the shared user data, and null or whitespace-only
            // values are sent as "". For example, an address of "   " goes to the server as an
            // empty string.
            string _fullName = string.IsNullOrWhiteSpace(DataManager.Instance._userInfomation._name)
                ? "" : DataManager.Instance._userInfomation._name;
            string _phone = string.IsNullOrWhiteSpace(DataManager.Instance._userInfomation._phone)
                ? "" : DataManager.Instance._userInfomation._phone;
            string _userName = string.IsNullOrWhiteSpace(DataManager.Instance._userInfomation._username)
                ? "" : DataManager.Instance._userInfomation._username;
            string _email = string.IsNullOrWhiteSpace(DataManager.Instance._userInfomation._email)
                ? "" : DataManager.Instance._userInfomation._email;
            string _address = string.IsNullOrWhiteSpace(DataManager.Instance._userInfomation._address)
                ? "" : DataManager.Instance._userInfomation._address;
            string _password = string.IsNullOrWhiteSpace(DataManager.Instance._userInfomation._password)
                ? "" : DataManager.Instance._userInfomation._password;

            // All six fields go in the order phone, full name, address, email, password, username,
            // with _stamp first. A true result runs the caller's action; a false result shows res2
            // as the error text.
            StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(_stamp, (bool res, string res2) =>
            {
                if (res)
                {
                    action?.Invoke();
                }
                else
                {
                    // Password failures (code 5) show in the password panel's error text; every
                    // other code shows in the info panel's error text.
                    if (_stamp != 5)
                    {
                        _errorTextInfo.text = res2;
                        _errorTextInfo.gameObject.SetActive(true);
                    }
                    else
                    {
                        _errorTextPassword.text = res2;
                        _errorTextPassword.gameObject.SetActive(true);
                    }
                }
            }, _phone, _fullName, _address, _email, _password, _userName));
        }

        #endregion
    }

}
