/*
 * Shows the signed-in user's first profile on a card and lets the user edit it. FillDataProfile
 * converts userInfo into APIRequest.instance.profileData, which EditCurrentProfile and Save both
 * read. The card's edit callback opens EditProfileForm. SaveProfile uploads the name, the
 * standardised birthday, the gender and any cached avatar file. Only when the response is
 * successful does it close the editor and refill the card from userInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditForm : MonoBehaviour
{
    public ShowProfileForm showListProfile;
    public EditProfileForm editProfile;

    private void Start()
    {
        FillDataProfile();
    }

    void FillDataProfile()
    {
        UserInfo passedData = APIRequest.instance.userInfo;
        // Takes index 0 of both users and access_token, so each must have at least one entry.
        APIRequest.instance.profileData = ConvertToDisplayData(passedData.users[0], passedData.access_token[0]);
        ProfileData data = APIRequest.instance.profileData;
        Debug.Log(APIRequest.instance.profileData);
        showListProfile.card.Initialize(data.avatarPath, data.name, AgeCalculator.GetYearNumbers(data.birthday),
            () => { EditCurrentProfile(); });
    }

    public void EditCurrentProfile()
    {
        editProfile.gameObject.SetActive(true);
        ProfileData data = APIRequest.instance.profileData;
        editProfile.Initialize(data.avatarPath, data.name, data.birthday, data.gender);
    }

    ProfileData ConvertToDisplayData(ProfileInfo info, Profile profile)
    {
        ProfileData data = new ProfileData();
        data.profileid = info.id.ToString();
        data.token = profile.token;
        data.avatarPath = info.avatar;
        data.name = info.profile_name;
        data.birthday = info.birthday;
        data.gender = info.gender;

        return data;
    }

    public void SaveProfile()
    {
        Save(() =>
        {
            Debug.Log("Save done and back!");
            BackFromEditProfile();
            FillDataProfile();
        });
    }

    void Save(System.Action action)
    {
        string newName = editProfile.nameProfileText.text.Trim();
        string birthday = AgeCalculator.ReturnStandardFormat(editProfile.birthdayText.text.Trim());
        int gender = editProfile.ReturnGenderValue();
        // The profile id is read from PlayerPrefs and defaults to -1.
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // A cached avatar is looked up as persistentDataPath/profileid.png; when that file is
        // absent, an empty byte array is uploaded.
        string tempUrl = string.Format("{0}/{1}.png", Application.persistentDataPath, APIRequest.instance.profileData.profileid);
        byte[] myData;
        if (System.IO.File.Exists(tempUrl))
        {
            byte[] file1 = System.IO.File.ReadAllBytes(tempUrl);
            // LoadImage replaces the 192x192 size with the image's own size; the texture is
            // re-encoded as PNG and then destroyed.
            Texture2D tex = new Texture2D(192, 192, TextureFormat.RGB24, false);
            tex.LoadImage(file1);
            tex.Apply();
            myData = tex.EncodeToPNG();
            Destroy(tex);
        }
        else
        {
            myData = new byte[0];
        }
        StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(newName, birthday, gender, myData, userId, token, (res, res2) =>
        {
            Debug.Log(res);
            Debug.Log(res2);
            if (res)
            {
                action?.Invoke();
            }
        }));

    }

    public void BackFromEditProfile()
    {
        // Initialize marks one gender button without clearing the others, so all marks are cleared
        // when closing.
        editProfile.SetOffAllGender();
        editProfile.gameObject.SetActive(false);
    }

    /// <summary>
    /// The back button first closes an open editor; otherwise it destroys the whole form.
    /// </summary>
    public void ProfileBack()
    {
        if (editProfile.gameObject.activeInHierarchy)
        {
            BackFromEditProfile();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
