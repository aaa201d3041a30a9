/// <summary>
/// DOWNLOADING is 0; there is no idle or NONE member.
/// </summary>
public enum STATE_DOWNLOAD_PART
{
    DOWNLOADING,
    DOWNLOAD_SUCCESS,
    DOWNLOAD_ERROR,
}
