/*
 * Mirrors typed OTP text into a label wrapped in a TextMeshPro monospace tag.
 */
using TMPro;
using UnityEngine;

public class OTPInput : MonoBehaviour
{
    public TMP_Text input;

    public void OnValueChanged(string text)
    {
        input.text = $"<mspace=140>{text}</mspace>";
    }
}
