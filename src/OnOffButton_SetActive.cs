/*
 * An on/off transition that shows the target object only when on.
 */
using UnityEngine;

public class OnOffButton_SetActive : MonoBehaviour, IOnOffTransition
{
    [SerializeField] GameObject target;

    public void Transition(bool on)
    {
        target.SetActive(on);
    }
}
