/*
 * Distinct from the global enum of the same name; TRUE is 0 and NONE is 2.
 */
namespace ENGLISH_JALNENIX
{
    public enum REMOTE_CONFIG_ANDROID_REJECT
    {
        TRUE,
        FALSE,
        NONE,
    }
}
