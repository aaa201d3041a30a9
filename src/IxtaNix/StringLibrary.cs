using Lean.Localization;

namespace IxtaNix
{
    /// <summary>
    /// Error texts shown by the onboarding forms, read from the localization phrases.
    /// </summary>
    public static class StringLibrary
    {
        public static string INVALID_PHONE_INPUT => LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");

        public static string INVALID_ACCOUNT_INFO => LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
    }
}
