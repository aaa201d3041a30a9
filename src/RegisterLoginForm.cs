/*
 * Holds serialized references to six form components and has no behavior of its own.
 */
using UnityEngine;

public class RegisterLoginForm : MonoBehaviour
{
    public ProfileForm profile;
    public ShowLevelForm recommend;
    public LoginForm login;
    public OnBoardingForm onBoarding;
    public OnBoardingNew onBoardingNew;
    public SelectPackageForm package;
   
}
