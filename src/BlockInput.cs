/*
 * Disables the attached Button at startup when NonVipInstall.isNone() holds, the user is not VIP
 * and NonVipInstall.IsRegisteredMHBL() is true; otherwise the button is left as it is.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class BlockInput : MonoBehaviour
{
    private Button _btn;
    private void Start()
    {
        

        _btn = GetComponent<Button>();
        // Nothing happens when the object has no Button component.
        if (_btn)
        {
            if (NonVipInstall.isNone())
            {
                if (!Define.isUserVip() && NonVipInstall.IsRegisteredMHBL())
                {
                    _btn.interactable = false;
                }
            }
        }
    }
}
