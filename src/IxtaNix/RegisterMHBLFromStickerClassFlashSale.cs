/*
 * Flash-sale popup from a sticker screen. On Start it records Categories_Sticker_BuyVIP_FS as
 * sourceMHBLFlashSale and logs a view through Flashsale. Close resets the source to NONE and
 * destroys the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxtaNix
{
    public class RegisterMHBLFromStickerClassFlashSale : MonoBehaviour
    {
        private void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Categories_Sticker_BuyVIP_FS;
            Flashsale.TrackingIxtaNix_ViewPopup();
        }

        public void OnClickRegister()
        {
            // Scaling to zero hides the popup but keeps it alive, because the delayed load of
            // SCENE_MHBL_FLASHSALE runs on this component.
            transform.localScale = Vector3.zero;

            CategoriesData.isIgnoreCheckBack = true;
            Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClickClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
            Destroy(gameObject);
        }
    }
}
