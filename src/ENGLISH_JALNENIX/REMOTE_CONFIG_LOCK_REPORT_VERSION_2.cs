/*
 * Code in this namespace resolves the simple name to this type, not the global one.
 */
namespace ENGLISH_JALNENIX
{
    public enum REMOTE_CONFIG_LOCK_REPORT_VERSION_2
    {
        TRUE,
        FALSE
    }
}
