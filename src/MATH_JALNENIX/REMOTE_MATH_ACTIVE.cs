/*
 * TRUE is 0 and the default; FALSE is 1.
 */
namespace MATH_JALNENIX
{
    public enum REMOTE_MATH_ACTIVE
    {
        TRUE,
        FALSE
    }
}
