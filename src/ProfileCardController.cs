/*
 * A card showing a profile's avatar, name and optional age. Initialize starts the avatar download
 * and stores the edit callback, and OnEditButtonClicked invokes it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ProfileCardController : MonoBehaviour
{
    public Image avatarImage;
    public TMP_Text nameText;
    public TMP_Text ageText;
    System.Action EditProfile;

    public void Initialize(string avatarPath, string name,string age = null, System.Action editProfile = null)
    {
        StartCoroutine(GetImageFromURL(avatarPath, (res) =>
        {
            avatarImage.sprite = res;
        }));
        nameText.text = name;
        // A null or empty age hides the age text.
        if (string.IsNullOrEmpty(age) == false)
        {
            ageText.text = age;
            ageText.gameObject.SetActive(true);
        }
        else
        {
            ageText.gameObject.SetActive(false);
        }
        // A null editProfile keeps the callback stored earlier instead of clearing it.
        if (editProfile != null)
        {
            EditProfile = editProfile;
        }
    }

    public void OnEditButtonClicked()
    {
        EditProfile?.Invoke();
    }

    IEnumerator GetImageFromURL(string url, System.Action<Sprite> sprite)
    {
        UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);
        yield return uwr.SendWebRequest();
        // If the request fails, no sprite is passed on and the avatar stays unchanged.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Sprite createSprite = DownloadHandlerTexture.GetContent(uwr).ToSprite();
            sprite.Invoke(createSprite);
        }
        uwr.Dispose();
    }
}
