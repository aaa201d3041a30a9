/*
 * Flash-sale version of the connect-teacher popup: it records Setting_Connect_Teacher_FS as the
 * flash-sale MHBL source and logs through Flashsale tracking. Registering loads the flash-sale
 * MHBL scene after the loading delay, and closing resets that source to NONE and destroys the
 * popup.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace IxtaNix
{
    public class HomeAccountConnectTeacherFlashSale : MonoBehaviour
    {
        private void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.Setting_Connect_Teacher_FS;
            Flashsale.TrackingIxtaNix_ViewPopup();
        }

        public void OnRegister()
        {
            transform.localScale = Vector3.zero;

            Flashsale.TrackingIxtaNix_CTA_MHBL_Ver1_click();

            WaitingCycle.WaitingForResponse();

            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL_FLASHSALE);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = SOURCE_MHBL_FLASHSALE.NONE;
            Destroy(gameObject);
        }
    }
}
