/*
 * Re-renders the input text inside a TextMeshPro cspace tag, which widens the character spacing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CyroToOTPInput : OTPInput
{
    public void OnValueChanged(string text)
    {        
        input.text = $"<cspace=59>{text}</cspace>";
    }
}
