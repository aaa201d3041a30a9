/*
 * YES is 0, so an unassigned value reads YES rather than NONE.
 */
namespace ENGLISH_JALNENIX
{
    public enum CONFIG_LAB_PASS_ALL_LESSON
    {
        YES,
        NO,
        NONE
    }
}
