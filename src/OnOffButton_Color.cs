/*
 * An on/off transition that tints this object's Graphic with the on or off color, looking the
 * Graphic up on each call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(OnOffButtons))]
public class OnOffButton_Color : MonoBehaviour, IOnOffTransition
{
    [SerializeField] Color onColor;
    [SerializeField] Color offColor;

    public void Transition(bool on)
    {
        GetComponent<Graphic>().color = on ? onColor : offColor;
    }
}
