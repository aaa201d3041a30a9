/*
 * Purchase prompt for a locked level. On start it records the unlock source and logs a view.
 * Register logs a click and loads the MHBL scene after the loading delay, while non-Vietnamese
 * builds only destroy the popup. Closing resets the source.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace IxtaNix
{
    public class PopupLevelMHBL : PopupBase
    {
        void Start()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.Level_Unlock;
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_ViewPopup();

            GetDataByType().Forget();
        }

        public void OnClickRegister()
        {
            if (!Define.isVietNamVersion()) //day la close trên gd tiếng anh, k mở popup
            {
                Destroy(this.gameObject);
                return;
            }
            UsingFirebaseAnalytic.instance.TrackingIxtaNix_CTA_MHBL_Ver1_click();

            // Zero scale hides the popup while the object stays alive for the delayed scene load
            // tied to it.
            transform.localScale = Vector3.zero;
            WaitingCycle.WaitingForResponse();
            TaskUtil.Delay(this, () =>
            {
                DEFINE.LoadScene(DEFINE.SCENE_MHBL);
            }, DEFINE.TIME_LOADING);
        }

        public void OnClose()
        {
            DataManager.Instance.ixtaNixConfig.sourceMHBL = SOURCE_MHBL.NONE;
            gameObject.SetActive(false);
        }
    }
}
