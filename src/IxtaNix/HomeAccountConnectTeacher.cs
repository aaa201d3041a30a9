/*
 * Connect-teacher popup: on start it records Setting_Connect_Teacher as the MHBL source, logs a
 * view and starts GetDataByType without awaiting it. Registering loads the MHBL scene after the
 * loading delay, and closing resets the source to NONE.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace IxtaNix
{
    public class HomeAccountConnectTeacher : PopupBase
    {
        private void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Setting_Connect_Teacher;
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();
            GetDataByType().Forget();
        }

        public void OnRegister()
        {
            // Zero scale hides the popup at once without deactivating or destroying it before the
            // scene loads.
            transform.localScale = Vector3.zero;

            UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();

            WaitingCycle.WaitingForResponse();

            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);
        }
        
        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            Destroy(gameObject);
        }
    }
}
