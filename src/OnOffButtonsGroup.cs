/*
 * Turns the given member on and every other element off, matching them by GameObject instance id.
 */
using UnityEngine;

public class OnOffButtonsGroup : MonoBehaviour
{
    public OnOffButtons[] elements;
    
    public void Switch(OnOffButtons on)
    {
        foreach (var button in elements)
        {
            button.Switch(button.gameObject.GetInstanceID() == on.gameObject.GetInstanceID());
        }
    }
}
