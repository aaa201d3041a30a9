/// <summary>
/// PlayerPrefs keys of strings, used through ToString().
/// </summary>
public enum JalnenixDataKeyString
{
    TextLevel,
}
