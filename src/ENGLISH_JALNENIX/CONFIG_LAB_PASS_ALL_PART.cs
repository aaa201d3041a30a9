/*
 * Same members and values as CONFIG_LAB_PASS_ALL_LESSON, but a separate type that needs a cast.
 */
namespace ENGLISH_JALNENIX
{
    public enum CONFIG_LAB_PASS_ALL_PART
    {
        YES,
        NO,
        NONE
    }
}
