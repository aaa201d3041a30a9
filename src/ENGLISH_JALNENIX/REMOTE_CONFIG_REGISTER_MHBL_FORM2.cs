/*
 * TRUE is 0; the global-namespace twin is a different type.
 */
namespace ENGLISH_JALNENIX
{
    public enum REMOTE_CONFIG_REGISTER_MHBL_FORM2
    {
        TRUE,
        FALSE,
    }
}
