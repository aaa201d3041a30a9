using System.IO;
using UnityEngine;

/// <summary>Images read from the extracted bundle assets under persistentDataPath/AB.</summary>
public static class ResourceUtility
{
    /// <summary>The sprite of the image file at AB/path, or null when it is not on disk.</summary>
    public static Sprite GetImageAssetsFromBundleAssets(string path)
    {
        var file = $"{Application.persistentDataPath}/{DataConfig.STRING_AB}/{path}";
        if (!File.Exists(file)) return null;
        var tex = new Texture2D(2, 2);
        tex.LoadImage(File.ReadAllBytes(file));
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }
}
