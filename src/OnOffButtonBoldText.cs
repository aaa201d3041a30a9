/*
 * An on/off transition that makes the text bold when on and normal when off.
 */
using TMPro;
using UnityEngine;

public class OnOffButtonBoldText : MonoBehaviour, IOnOffTransition
{
    [SerializeField] TextMeshProUGUI text;

    public void Transition(bool on)
    {
        text.fontStyle = on ? FontStyles.Bold : FontStyles.Normal;
    }
}
