/*
 * Variant selector; UI_DEFAULT is 0, so an unset value falls back to it.
 */
namespace ENGLISH_JALNENIX
{
    public enum AB_TESTING_OPTIMIZE_IAP
    {
        UI_DEFAULT,
        UI_OPTION_1,
        UI_OPTION_2,
        UI_OPTION_3,
        NONE
    }
}
