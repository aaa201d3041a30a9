/// <summary>
/// Marks the cached bag (bundle) assets as stale once the user's level of access changed, so they
/// are fetched again on the next start.
/// </summary>
public static class ReCacheBagHelper
{
    public const string KEY_RE_GET_ASSET = "KEY_RE_GET_ASSET";

    public static void CheckLevelAndSetReGetAsset()
    {
        UnityEngine.PlayerPrefs.SetInt(KEY_RE_GET_ASSET, 1);
    }
}
