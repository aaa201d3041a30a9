/*
 * Passes an on or off state to every IOnOffTransition on this object, collecting them on the first
 * Switch and again only while none are found.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnOffButtons : MonoBehaviour
{
    IOnOffTransition[] transitions;

    public void Switch(bool on)
    {
        if (transitions == null || transitions.Length == 0)
        {
            transitions = GetComponents<IOnOffTransition>();
        }
        foreach (var button in transitions)
        {
            button.Transition(on);
        }
    }
}
