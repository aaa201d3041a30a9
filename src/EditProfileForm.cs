/*
 * An editing form for a profile. Initialize downloads the avatar into avatarImage and fills the
 * name and a reformatted birthday. Gender lives in the active state of the first child of each
 * groupBtn button: SetValueGenderOnClick marks one, SetOffAllGender clears all and
 * ReturnGenderValue reads them back. OnAvatarClicked requests storage permissions, lets the user
 * pick a gallery image, saves a copy under a temp path for the current profile and shows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using TMPro;

public class EditProfileForm : MonoBehaviour
{
    public Image avatarImage;
    public InputField nameProfileText;
    public InputField birthdayText;
    public List<Button> groupBtn;
    public TMP_Text error;

    #region feature
    public void Initialize(string avatarPath, string name, string birthday, int gender)
    {
        StartCoroutine(GetImageFromURL(avatarPath, (res) =>
        {
            avatarImage.sprite = res;
        }));
        nameProfileText.text = name;
        birthdayText.text = AgeCalculator.TransToNewFormat(birthday);
        // A gender of 1 marks button 1, and any other value marks button 0, so groupBtn needs at
        // least two buttons.
        groupBtn[FromBoolToInt(gender)].transform.GetChild(0).gameObject.SetActive(true);
    }

    int FromBoolToInt(int input)
    {
        if (input == 1)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 only when the first marked button is index 0. Any other marked index, or no mark
    /// at all, gives 1.
    /// </summary>
    public int ReturnGenderValue()
    {
        for (int i = 0; i < groupBtn.Count; i++)
        {
            if (groupBtn[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                if (i == 0)
                {
                    return 0;
                }
                return 1;
            }
        }
        return 1;
    }

    public void SetValueGenderOnClick(int index)
    {
        for (int i = 0; i < groupBtn.Count; i++)
        {
            if (i == index)
            {
                groupBtn[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                groupBtn[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void SetOffAllGender()
    {
        for (int i = 0; i < groupBtn.Count; i++)
        {
            groupBtn[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    #endregion feature
    /// <summary>
    /// If the request fails, the callback is never called and the current sprite stays.
    /// </summary>
    IEnumerator GetImageFromURL(string url,System.Action<Sprite> sprite)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        DownloadHandlerTexture texD = new DownloadHandlerTexture(false);
        uwr.downloadHandler = texD;
        yield return uwr.SendWebRequest();
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Texture2D t = texD.texture;
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite outSprite = Sprite.Create(t,new Rect(0,0,t.width,t.height), Vector2.one / 2);
            sprite.Invoke(outSprite);
        }
        uwr.Dispose();
    }

    public void OnAvatarClicked()
    {
        PickImageFromGallery(1024);
    }

    void PickImageFromGallery(int maxSize)
    {
        AndroidRuntimePermissions.Permission[] requestResults = AndroidRuntimePermissions.RequestPermissions("android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE");
       
        // The results follow the order of the requested permissions, and both must be granted
        // before the gallery opens.
        if (requestResults[0] == AndroidRuntimePermissions.Permission.Granted && requestResults[1] == AndroidRuntimePermissions.Permission.Granted)
        {
            Debug.Log("We have all the permissions!");
            NativeGallery.Permission permission = NativeGallery.GetImageFromGallery((path) =>
            {
                Debug.Log("Image path: " + path);
                if (path != null)
                {
                    // Create Texture from selected image
                    Texture2D texture = NativeGallery.LoadImageAtPath(path, maxSize, true,true,false);
                    if (texture == null)
                    {
                        Debug.Log("Couldn't load texture from " + path);
                        return;
                    }
                    // The copy is what gets saved and displayed. The image was loaded capped at
                    // maxSize, which is 1024 from OnAvatarClicked.
                    Texture2D newTexture = ImagePersistor.DuplicateTexture(texture);
                    // The temp path is keyed by profileData.profileid, so profileData must already
                    // be filled.
                    string imgPath = LocalPathUtils.GetTempImagePathForProfile(APIRequest.instance.profileData.profileid);
                    ImagePersistor.SaveTextureToFile(newTexture, imgPath);
                    
                    Sprite img = ImagePersistor.SpriteFromTexture(newTexture);
                    avatarImage.sprite = img;
                }
            }, "", "image/png");

            Debug.Log("Permission result: " + permission);
        }
        else
        {
            Debug.Log("Some permission(s) are not granted...");
        }
    }
}
