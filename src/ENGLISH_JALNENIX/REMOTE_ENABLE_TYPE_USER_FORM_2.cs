/*
 * TRUE is 0, so a freshly declared field of this type reads TRUE.
 */
namespace ENGLISH_JALNENIX
{
    public enum REMOTE_ENABLE_TYPE_USER_FORM_2
    {
        TRUE,
        FALSE
    }
}
