/// <summary>
/// SHOT_PACKAGE is 3 and comes after NONE; IS_SPEAK_VOICE is the default.
/// </summary>
public enum TYPE_SPEAK_VOICE_START
{
    IS_SPEAK_VOICE,
    NOT_SPEAK_VOICE,
    NONE,
    SHOT_PACKAGE
}
