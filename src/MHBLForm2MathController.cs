/*
 * A reduced parent-verification popup with no remote config, age range check at entry or
 * analytics. It always opens at the parent/student choice and sends the parent and student
 * requests with no VIP or flash-sale condition. Closing deactivates the object instead of
 * destroying it, so Awake stores the starting scale and OnEnable restores it, which undoes the
 * zero scale ChooseStudent sets. ChooseNumber and DeleteNumber fill and clear the textAges slots,
 * and once all are full the confirm panel appears after 0.5 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MHBLForm2MathController : MonoBehaviour
{
    [SerializeField] GameObject TypeUser;
    [SerializeField] GameObject ParentAge;
    [SerializeField] GameObject AgeConfirm;
    [SerializeField] GameObject PopupSuccess;
    [SerializeField] GameObject BlockInput;
    [SerializeField] GameObject BtnBack;

    [SerializeField] List<Text> textAges;
    [SerializeField] Text textAgeConfirm;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip typeUserClip;
    [SerializeField] private AudioClip yearParentClip;
    [SerializeField] private AudioClip confirmYearClip;

    string ageInput;
    int numInput;
    /// <summary>
    /// Scale read in Awake, put back on each OnEnable and after a failed student request.
    /// </summary>
    Vector3 formScale;

    private void Awake()
    {
        formScale = this.transform.localScale;
    }

    private void OnEnable()
    {
        this.transform.localScale = formScale;
        PopupSuccess.SetActive(false);

        // Each enable restarts at the first step; numInput and the slots are cleared only when
        // ChooseParent opens year entry.
        NavigateStep(true, false, false, false);
    }

    private void NavigateStep(bool isOpenTypeUser, bool isOpenParentAge, bool isOpenAgeConfirm, bool isOpenV2)
    {
        TypeUser.SetActive(isOpenTypeUser);
        if (isOpenTypeUser) PlaySE(typeUserClip);
        ParentAge.SetActive(isOpenParentAge);

        // Only ChooseParent passes isOpenV2, so ChangeAge and the confirm step keep the typed
        // digits.
        if (isOpenParentAge && isOpenV2)
        {
            numInput = 0;
            for(int i = 0; i < textAges.Count; i++)
            {
                textAges[i].text = string.Empty;
            }
            PlaySE(yearParentClip);
        }

        AgeConfirm.SetActive(isOpenAgeConfirm);
        if (isOpenAgeConfirm) PlaySE(confirmYearClip);
    }

    private void PlaySE(AudioClip clipPlay)
    {
        if(audioSource != null && clipPlay != null)
        {
            audioSource.clip = clipPlay;
            audioSource.Play();
        }
            
    }

    //Parent door
    public void ChooseParent()
    {
        NavigateStep(false, true, false, true);

        string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(nameRegister, phoneRegister, addressRegister, "1", "", "", "1", idUser.ToString(), tokenUser, "", "", "", "", "yes", UploadSucessParentCallBack));
    }

    void UploadSucessParentCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("success upload");
        }
    }

    //Student door
    public void ChooseStudent()
    {
        NavigateStep(true, false, false, false);

        string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(nameRegister, phoneRegister, addressRegister, "1", "", "", "1", idUser.ToString(), tokenUser, "", "", "", "", "no", UploadSucessStudentCallBack));
        // Hides the form while the request runs; success deactivates it and failure restores the
        // stored scale.
        this.transform.localScale = Vector3.zero;
    }

    void UploadSucessStudentCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.transform.localScale = formScale;
        }
    }

    //Close form
    public void CloseForm()
    {

        NavigateStep(true, false, false, false);
        // SetActive(false) keeps the object, so the next enable starts over through OnEnable.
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
    //Back Type User

    public void BackToTypeUser()
    {
        NavigateStep(true, false, false, false);

    }

    //input number
    public void DeleteNumber()
    {
        // Example with four slots and numInput 4: it becomes 3 and only slot 3 is cleared.
        numInput--;
        numInput = (numInput < 0) ? 0 : numInput;
        for (int i = 0; i < textAges.Count; i++)
        {
            if (i > numInput - 1)
            {
                textAges[i].text = string.Empty;
            }
        }
    }

    public void ChooseNumber(int number)
    {
        // Full slots block input until DeleteNumber; after ChangeAge they are still full.
        if (numInput >= textAges.Count) return;
        numInput++;
        textAges[numInput - 1].text = number.ToString();

        if (numInput == textAges.Count)
        {
            string ageComplete = string.Empty;
            for (int i = 0; i < textAges.Count; i++)
            {
                ageComplete += textAges[i].text.ToString();
            }
            this.ageInput = ageComplete;
            // Blocks taps during the 0.5 s wait before the confirm panel appears.
            BlockInput.SetActive(true);

                TaskUtil.Delay(this, () =>
                {
                    ShowAgeConfirm(ageComplete);
                    NavigateStep(false, true, true, false);
                    BlockInput.SetActive(false);
                }, 0.5f);
        }
    }

    private void ShowAgeConfirm(string age)
    {
        textAgeConfirm.text = "Bạn sinh năm " + age + " phải không ?";
    }

    //confirm age
    public void ConfirmAge()
    {
        // Only birth years 1950 to 2000 inclusive send the registration, behind the waiting
        // spinner; any other year shows PopupSuccess at once.
        int age = int.Parse(ageInput);
        if (age >= 1950 && age <= 2000)
        {
            WaitingCycle.WaitingForResponse();

            string nameRegister = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string phoneRegister = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string addressRegister = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
            int idUser = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string tokenUser = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            DataManager.Instance.SendRegisterApiBuyPackageV2(nameRegister, phoneRegister, addressRegister, age, idUser.ToString(), tokenUser, UploadSucessCallBack);
        }
        else
        {
            NavigateStep(false, false, false, false);
            WaitingCycle.HideCycle();
            PopupSuccess.SetActive(true);
        }
    }

    /// <summary>
    /// The spinner is hidden in both outcomes; on failure the confirm panel stays showing.
    /// </summary>
    void UploadSucessCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            NavigateStep(false, false, false, false);
            PopupSuccess.SetActive(true);
        }
        WaitingCycle.HideCycle();
    }

    //Change age
    public void ChangeAge()
    {
        // Reopens year entry with the digits kept, hiding the confirm panel.
        NavigateStep(false, true, false, false);
    }
}
