/*
 * Close destroys the popup, while buy shows the math loading overlay and, one second later, loads
 * SCENE_MATH_MHBL for users who are not math VIP.
 */
using UnityEngine;

public class MathMHBLPopup : MonoBehaviour
{
    public void OnClose()
    {
        Destroy(gameObject);
    }

    public void OnBuy()
    {
        MathManager.instance.PostEventShowLoadingMath(true);
        TaskUtil.Delay(this, () =>
        {
            if (!Define.isUserVipMath())
            {
                Define.loadScene(Define.SCENE_MATH_MHBL);
            }
        }, 1f);
    }
}
