public static class StringExtension
{
    /// <summary>The text without its last count characters (a keypad's delete key).</summary>
    public static string RemoveLast(this string text, int count)
    {
        return text.Substring(0, text.Length - count);
    }
}
