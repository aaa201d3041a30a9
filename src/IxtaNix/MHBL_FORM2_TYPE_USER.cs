/*
 * PH is 0 and the default; NONE is 2.
 */
namespace IxtaNix
{
    public enum MHBL_FORM2_TYPE_USER
    {
        PH,
        TE,
        NONE
    }
}
