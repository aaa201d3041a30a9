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
}
