using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Copies, saves and wraps picked images (the profile avatar).
/// </summary>
public static class ImagePersistor
{
    /// <summary>
    /// A readable copy of the texture, so a picked image can be encoded and saved.
    /// </summary>
    public static Texture2D DuplicateTexture(Texture2D source)
    {
        Texture2D copy = new Texture2D(source.width, source.height);
        copy.SetPixels(source.GetPixels());
        copy.Apply();
        return copy;
    }

    public static void SaveTextureToFile(Texture2D texture, string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, texture.EncodeToPNG());
    }

    public static Sprite SpriteFromTexture(Texture2D texture)
    {
        return texture.ToSprite();
    }

    /// <summary>
    /// Downloads an image, keeps it at path (so the next time it is read from disk) and shows it
    /// in img. A failed download leaves img as it was.
    /// </summary>
    public static IEnumerator DownloadImage(string url, string path, UnityEngine.UI.Image img)
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
                yield break;
            Texture2D texture = DownloadHandlerTexture.GetContent(www);
            SaveTextureToFile(texture, path);
            if (img != null)
                img.sprite = texture.ToSprite();
        }
    }
}
