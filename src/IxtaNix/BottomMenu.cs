/*
 * HOME is 0 and the default; NONE is 4.
 */
namespace IxtaNix
{
    public enum BottomMenu
    {
        HOME,
        SHOP,
        CATEGORY,
        ACCOUNT,
        NONE
    }
}
