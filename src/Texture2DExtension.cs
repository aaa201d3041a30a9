using UnityEngine;

/// <summary>
/// A downloaded texture shown whole as a sprite, pivot at its centre.
/// </summary>
public static class Texture2DExtension
{
    public static Sprite ToSprite(this Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
    }
}
