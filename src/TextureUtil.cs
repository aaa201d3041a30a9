/*
 * Extension methods on Texture2D: premultiplying colour by alpha in place, and wrapping the whole
 * texture as a centred sprite.
 */
using UnityEngine;

public static class TextureUtil
{
    public static Texture2D PremultiplyAlpha(this Texture2D texture)
    {
        // GetPixels needs a readable texture. The result is written back with SetPixels, but Apply
        // is not called, so the GPU copy updates only when the caller applies it.
        Color[] pixels = texture.GetPixels();

        for (int pixelIndex = 0; pixelIndex < pixels.Length; pixelIndex++)
        {
            pixels[pixelIndex] = Premultiply(pixels[pixelIndex]);
        }
        texture.SetPixels(pixels);
        return texture;
    }

    /// <summary>
    /// A sprite over the whole texture, pivot at the centre.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one / 2f);
    }

    static Color Premultiply(Color color)
    {
        return new Color(color.r * color.a, color.g * color.a, color.b * color.a, color.a);
    }
}
