/*
 * Form2_clickPH is 0 and the default; None is 2.
 */
namespace ZalleBex
{
    public enum FORM2_CLICK
    {
        Form2_clickPH,
        Form2_clickTE,
        None
    }
}
