/*
 * A username and password login form. Start wires both fields so the login button turns green and
 * becomes usable only while both are non-empty. It also wires the show and hide password buttons
 * so pressing one hides it and shows the others. Login strips whitespace, checks the connection
 * and input format, and calls the API. Result 0 shows an error for 3 seconds; any other result
 * loads home.
 */
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace IxtaNix
{
    public class OnboardingLoginByAccount : MonoBehaviour
    {
        OnboardingController mainController;
        OnboardingLogin loginPanelController;
        [SerializeField] TMP_InputField _ipfUsername;
        [SerializeField] TMP_InputField _ipfPassword;
        [SerializeField] Button _loginBtn;
        [SerializeField] GameObject _error;
        [SerializeField] List<Button> showHidePassword;

        [SerializeField] Sprite grayColor;
        [SerializeField] Sprite greenColor;

        void Awake()
        {
            mainController = GetComponentInParent<OnboardingController>();
            loginPanelController = GetComponentInParent<OnboardingLogin>();
        }

        private void Start()
        {
            _ipfUsername.onValueChanged.AddListener((string a) =>
            {
                CheckInputFields();
            });
            _ipfPassword.onValueChanged.AddListener((string a) =>
            {
                CheckInputFields();
            });

            // Since C# 5, each loop pass captures its own btn, so every listener passes its own
            // button.
            foreach (var btn in showHidePassword)
            {
                btn.onClick.AddListener(() =>
                {
                    OnButtonClick(btn);
                });
            }
        }

        void CheckInputFields()
        {
            if (_ipfUsername.text.Length > 0 && _ipfPassword.text.Length > 0)
            {
                _loginBtn.image.sprite = greenColor;
                _loginBtn.interactable = true;
            }
            else
            {
                _loginBtn.image.sprite = grayColor;
                _loginBtn.interactable = false;
            }
        }

        /// <summary>
        /// With a show/hide pair, pressing one hides it and reveals the other, so the two
        /// alternate.
        /// </summary>
        private void OnButtonClick(Button clickedButton)
        {
            foreach (Button button in showHidePassword)
            {
                if (button == clickedButton)
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    button.gameObject.SetActive(true);
                }
            }
        }

        public void OnClickShowHidePass()
        {
            if (_ipfPassword.contentType == TMP_InputField.ContentType.Password)
            {
                _ipfPassword.contentType = TMP_InputField.ContentType.Standard;
            }
            else
            {
                _ipfPassword.contentType = TMP_InputField.ContentType.Password;
            }
            // ForceLabelUpdate redraws the text at once so the change between masked and plain
            // shows immediately.
            _ipfPassword.ForceLabelUpdate();
        }

        public void OnClickBack()
        {
            _ipfUsername.text = string.Empty;
            _ipfPassword.text = string.Empty;

            gameObject.SetActive(false);
        }

        string getUserName()
        {
            string userName = _ipfUsername.text;
            // Removes every whitespace character, not just the ends: " an na " becomes "anna".
            userName = string.Concat(userName.Where(c => !char.IsWhiteSpace(c)));
            return userName;
        }

        string getPassword()
        {
            // Only leading and trailing whitespace is removed from the password; inner spaces
            // stay.
            return _ipfPassword.text.Trim();
        }

        public void OnClickLogin()
        {
            string userName = getUserName();
            string password = getPassword();
            if (CheckInternetConnection.CheckConnectionNow())
            {
                if (DEFINE.ValidateInputText(userName) && DEFINE.ValidateInputText(password))
                {
                    WaitingCycle.WaitingForResponse(null);
                    StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(userName, password, LoginCallBack));
                }
                else
                {
                    ShowError(StringLibrary.INVALID_ACCOUNT_INFO);
                }
            }
            else
            {
                this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
            }
        }

        private void LoginCallBack(int result, string res2, string name, int errorCode)
        {
            switch (result)
            {
                case 0:
                    //login fail
                    WaitingCycle.HideCycle();
                    // Only the failure path hides the indicator; success leaves it showing while
                    // the home scene loads.
                    ShowError(res2);
                    break;
                case 1:
                    //login success -> goto home 
                    DEFINE.LoadScene(DEFINE.SCENE_HOME);
                    break;
                default:
                    //login success -> goto home 
                    DEFINE.LoadScene(DEFINE.SCENE_HOME);
                    break;
            }
        }

        public void OnClickForgotPassword()
        {
            // Forgot password sends the user to phone login on the parent panel, then closes this
            // form.
            loginPanelController?.OnClickByPhone();
            gameObject.SetActive(false);
        }

        void ShowError(string _errorMsg)
        {
            _error.SetActive(true);
            _error.GetComponent<TMP_Text>().text = _errorMsg;
            // The error text hides itself again 3 seconds later.
            TaskUtil.Delay(this, () =>
            {
                _error.SetActive(false);
            }, 3f);
        }

        public void CustomerCareCall()
        {
            Define.PhoneCall();
        }
    }
}
