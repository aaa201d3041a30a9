/*
 * Two outcomes; NORMAL is 0, so it is the default.
 */
namespace Lv5_NhayBaoBo
{
    public enum TYPE_RESULT
    {
        NORMAL,
        FALL,
    }
}
