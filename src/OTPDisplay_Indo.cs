/// <summary>
/// Wraps the typed OTP in a TMP mspace tag so every character takes the same 98-unit advance.
/// </summary>
public class OTPDisplay_Indo : OTPInput
{
    public void OnValueChanged(string text)
    {
        input.text = "<mspace=98>" + text + "</mspace>";
    }
}
