/*
 * Handles the confirm and cancel buttons of a form. Each button sets MHBLJalnenixPro.form2Click
 * before logging, because the click event is skipped while it is None. It then passes true or
 * false to the registered callback and hides this object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ZalleBex
{
    public class MHBLJalnenixProForm2Controller : MonoBehaviour
    {
        private System.Action<bool> onClickCallBack;

        private void OnEnable()
        {
            // While the object is enabled, VibrateDevice runs every 2 seconds, starting 2 seconds
            // after it is enabled.
            InvokeRepeating("VibrateDevice", 2f, 2f);
        }

        private void OnDisable()
        {
            CancelInvoke("VibrateDevice");
        }

        public void RegisterCallBack(System.Action<bool> _onClickCallBack)
        {
            onClickCallBack = _onClickCallBack;
        }

        private void VibrateDevice()
        {
        }

        public void OnConfirm()
        {
            MHBLJalnenixPro.form2Click = FORM2_CLICK.Form2_clickPH;
            MHBLJalnenixPro.Tracking_RenreTec_Form2_Click();
            onClickCallBack?.Invoke(true);
            // Only confirm also logs the Form2 event, which uses popupSource as its channel.
            MHBLJalnenixPro.Tracking_RenreTec_Form2();
            this.gameObject.SetActive(false);
        }

        public void OnCancel()
        {
            MHBLJalnenixPro.form2Click = FORM2_CLICK.Form2_clickTE;
            MHBLJalnenixPro.Tracking_RenreTec_Form2_Click();
            onClickCallBack?.Invoke(false);
            this.gameObject.SetActive(false);
        }
    }
}
