/*
 * Toggles overrideSorting on one Canvas, and turns it off on enable when the user is both Babila
 * English and VIP.
 */
using UnityEngine;

public class RegisterCanvasLayerManager : MonoBehaviour
{
    [SerializeField] private Canvas canvas;

    private void OnEnable()
    {
        if (Define.isBabilaEnglish() && Define.isUserVip())
        {
            ActiveSortingLayer(false);
        }
    }

    public void ActiveSortingLayer(bool _isActive)
    {
        canvas.overrideSorting = _isActive;
    }
}
