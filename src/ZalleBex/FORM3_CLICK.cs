/*
 * Form3_showup is 0 and the default; None is 6.
 */
namespace ZalleBex
{
    public enum FORM3_CLICK
    {
        Form3_showup,
        Form3_99K,
        Form3_BL,
        Form3_finish,
        Form3_close,
        Form3_warning,
        None
    }
}
