/*
 * Parses a hex colour string, with or without a leading '#', into a Unity Color through a string
 * extension method.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ColorChange {
    public static Color ToColor(this string color)
    {
        if (color.StartsWith("#", StringComparison.InvariantCulture))
        {
            color = color.Substring(1);
        }

        // Six digits get an opaque alpha, so "#FF8000" becomes "FF8000FF" (r 1, g 128/255, b 0, a
        // 1); other lengths are read as they are, so "F80" yields 0x00000F80.
        if (color.Length == 6)
        {
            color += "FF";
        }

        uint value = Convert.ToUInt32(color, 16);
        var r = ((value & 0xFF000000) >> 24) / 255f;
        var g = ((value & 0x00FF0000) >> 16) / 255f;
        var b = ((value & 0x0000FF00) >> 8) / 255f;
        var a = ((value & 0x000000FF) >> 0) / 255f;
        return new Color(r, g, b, a);
    }


}
