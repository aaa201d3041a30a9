/// <summary>
/// Routes of the bilingual (song ngữ) class home: its unit list and its week list by level.
/// </summary>
public static class SongNguConstants
{
    public static string API_SONG_NGU_UNITS => LocalPathUtils.API_LIST_UNIT_CLASS;
    public static string API_SONG_NGU_WEEKS => LocalPathUtils.API_GET_WEEK_BY_LEVEL_ID;
}
