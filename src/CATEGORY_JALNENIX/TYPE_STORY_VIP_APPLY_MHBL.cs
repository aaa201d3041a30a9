/*
 * Three-state flag where TRUE is 0, so an unassigned value reads TRUE rather than NONE.
 */
namespace CATEGORY_JALNENIX
{
    public enum TYPE_STORY_VIP_APPLY_MHBL
    {
        TRUE,
        FALSE,
        NONE
    }
}
