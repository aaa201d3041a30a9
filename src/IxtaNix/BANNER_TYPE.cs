/*
 * Banner kinds; SMALL is 0, so an unassigned value means SMALL.
 */
namespace IxtaNix
{
    public enum BANNER_TYPE
    {
        SMALL,
        BIG,
        SHOP,
        NONE
    }
}
