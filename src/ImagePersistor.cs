using System.IO;
using UnityEngine;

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
}
