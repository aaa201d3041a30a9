/*
 * An on/off transition that sets a uniform scale; by default the off state is larger, 1.25 against
 * 1.
 */
using UnityEngine;

[RequireComponent(typeof(OnOffButtons))]
public class OnOffButton_Scale : MonoBehaviour, IOnOffTransition
{
    [SerializeField] float onScale = 1.0f;
    [SerializeField] float offScale = 1.25f;

    public void Transition(bool on)
    {
        GetComponent<RectTransform>().localScale = on ? Vector3.one * onScale : Vector3.one * offScale;
    }
}
