/// <summary>The config key that switches the Tet 2025 lucky-money event on, and its "on" value.</summary>
public static class TetDorritecConfigKey
{
    public const string consDorritecIsOnEventTet2025 = "IS_ON_EVENT_TET_2025";

    public static string GetConfig()
    {
        return "1";
    }
}
