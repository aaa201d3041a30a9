/*
 * COURSE is 0 and the default; NONE is 2.
 */
namespace IxtaNix
{
    public enum SOURCE_FROM
    {
        COURSE,
        LIVECLASS,
        NONE
    }
}
