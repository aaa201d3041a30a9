/*
 * INPUT_NAME is 0 and the default; NONE is 4, the last member.
 */
namespace MATH_JALNENIX
{
    public enum TYPE_GUIDING_MATH_MHBL
    {
        INPUT_NAME,
        INPUT_PHONE,
        REGISTER,
        RESET_VARIABLES,
        NONE
    }
}
