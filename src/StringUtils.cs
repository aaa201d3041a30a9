using System;
using System.Globalization;

public static class StringUtils
{
    /// <summary>
    /// The value as culture-independent text, so codes compare the same on every device language.
    /// </summary>
    public static string GetCanLocalizationString(object value)
    {
        return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
    }

    /// <summary>A whole number such as a Content-Length header; 0 when absent or not a number.</summary>
    public static long Parse(this string value)
    {
        return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
    }
}
