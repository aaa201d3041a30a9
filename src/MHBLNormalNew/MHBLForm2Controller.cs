/*
 * Drives the second MHBL form. Both of its choices send the saved name, phone, address, user id
 * and token through APIRequest.ApiBuyPackageV2SaveParent, with "yes" for PH and "no" for TE. Each
 * choice then hides the form and passes true or false to the single registered choice callback.
 * Each enable logs a Form2_showup event, while closing logs Form2_close and invokes the close
 * callback instead.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using UnityEngine;
using UnityEngine.UI;

namespace MHBLNormalNew
{
    public class MHBLForm2Controller : MonoBehaviour
    {

        Action<bool> onClickCallBackPH, onClickCallBackClose;

        private void OnEnable()
        {
            TrackingView();
        }

        void TrackingView()
        {
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_showup;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
        }
        void TrackingCTAFooter()
        {
            MHBLClass.Tracking_Normal_MHBL2_CTA_Form2();
        }
        /// <summary>
        /// Each register call replaces the previous callback. With none registered, the ?.
        /// invocations do nothing.
        /// </summary>
        public void RegisterCallBack(Action<bool> _onClickCallBackPH)
        {
            this.onClickCallBackPH = _onClickCallBackPH;
        }


        public void RegisterCallBackClose(Action<bool> _onClickCallbackClose)
        {
            this.onClickCallBackClose = _onClickCallbackClose;
        }
        public void OnChoosePH()
        {
            TrackingCTAFooter();
            MHBLClass.Tracking_MHBL_Ver2_Form2();

            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_clickPH;
            MHBLClass.Tracking_Normal_MHBL2_Form23();

            string name = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);


            // A missing user id is sent as "-1" and a missing token as an empty string; the
            // request is started regardless.
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string _Token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");


            // The coroutine runs on the API object, so the SetActive(false) just after it does
            // not stop it; the callback only logs a message.
            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(name, phone, address, "1", "", "", "1", userId.ToString(), _Token, "", "", "", "", "yes", UploadAPISuccess));

            // PH hides the form before invoking the callback, while OnChooseTE invokes first and
            // hides afterwards. The notify log and Tracking_MHBL_Ver2_Form2 happen only on this PH
            // path.
            gameObject.SetActive(false);
            FinishForm2FromNotifyTracking();
            onClickCallBackPH?.Invoke(true);
        }
        void UploadAPISuccess(bool isSuccess)
        {
            if (isSuccess)
            {
                Debug.Log("success upload");
            }
        }
        public void OnChooseTE()
        {
            TrackingCTAFooter();

            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_clickTE;
            MHBLClass.Tracking_Normal_MHBL2_Form23();

            string name = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
            string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
            string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);


            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            string _Token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(name, phone, address, "1", "", "", "1", userId.ToString(), _Token, "", "", "", "", "no", UploadAPISuccess));
          
            onClickCallBackPH?.Invoke(false);
            gameObject.SetActive(false);
        }
        public void OnClose()
        {
            onClickCallBackClose?.Invoke(true);
            // Clears _isIgnoreVisible on the shared MHBLNormalVerion2Controller after the close
            // callback has run and before tracking.
            MHBLNormalVerion2Controller.instance._isIgnoreVisible = false;
            MHBLClass.mhbl2Form23 = MHBLClass.MHBL2_FORM23.Form2_close;
            MHBLClass.Tracking_Normal_MHBL2_Form23();
            gameObject.SetActive(false);

        }
        void FinishForm2FromNotifyTracking()
        {
            // Only a non-empty notify code produces a server log, tagged with trigger_event
            // Register_Form2_MHBL and the code as noti_name.
            var notifyCode = UsingFirebaseAuth.ReceiveNotifyCode;
            if (!string.IsNullOrEmpty(notifyCode))
            {
                L1NewFinishForm2FromNotify(notifyCode);
            }
        }
        void L1NewFinishForm2FromNotify(string notifyName = "")
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("trigger_event", "Register_Form2_MHBL");
            param.Add("noti_name", notifyName);
            DataManager.Instance.SendNotifyLogToServer(param);
        }
    }
}
