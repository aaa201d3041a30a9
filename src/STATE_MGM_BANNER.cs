/// <summary>
/// HOME is 0, so an unset banner state reads HOME.
/// </summary>
public enum STATE_MGM_BANNER
{
    HOME,
    SETTING,
    NONE,
}
