/*
 * Flash-sale purchase prompt for a locked level. On start it records its source and logs a view.
 * Register logs a click and loads the flash-sale scene after the loading delay, while
 * non-Vietnamese builds only destroy the popup. Closing resets the source.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace IxtaNix
{
    public class PopupLevelMHBLFlashSale : MonoBehaviour
    {
        void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Level_Unlock_FS;
            Flashsale.TrackingIxtaNix_ViewPopup();
        }

        public void OnClickRegister()
        {
            if (!Define.isVietNamVersion()) //day la close trên gd tiếng anh, k mở popup
            {
                Destroy(this.gameObject);
                return;
            }
            Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();

            // Zero scale hides the popup while it stays alive for the delayed load bound to it.
            transform.localScale = Vector3.zero;
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
            gameObject.SetActive(false);
        }
    }
}
