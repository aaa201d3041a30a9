/*
 * USER is 0 and the default; NONE is 2.
 */
namespace IxtaNix
{
    public enum TYPE_SPEAK_AUDIO
    {
        USER,
        DEFAULT,
        NONE
    }
}
