/*
 * Popup that offers MHBL from a sticker screen. On Start it records Categories_Sticker_BuyVIP as
 * sourceMHBL and logs a view. Close resets the source to NONE and destroys the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxtaNix
{
    public class RegisterMHBLFromStickerClass : MonoBehaviour
    {
        private void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Categories_Sticker_BuyVIP;
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
        }

        public void OnClickRegister()
        {
            // Scaling to zero hides the popup at once while keeping it alive, because the delayed
            // scene load below runs on this component.
            transform.localScale = Vector3.zero;

            CategoriesData.isIgnoreCheckBack = true;
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClickClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            Destroy(gameObject);
        }
    }
}
