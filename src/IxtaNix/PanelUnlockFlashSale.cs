/*
 * Flash-sale variant of the register popup. It logs through Flashsale rather than the Firebase
 * helper and loads the flash-sale MHBL scene after DEFINE.TIME_LOADING. It keeps isPopupAlive set
 * while open. On close, it uses sourceMHBLFlashSale to decide whether to post the home tutorial
 * event before resetting that field.
 */
using UnityEngine;

namespace IxtaNix
{
	public class PanelUnlockFlashSale : MonoBehaviour
	{
		void Start ()
		{
            DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
            Flashsale.TrackingIxtaNix_ViewPopup();
		}

        public void OnClickRegister()
        {
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
            // The popup is only scaled to zero, not destroyed, so its object stays in the scene
            // while the load is pending.
            transform.localScale = Vector3.zero;
            this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClose()
		{
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            if (DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.Home_Popup_Limit_FS
                ||
                DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale == SOURCE_MHBL_FLASHSALE.Home_Popup_Unlock_FS)
            {
                this.PostEvent(EventID.HOME_SHOW_TUTORIAL);
            }
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
            Destroy (gameObject);
		}
	}
}
