/*
 * Validates the offline profile form as the user types. Any change to name, phone or grade
 * re-checks all three and toggles the create button, and phone changes can also show the phone
 * error. Selecting a field hides that error; listeners are added in Start and removed in
 * OnDestroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// UpdateProfileOffline dùng show UI UpdateProfile vs InputField dùng để nhập thông tin
/// </summary>
public class UpdateProfileOffline : MonoBehaviour
{
    /// <summary>
    /// Set from the combo box callback; until then GetStringGrade falls back to the combo box text.
    /// </summary>
    [HideInInspector]
    public string grade_string = "";

    public TMP_InputField fullName;
    public TMP_InputField inputPhone;
    public ComboBox gradeNum;
    public TMP_Text errorName;
    public TMP_Text errorPhone;
    public Button createProfile;

    private void Start()
    {
        this.fullName.onSelect.AddListener((string a) =>
        {
            HideAllErrorMessage();
        });

        this.fullName.onValueChanged.AddListener((string a) =>
        {
            ValidateAllInput();
        });

        this.inputPhone.onSelect.AddListener((string a) =>
        {
            HideAllErrorMessage();
        });

        this.inputPhone.onValueChanged.AddListener((string a) =>
        {
            // The phone error is only ever shown here, never hidden by validation; it clears when
            // a field is selected again.
            ValidatePhoneNumbers();
            ValidateAllInput();
        });

        this.gradeNum.OnSelectionChanged.AddListener((string a) =>
        {
            ValidateAllInput();
        });
    }

    public void ComboBoxChangedEvent(string text)
    {
        Debug.Log("ComboBox changed [" + text + "]");
        this.grade_string = text;
    }

    public string GetStringGrade() {
        if (string.IsNullOrEmpty(grade_string)) {
            return this.gradeNum.Text;
        }
        return grade_string;
    }

    public void ValidateAllInput()
    {
        // The button is interactable only when the name is non-empty, the phone has at least seven
        // characters and a grade text exists; a six-digit phone keeps it off.
        if (!string.IsNullOrEmpty(this.fullName.text)
            && !string.IsNullOrEmpty(this.inputPhone.text)
            && this.inputPhone.text.Length >= 7
            && !string.IsNullOrEmpty(this.gradeNum.Text))
        {
            createProfile.interactable = true;
        }
        else {
            createProfile.interactable = false;
        }
    }

    public void ValidatePhoneNumbers()
    {
        // Empty and too-short phones show the same error; a valid phone leaves the current state
        // as it is.
        if (string.IsNullOrEmpty(this.inputPhone.text))
        {
            errorPhone.gameObject.SetActive(true);
            return;
        }

        if (this.inputPhone.text.Length < 7)
        {
            errorPhone.gameObject.SetActive(true);
        }
    }

    public void HideAllErrorMessage()
    {
        errorPhone.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        this.fullName.onSelect.RemoveAllListeners();
        this.fullName.onValueChanged.RemoveAllListeners();
        this.fullName.onEndEdit.RemoveAllListeners();

        this.inputPhone.onSelect.RemoveAllListeners();
        this.inputPhone.onValueChanged.RemoveAllListeners();
        this.inputPhone.onEndEdit.RemoveAllListeners();

        this.gradeNum.OnSelectionChanged.RemoveAllListeners();
    }
}
