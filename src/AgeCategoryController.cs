/*
 * Handles the age-group step: the chosen age updates the option visuals, is stored locally and is
 * uploaded with the profile id and phone. On success the user is sent to the home scene; analytics
 * events are logged on view and on each choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgeCategoryController : MonoBehaviour
{
    public Sprite BackgroundSelect;
    public Sprite BackgroundUnSelect;
    
    public PhoneForm Phone;

    public List<AgeCategory> ageCategories;
    /// <summary>
    /// Set by SelectAge so the success callback can report which age was registered;
    /// SetBefore2016Year does not set it.
    /// </summary>
    private string ageRegistered = string.Empty;

    private void OnEnable()
    {
        UsingFirebaseAnalytic.instance.TrackingL1_ChooseAgeView();
    }

    public void SelectAge(int age)
    {
        UsingFirebaseAnalytic.instance.TrackingL1_OnChooseAge();
        
        // Every option is visited, so the matching one is highlighted and all others cleared; if
        // two options share the age, each match starts its own upload.
        for (int i = 0; i < this.ageCategories.Count; i++)
        {
            if (this.ageCategories[i].age == age)
            {
                this.ageRegistered = age.ToString();
                this.ageCategories[i].SelectAge();
                WaitingCycle.WaitingForResponse();
                SaveAgeCategory(age.ToString());
            }
            else
            {
                this.ageCategories[i].UnSelectAge();
            }
        }

       
    }

    public void SetBefore2016Year() {
        WaitingCycle.WaitingForResponse();
        SaveAgeCategory("<2016");
    }

    //save user's age group
    private void SaveAgeCategory(string age)
    {
        // Stored locally before the request, so the value stays saved even when the upload fails.
        PlayerPrefs.SetString(DataInfo.YEAR_OF_USER, age.ToString());

        var id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID).ToString();
        var phone = this.Phone.GetPhone();
        
        WaitingCycle.WaitingForResponse();
        StartCoroutine(APIRequest.instance.ApiAgeCategory(id, phone, age, OnUploadAgeSuccessCallBack));
    }

    private void OnUploadAgeSuccessCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            var phone = this.Phone.GetPhone();
            UsingFirebaseAnalytic.instance.JalnenixAgeRegister(this.ageRegistered, phone);

            RegisterLoginController registerLoginController = FindObjectOfType<RegisterLoginController>();
            registerLoginController?.GoToHomeScene();
            return;
        }

        Debug.Log("Upload failed");
    }
}
