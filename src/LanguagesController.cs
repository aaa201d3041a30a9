/*
 * Drives a language picker. On start it pre-selects one toggle, taken from a server config value
 * when no choice has been saved, or else from the active Lean Localization language, and in the
 * Indonesian case it hides the other rows. A caller stores the picked name through
 * SetCurrentLanguage, and SetLanguageByString then applies it, saves it, refreshes the sound and
 * account panels and destroys the picker.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class LanguagesController : MonoBehaviour {
    public enum Language {
        Vietnamese,
        English,
        Thai,
        Portuguese
    }

    public GameObject obj_VN, obj_EN, obj_TH, obj_BR, obj_ES, obj_IN;
    public Toggle toggle_VN, toggle_EN, toggle_TH, toggle_BR, toggle_ES, toggle_IN;

    /// <summary>
    /// Static, so the picked name outlives this object and is shared by every instance.
    /// </summary>
    static string currentLanguage = "";

    private void Start() {
        SetBeginLanguage();
    }

    public void SetCurrentLanguage(string language) {
        currentLanguage = language;
    }

    public void SetLanguageByString() {
        // The comparison ignores case, so "english" against "English" leaves the localization
        // untouched.
        if(!currentLanguage.ToLower().Equals(LeanLocalization.CurrentLanguage.ToLower()))
        {
            LeanLocalization.CurrentLanguage = currentLanguage;
        }

        UsingFirebaseAnalytic.instance.SaveLanguage(currentLanguage);
        // Saves the language the localization holds after the switch, under the same key
        // SetBeginLanguage reads to tell that a choice was made.
        FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE,LeanLocalization.CurrentLanguage);
        // Turning the sound object off and on again makes Unity run its OnDisable and OnEnable
        // before the music is changed.
        SoundManager.instance.gameObject.SetActive(false); SoundManager.instance.gameObject.SetActive(true); SoundManager.instance.ChangeMusicEn();

        PlayerPrefs.SetString("Sub_UnSub","0");
        UserConfigForm.instance.OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
        PanelAccountDetail.instance.InitText();

        // Destroyed last, after every dependent panel has been updated.
        Destroy(gameObject);
    }

    public void SetBeginLanguage() {
        // An empty saved value means no language has ever been confirmed.
        if (FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE,"").Equals("")) {

            switch(APIRequest.instance.dataConfig.data.enable) {
                case 1: {
                    toggle_VN.isOn = true;
                    break;
                }
                case 2: {
                    toggle_TH.isOn = true;
                    break;
                }
                // Value 6 hides every other language row, leaving only the Indonesian toggle.
                case 6:
                    obj_VN.SetActive(false);
                    obj_TH.SetActive(false);
                    obj_BR.SetActive(false);
                    obj_ES.SetActive(false);
                    obj_EN.SetActive(false);
                    toggle_IN.isOn = true;
                    break;
                // Any other value, including 0, falls back to English.
                default: {
                    toggle_EN.isOn = true;
                    break;
                }
            }
        } else {
            switch (LeanLocalization.CurrentLanguage) {
                case "Vietnamese":
                    toggle_VN.isOn = true;
                    break;
                case "English":
                    toggle_EN.isOn = true;
                    break;
                case "Thai":
                    toggle_TH.isOn = true;
                    break;
                case "Portuguese":
                    toggle_BR.isOn = true;
                    break;
                case "Spanish":
                    toggle_ES.isOn = true;
                    break;
                case "Indonesian":
                    obj_VN.SetActive(false);
                    obj_TH.SetActive(false);
                    obj_BR.SetActive(false);
                    obj_ES.SetActive(false);
                    obj_EN.SetActive(false);
                    toggle_IN.isOn = true;
                    break;
                // A language name not listed here also pre-selects English.
                default:
                    toggle_EN.isOn = true;
                    break;
            }
        }
    }

}
