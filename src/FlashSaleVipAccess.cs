/*
 * InitData sets the channel and logs a VIP view. ResetValue clears the math-popup flag and resets
 * the flash sale, either 3.2 seconds after Start or at once on close.
 */
using UnityEngine;

public class FlashSaleVipAccess : MonoBehaviour
{
    public void InitData(FLASH_SALE_CHANNEL channel)
    {
        FlashSale.channel = channel;
        UsingFirebaseAnalytic.instance.TrackingFlashSale_View_FlashSale_L1_Vip();
    }
    void Start()
    {
        Invoke(nameof(ResetValue), 3.2f);
    }
    public void OnClose() {
        ResetValue();
        Destroy(this.gameObject);
    }
    private void ResetValue(){
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        FlashSale.ResetFlashSale();
    }
}
