/*
 * ON is 0, so an unassigned value reads ON.
 */
namespace MATH_JALNENIX
{
    public enum IS_ON_PARENTGATE_MATH
    {
        ON,
        OFF
    }
}
