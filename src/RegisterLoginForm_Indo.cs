/*
 * Shared hub the screens reach through the controller: a reference to each screen, plus lookup
 * tables for input colors and show/hide password sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterLoginForm_Indo : MonoBehaviour
{
    [SerializeField]
    public Onboarding_Indo onboarding_Indo;
    [SerializeField]
    public Register_Indo register_Indo;
    [SerializeField]
    public VerifyPhone_Indo verifyPhone_Indo;
    [SerializeField]
    public Login_Indo login_Indo;
    [SerializeField]
    public ActiveCode_Indo activeCode_Indo;
    [SerializeField]
    public ForgotPassword_Indo forgotPassword_Indo;
    /// <summary>
    /// Index 0 is the normal color and index 1 the error color, so at least two entries are needed.
    /// </summary>
    [SerializeField] private Color[] inputColors;
    /// <summary>
    /// Index 0 is the hidden-password sprite and index 1 the shown one.
    /// </summary>
    [SerializeField] private Sprite[] mListShowHidePass;
    public Color SetColorNormal()
    {
        return inputColors[0];
    }
    public Color SetColorError()
    {
        return inputColors[1];
    }
    public Color SetColor(bool isError)
    {
        if (isError) return inputColors[1];
        return inputColors[0];
    }
    public Sprite GetShowHidePasswordSprite(bool isShow)
    {
        if (isShow) return mListShowHidePass[1];
        return mListShowHidePass[0];
    }
}
