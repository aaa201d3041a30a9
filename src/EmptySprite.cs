/*
 * Lazily loads one sprite from Resources, caches it in a static field, and reports whether a given
 * sprite is that cached sprite.
 */
using UnityEngine;

public static class EmptySprite
{
    private static Sprite instance;

    public static Sprite Get()
    {
        if (instance == null)
        {
            instance = Resources.Load<Sprite>("procedural_ui_image_default_sprite");
        }

        return instance;
    }

    public static bool IsEmptySprite(Sprite s)
    {
        if (EmptySprite.Get() == s)
        {
            return true;
        }
        return false;
    }
}
