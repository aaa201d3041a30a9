namespace Host
{
    /// <summary>The accounts' files: the first scene (onboarding, login, sign-up, activation), the account scene and the older account screens.</summary>
    public static partial class SceneBuilder
    {
        static void AccountFiles()
        {
            Scene("Class_FirstScene", canvas => Add(canvas, "Onboarding", typeof(IxtaNix.OnboardingUIController), typeof(IxtaNix.OnboardingController)));
            Scene("Class_Account", canvas => Add(canvas, "Account", typeof(IxtaNix.HomeAccountController), typeof(IxtaNix.HomeAccountUIController)));
            Scene("FirstScene", canvas => Add<RegisterLoginController>(canvas));
        }
    }
}
