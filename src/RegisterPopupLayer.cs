/*
 * Turns the linked canvas's sorting override off while this object is enabled and back on when it
 * is disabled, unless isIgnoreDisable is set.
 */
using UnityEngine;

public class RegisterPopupLayer : MonoBehaviour
{
    [SerializeField] private RegisterCanvasLayerManager registerCanvas;
    public bool isIgnoreDisable;

    private void OnEnable()
    {
        if (registerCanvas)
        {
            registerCanvas.ActiveSortingLayer(false);
        }
    }

    private void OnDisable()
    {
        if(isIgnoreDisable)
        {
            return;
        }
        
        if (registerCanvas)
        {
            registerCanvas.ActiveSortingLayer(true);
        }
    }
}
