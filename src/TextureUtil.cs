using UnityEngine;

public static class TextureUtil
{
    /// <summary>
    /// Multiplies each colour channel by alpha in place and returns the same texture. SetPixels
    /// does not upload to the GPU without Apply.
    /// </summary>
    public static Texture2D PremultiplyAlpha(this Texture2D texture)
    {
        Color[] pixels = texture.GetPixels();

        for (int pixelIndex = 0; pixelIndex < pixels.Length; pixelIndex++)
        {
            pixels[pixelIndex] = Premultiply(pixels[pixelIndex]);
        }
        texture.SetPixels(pixels);
        return texture;
    }

    static Color Premultiply(Color color)
    {
        // Example: (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5).
        return new Color(color.r * color.a, color.g * color.a, color.b * color.a, color.a);
    }
}
