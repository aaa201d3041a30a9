/*
 * Backs the language picker. On Start it switches on the VN or EN toggle, based on the saved
 * choice or, if nothing is saved yet, on the server config. SetCurrentLanguage stores a pending
 * language name in a static field shared by every instance. SetLanguageByString applies that name
 * to Lean Localization, saves the result to FileBasedPrefs, resets the subtitle preference to off
 * and closes the picker.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{
    public class LanguageController : MonoBehaviour
    {
        private static string currentLanguage = "";
        [SerializeField] private Toggle toggle_VN;
        [SerializeField] private Toggle toggle_EN;

        void Start()
        {
            SetBeginLanguage();
        }
        public void SetCurrentLanguage(string language)
        {
            currentLanguage = language;
        }
        public void SetLanguageByString()
        {
            // The comparison ignores case, so "english" against "English" counts as unchanged and
            // no assignment happens.
            if (!currentLanguage.ToLower().Equals(LeanLocalization.CurrentLanguage.ToLower()))
            {
                LeanLocalization.CurrentLanguage = currentLanguage;
            }
            // What gets saved is the language Lean Localization reports after the assignment, not
            // the raw pending string.
            FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, LeanLocalization.CurrentLanguage);
            PlayerPrefs.SetString("Sub_UnSub", "0");
            Destroy(gameObject);
        }

        public void SetBeginLanguage()
        {
            // With no saved choice, a config enable value of exactly 1 selects Vietnamese and any
            // other value selects English. A saved language that is neither name also falls back
            // to the English toggle.
            if (string.IsNullOrEmpty(FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, "")))
            {
                if (APIRequest.instance.dataConfig.data.enable == 1)
                {
                    toggle_VN.isOn = true;
                }
                else
                {
                    toggle_EN.isOn = true;
                }
            }
            else
            {
                switch (LeanLocalization.CurrentLanguage)
                {
                    case "Vietnamese":
                        toggle_VN.isOn = true;
                        break;
                    case "English":
                        toggle_EN.isOn = true;
                        break;
                    default:
                        toggle_EN.isOn = true;
                        break;
                }
            }
        }
    }

}
