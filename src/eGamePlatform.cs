/// <summary>
/// Explicit codes fall in three bands, 1 to 16, 100 to 102 and 200 to 201. The default, 0, matches
/// no member, and a cast from an unlisted int still compiles and yields an unnamed value.
/// </summary>
public enum eGamePlatform
{
    G_PLATFORM_1 = 1,
    G_PLATFORM_2 = 2,
    G_PLATFORM_DRAG = 3,
    G_PLATFORM_4 = 4,
    G_PLATFORM_5 = 5,
    G_PLATFORM_DRAW_CHAR = 6,
    G_PLATFORM_VIDEO_GAME = 7,
    G_PLATFORM_ISPEAK = 8,
    G_PLATFORM_GAME7 = 9,
    G_PLATFORM_DRAG_2 = 10,
    G_PLATFORM_ISPEAK_2 = 11,
    G_PLATFORM_READING = 12,
    G_PLATFORM_2_NEW = 13,
    G_PLATFORM_FLAT_CARD = 14,
    G_PLATFORM_PRESENT = 15,
    G_PLATFORM_KARAOKE = 16,
    G_PLATFORM_EXTRA_RACING = 100,
    G_PLATFORM_STORY_LVL3 = 101,
    G_PLATFORM_EXTRA_TRACING = 102,
    G_PLATFORM_LVL4_G1 = 200,
    G_PLATFORM_LVL4_CARHITLETTER = 201,
}
