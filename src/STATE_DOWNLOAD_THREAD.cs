/// <summary>
/// ENGLISH is 0 and the default; NONE is 4, the last member.
/// </summary>
public enum STATE_DOWNLOAD_THREAD
{
    ENGLISH,
    MATH,
    CATEGORY,
    LIVECLASS,
    NONE,
}
