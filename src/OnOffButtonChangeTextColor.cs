/*
 * An on/off transition that sets the serialized text's color to the on or off color chosen in the
 * inspector.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OnOffButtonChangeTextColor : MonoBehaviour, IOnOffTransition
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] Color onColor;
    [SerializeField] Color offColor;

    public void Transition(bool on)
    {
        text.color = on ? onColor : offColor;
    }
}
