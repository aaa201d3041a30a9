/*
 * Handles the second form, shown after a successful registration. Enabling it records a view. Each
 * of its two choices resends the saved name, phone and address with a "yes" or "no" flag, hides
 * the form and reports the choice to the registered callback. Closing it records tracking, clears
 * the page's ignore-visible flag through the page singleton and calls the close callback. The
 * upload result is only logged.
 */
using UnityEngine;

public class MHBLFlashSaleForm2Controller : MonoBehaviour
{
    private System.Action<bool> onClickCallBackPH;
    private System.Action<bool> onClickCallBackClose;

    private void OnEnable()
    {
        TrackingView();
    }

    #region Logic

    #region Tracking

    private void TrackingView()
    {
        //Tracking
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_showup;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();
    }

    private void TrackingCTAFooter()
    {
        FlashSale.Tracking_FlashSale_MHBL2_CTA_Form2();
    }

    #endregion

    /// <summary>
    /// Only one listener is kept, so a later call replaces the earlier one.
    /// </summary>
    public void RegisterCallBack(System.Action<bool> _onClickCallBackPH)
    {
        this.onClickCallBackPH = _onClickCallBackPH;
    }

    public void RegisterCallBackClose(System.Action<bool> _onClickCloseCallback)
    {
        onClickCallBackClose = _onClickCloseCallback;
    }

    public void OnChoosePH()
    {
        TrackingCTAFooter();
        //tracking
        FlashSale.Tracking_FlashSale_MHBL_Ver2_Form2();

        //register
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_clickPH;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();

        // Missing PlayerPrefs keys give empty strings, and a missing user id is sent as "-1".
        string name = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        var token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // The request runs on the API object, so deactivating this object on the next lines does
        // not stop it.
        APIRequest.instance.StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(name, phone, address, "1", "", "", "1",  userId.ToString(), token, "", "", "", "", "yes", UploadAPISuccess));

        gameObject.SetActive(false);
        // true tells the listener that PH was chosen; OnChooseTE passes false.
        onClickCallBackPH?.Invoke(true);
    }

    private void UploadAPISuccess(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("success upload");
        }
    }

    public void OnChooseTE()
    {
        TrackingCTAFooter();
        //Register
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_clickTE;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();

        string name = PlayerPrefs.GetString(DataInfo.NAME_MHBL);
        string phone = PlayerPrefs.GetString(DataInfo.PHONE_MHBL);
        string address = PlayerPrefs.GetString(DataInfo.ADDRESS_MHBL);
        var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        var token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        APIRequest.instance.StartCoroutine(APIRequest.instance.ApiBuyPackageV2SaveParent(name, phone, address, "1", "", "", "1", userId.ToString(), token, "", "", "", "", "no", UploadAPISuccess));
        // Unlike OnChoosePH, this method runs the callback before deactivating the object.
        onClickCallBackPH?.Invoke(false);
        gameObject.SetActive(false);
    }

    public void OnClose()
    {
        // Needs MHBLFlashSaleController.instance to be set, because it is used without a null
        // check.
        MHBLFlashSaleController.instance._isIgnoreVisible = false;

        onClickCallBackClose?.Invoke(true);
        //tracking
        FlashSale.mhblForm23 = FlashSale.MHBLFlashSale_FORM23.Form2_close;
        FlashSale.Tracking_FlashSale_MHBL2_Form23();

        gameObject.SetActive(false);
    }

    #endregion
}
