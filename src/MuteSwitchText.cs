/*
 * Stores the Text's starting content and hides the object. OnMuteSwitchChanged rewrites the text
 * as that content followed by True or False.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteSwitchText : MonoBehaviour
{
    private Text textUI;

    private string initialText;

    public MuteSwitchDetector detector;

    // Start is called before the first frame update
    void Start()
    {
        textUI = GetComponent<Text>();
        // Kept so that each update appends the state to the original label and not to the previous
        // result.
        initialText = textUI.text;
        textUI.gameObject.SetActive(false);
    }

    private void OnMuteSwitchChanged(bool newState)
    {
        DisplayMuteSwitchState(newState);
    }

    private void DisplayMuteSwitchState(bool state)
    {
        textUI.text = initialText + state.ToString();
    }
}
