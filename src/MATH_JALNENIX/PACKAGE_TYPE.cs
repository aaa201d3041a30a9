/*
 * PACKAGE_EXPERIENCE is 0, not PACKAGE_DEFAULT, so default(PACKAGE_TYPE) is PACKAGE_EXPERIENCE.
 */
namespace MATH_JALNENIX
{
    public enum PACKAGE_TYPE
    {
        PACKAGE_EXPERIENCE,
        PACKAGE_DEFAULT,
        PACKAGE_SPECIAL
    }
}
