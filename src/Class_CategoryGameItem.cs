/*
 * Shows one game entry in a category grid: its name, and a thumbnail read from a disk cache under
 * the persistent data path or downloaded into that cache. Init stores the data and activates the
 * object, and the filling happens in OnEnable, so the item must be inactive when Init runs or its
 * content is not refreshed. OnDisable clears the text, sprite and data, so a pooled item carries
 * nothing over to its next use. A click hands the game id to the parent CategoriesManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;


public class Class_CategoryGameItem : MonoBehaviour
{
    [SerializeField] private TMP_Text nameGame;
    private CategoryChildItem currentData;
    public void Init(CategoryChildItem itemData)
    {
        if (itemData != null)
        {
            currentData = itemData;
            gameObject.SetActive(true);
        }

    }
    private void OnEnable()
    {
        if (currentData != null)
        {
            nameGame.text = currentData.name;
            GetThumb();
        }
    }

    private void OnDisable()
    {
        nameGame.text = null;
        GetComponent<ProceduralImage>().sprite = null;
        currentData = null;
    }
    private void GetThumb()
    {
        // The remote URL keeps the server path, while CheckAndSetFileName may rewrite the cache
        // file name to include the id, so entries that share a path but differ in id get separate
        // files.
        string url = LocalPathUtils.domain + currentData.thumbnailPath;
        string localPath = Application.persistentDataPath + currentData.thumbnailPath;
        string resultName = CheckAndSetFileName(currentData.thumbnailPath, currentData.id);
        if (!string.IsNullOrEmpty(resultName))
        {
            localPath = Application.persistentDataPath + resultName;
        }
        if (File.Exists(localPath))
        {
            // LoadImage resizes the texture to the decoded image, and passing true marks it
            // non-readable after upload.
            Texture2D tex2d = new Texture2D(1, 1); // Width and height are replaced with data from PNG image
            tex2d.LoadImage(File.ReadAllBytes(localPath), true);
            GetComponent<ProceduralImage>().sprite = tex2d.ToSprite();
        }
        else
        {
            // The download runs as a coroutine on this item, so deactivating the item stops it.
            DownloadImage(url, localPath, gameObject);
        }
    }
    private void DownloadImage(string url, string savePath, GameObject target)
    {
        StartCoroutine(SaveResourceFile(url, savePath, target));
    }
    private IEnumerator SaveResourceFile(string url, string localPath, GameObject target)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // DownloadHandlerFile streams to a temporary file that is moved to localPath only after
            // a successful request, so the texture is read back from disk only then.
            string tempPath = localPath + ".part";
            www.disposeDownloadHandlerOnDispose = true;
            www.downloadHandler = new DownloadHandlerFile(tempPath) { removeFileOnAbort = true };
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                if (File.Exists(tempPath)) File.Delete(tempPath);
            }
            else
            {
                File.Copy(tempPath, localPath, true);
                File.Delete(tempPath);
                Texture2D tex2d = new Texture2D(1, 1); // Width and height are replaced with data from PNG image
                tex2d.LoadImage(File.ReadAllBytes(localPath), true);
                target.GetComponent<ProceduralImage>().sprite = tex2d.ToSprite();
            }

        }
    }

    /// <summary>
    /// Builds a cache name from the path with the id added next to the .png or .jpg suffix. Any
    /// other extension returns an empty string, and GetThumb then keeps the unmodified path.
    /// </summary>
    private string CheckAndSetFileName(string path, int id)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + ".png";
        }
        if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id.ToString() + ".jpg";
        }
        return "";
    }

    public void OnClickAGame()
    {
        // Ids of zero or less are ignored; the static openDirectly is set just before the manager
        // call.
        if (currentData != null && currentData.id > 0)
        {
            CategoriesManager.openDirectly = Open_Category.GAME;
            GetComponentInParent<CategoriesManager>()?.LoadGameData(currentData.id);
        }
    }

}
