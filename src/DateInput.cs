/*
 * Mirrors digit input into displayText as dd/mm/yyyy-shaped text. Start renders the current text
 * before subscribing to changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DateInput : MonoBehaviour
{
    public InputField inputField;
    public Text displayText;
    private string lastValidInput = string.Empty;

    void Start()
    {
        this.OnValueChanged(inputField.text);
        inputField.onValueChanged.AddListener(OnValueChanged);
    }

    public void OnValueChanged(string text)
    {
        string displayTextFormat = "{0}{1}/{2}{3}/{4}{5}{6}{7}";
        string[] data = new string[text.Length];

        // The index of the placeholder for the last character decides both how much of the format
        // to keep and whether the length is allowed.
        int index = displayTextFormat.IndexOf("{" + (text.Length - 1).ToString() + "}");

        if (text.Length == 0)
        {
            this.displayText.text = string.Empty;
            return;
        }
        else if (index >= 0)
        {
            int numberLength = inputField.text.Length;
            // appendLength equals the width of one "{n}" placeholder, 3 for lengths 1 to 8.
            // Example: for "1234", "{3}" sits at index 10, so the format is cut to "{0}{1}/{2}{3}"
            // and the display reads "12/34".
            int appendLength = (numberLength == 1) ? 3 : Mathf.CeilToInt(Mathf.Log10(numberLength)) + 2;
            displayTextFormat = displayTextFormat.Substring(0, (index + appendLength));
        }
        else
        {
            // A 9th character has no placeholder, so the input is reset to the last accepted text.
            inputField.text = lastValidInput;
            return;
        }

        for (int i = 0; i < text.Length; ++i)
        {
            data[i] = string.Empty + text[i];
        }

        lastValidInput = text;
        displayText.text = string.Format(displayTextFormat, data);
    }
}
