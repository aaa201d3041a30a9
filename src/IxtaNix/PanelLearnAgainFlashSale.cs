/*
 * Flash-sale popup for unlocking an already studied part. Start tags the shared sale source as
 * ListPart_Popup_UnlockStudiedPart_FS, logs a view and marks a popup as open. Register shows the
 * loading circle, logs the click at once, and loads the MHBL flash-sale scene after
 * DEFINE.TIME_LOADING, clearing isPopupAlive only at that point. Close resets the source to NONE,
 * clears the flag and destroys the popup.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace IxtaNix
{	
    public class PanelLearnAgainFlashSale : MonoBehaviour {
        void Start () {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.ListPart_Popup_UnlockStudiedPart_FS;
            Flashsale.TrackingIxtaNix_ViewPopup(null);
            DataManager.Instance.ixtaNixConfig.isPopupAlive = true;
        }


        public void OnClickRegister()
        {
            this.PostEvent(EventID.SHOW_LOADING_CIRCLE, true);
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.ListPart_Popup_UnlockStudiedPart_FS;
            Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();
            this.Delay(()=> {
                DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
                DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
            DataManager.Instance.ixtaNixConfig.isPopupAlive = false;
            Destroy(this.gameObject);
        }  
    }
}
