// Stand-in for the remote tag (A/B flag) SDK that CategoryDetailController reads: no tags are
// assigned here, so every tag answers the SDK's default value.
public static class TagSDK
{
    public const string DEFAULT = "default";

    public static string GetTag(string name) => DEFAULT;
}
