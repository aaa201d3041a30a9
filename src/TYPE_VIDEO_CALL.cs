/// <summary>
/// VIDEO_PLAYER_UNITY is 0 and the default of the two.
/// </summary>
public enum TYPE_VIDEO_CALL
{
    VIDEO_PLAYER_UNITY,
    MEDIA_PLAYER_AVPRO,
}
