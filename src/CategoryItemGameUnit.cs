/*
 * List entry for a game in a category. On `Start` it shows the thumbnail from the cache, or
 * downloads it as a texture and saves it. A click checks the free user's daily game allowance
 * before passing the game id and platform id to `LoadCategoryItem`.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI.ProceduralImage;

public class CategoryItemGameUnit : MonoBehaviour
{
    public int categoryId = -1;
    public int ctgType = -1;    //mean:  1 -> videos, 2 -> story, 3 -> markEnglish categories
    public int id = -1;
    public int platform_Id = -1;
    public string urlImg = "";
    public string gameName = "";

    public ProceduralImage thumb;
    public TMP_Text title;

    private void Start()
    {
        StartDownloadResources(urlImg);
    }

    public void SetName(string _name)
    {
        if (!string.IsNullOrEmpty(_name))
        {
            gameName = _name;
            title.text = gameName;
        }
    }

    /// <summary>
    /// Same cache rules as `CategoryItem`, except that file names end in "ab". Read errors on a
    /// cached file are only logged, and the thumbnail stays unchanged.
    /// </summary>
    private void StartDownloadResources(string urlPart)
    {
        if (!string.IsNullOrEmpty(urlPart) && id != -1)
        {
            string requestURL = LocalPathUtils.domain + urlPart;    //domain + urlPart
            string savedPathForResourceFile = Application.persistentDataPath + (urlPart);
            string itemFilePath = CheckAndSetFileName(urlPart);
            if (!string.IsNullOrEmpty(itemFilePath))
            {
                savedPathForResourceFile = Application.persistentDataPath + itemFilePath;
            }

            if (!File.Exists(savedPathForResourceFile))
            {
                StartCoroutine(SaveResourceFile(requestURL, savedPathForResourceFile));
            }
            else
            {
                try
                {
                    LoadImageLocal(savedPathForResourceFile);
                }
                catch (System.Exception)
                {
                    Debug.Log("Load image local failed: " + savedPathForResourceFile);
                }
                
            }
        }
    }
    /// <summary>
    /// Builds the sprite from the downloaded texture and writes it to the cache as PNG bytes,
    /// whatever the file's extension. Failures are only logged and leave nothing on disk.
    /// </summary>
    private IEnumerator SaveResourceFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
        {
            yield return www.SendWebRequest();

            if (!www.isDone || www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Texture myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                Sprite s = Sprite.Create(myTexture as Texture2D, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), Vector2.one / 2f);
                Define.SaveImage(localPath, (myTexture as Texture2D).EncodeToPNG());
                thumb.sprite = s;
            }
        }
    }

    private void LoadImageLocal(string localPath)
    {
        if (File.Exists(localPath))
        {
            Texture2D texture = new Texture2D(8, 8);
            // A file that does not decode leaves the thumbnail unchanged; `true` frees the
            // texture's CPU copy after upload.
            if (texture.LoadImage(File.ReadAllBytes(localPath), true))
            {
                Sprite s = Sprite.Create(texture, new Rect(0.0f, 0, texture.width, texture.height), Vector2.zero, 1);
                thumb.sprite = s;
            }                
        }        
    }
    /// <summary>
    /// The "ab" suffix keeps this cache file apart from `CategoryItem`'s file for the same URL and
    /// id. For example, "/img/a.png" with id 7 becomes "/img/7ab.png".
    /// </summary>
    private string CheckAndSetFileName(string path)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + "ab.png";
        }
        else if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + "ab.jpg";
        }
        else
        {
            return "";
        }
    }
    /// <summary>
    /// Free users with no games left today get the out-of-free panel and nothing is loaded;
    /// everyone else stores the selection, logs it and loads the game.
    /// </summary>
    public void OnClickItemGame()
    {
        if (Define.isUserFree() && DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay == 0)
        {
            FindObjectOfType<CategoryManager>().ShowPanelOutOfFreeCategory();
            return;
        }

        DataManager.Instance.jalnenixCategoryConfig.idGameSelected = id;
        UsingFirebaseAnalytic.instance.JalnenixCategoryPlayGame();
        ((LoadCategoryItem)FindObjectOfType(typeof(LoadCategoryItem))).LoadItem(id, platform_Id);
    }
}
