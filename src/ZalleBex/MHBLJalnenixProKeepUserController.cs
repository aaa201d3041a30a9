/*
 * Handles a keep-user popup whose close and call-to-action buttons each set a different tracked
 * session value, send the same tracking event, invoke the registered callback with true and hide
 * the popup. Because both buttons pass true, the callback cannot tell which was pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ZalleBex
{
    public class MHBLJalnenixProKeepUserController : MonoBehaviour
    {
        private Action<bool> onClickCTACallBack;

        public void RegisterCallBack(Action<bool> _onClickCTACallBack)
        {
            this.onClickCTACallBack = _onClickCTACallBack;
        }

        public void OnClose()
        {
            MHBLJalnenixPro.mhblCTASession = MHBL_JALNENIX_PRO_CTA_SESSION.Close_Popup_Keepuser;
            MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_KeepUser();
            this.onClickCTACallBack?.Invoke(true);
            this.gameObject.SetActive(false);
        }

        public void OnClickCTA()
        {
            MHBLJalnenixPro.mhblCTASession = MHBL_JALNENIX_PRO_CTA_SESSION.Click_Popup_Keepuser;
            MHBLJalnenixPro.Tracking_RenreTec_MHBL_Click_CTA_KeepUser();
            this.onClickCTACallBack?.Invoke(true);
            this.gameObject.SetActive(false);
        }
    }
}
