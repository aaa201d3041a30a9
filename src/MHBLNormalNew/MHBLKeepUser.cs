/*
 * Popup whose close and CTA buttons differ only in the footer session value they record. Each sets
 * MHBLClass state before firing Tracking_Normal_MHBL2_CTA_Click, invokes the registered callback
 * with true, and hides this object.
 */
using UnityEngine;

namespace MHBLNormalNew
{
    public class MHBLKeepUser : MonoBehaviour
    {
        System.Action<bool> onClickCTACallBack;

        /// <summary>
        /// Holds a single listener: a later call replaces it, and a null listener is skipped on
        /// click.
        /// </summary>
        public void RegisterCallBack(System.Action<bool> _onClickCTACallBack)
        {
            onClickCTACallBack = _onClickCTACallBack;
        }

        public void OnClose()
        {
            MHBLClass.mhbl2CTAFooterSession = MHBLClass.MHBL2_CTA_FOOTER_SESSION.Close_Popup_Keepuser;

            MHBLClass.mhbl2TypeClick = MHBLClass.MHBL2_TYPE_CLICK.KEEP_USER;

            //tracking close popup
            MHBLClass.Tracking_Normal_MHBL2_CTA_Click();

            onClickCTACallBack?.Invoke(true);

            gameObject.SetActive(false);
        }

        public void OnClickCTA()
        {
            MHBLClass.mhbl2CTAFooterSession = MHBLClass.MHBL2_CTA_FOOTER_SESSION.Click_Popup_Keepuser;

            MHBLClass.mhbl2TypeClick = MHBLClass.MHBL2_TYPE_CLICK.KEEP_USER;

            //tracking click pop up
            MHBLClass.Tracking_Normal_MHBL2_CTA_Click();

            onClickCTACallBack?.Invoke(true);

            gameObject.SetActive(false);
        }
    }
}
