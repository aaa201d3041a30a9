/*
 * Device-management panel that lists the account's logged-in devices and lets the user remove any
 * device other than the current one. Start shows a waiting indicator and requests the list, and
 * the callback creates one Device item per entry. A remove click stores that device's id and opens
 * a confirmation. Confirming sends the delete request, whose callback destroys that item on
 * success or shows an error dialog on failure. InitPanel also shows a phone-verification prompt
 * when the phone is not validated, which can lead to the parent's phone-update panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using Lean.Localization;

public class PanelQuanLyThietBi : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private GameObject DevicePrefab;

    [SerializeField]
    private GameObject ParentDevice;

    [SerializeField]
    private GameObject confirmPopup;

    [SerializeField]
    private GameObject verifyPhonePopup;

    List<Device> devices = new List<Device>();

    private IxtaNix.HomeAccountSetupAccount mainController;

    private string deviceIDRemove;
    #endregion

    #region Life Circle
    private void Awake()
    {
        // This is null when no parent has the component; the verify-phone path guards it with ?.
        mainController = GetComponentInParent<IxtaNix.HomeAccountSetupAccount>();
    }

    void Start()
	{
        WaitingCycle.WaitingForResponse(null);
		StartCoroutine(APIRequest.instance.ApiGetListDevice(CallbackListDevice));
	}
	#endregion

	#region  Private functions

	private void CallbackListDevice(bool callback) {
		
		// A failed request or a null device list creates no items, but the waiting indicator is
		// still hidden.
		if (callback && APIRequest.instance.dataListDevice.devices!=null){
			
			for (int i = 0; i < APIRequest.instance.dataListDevice.devices.Count; i++){
				GameObject obj = Instantiate(DevicePrefab, ParentDevice.transform);
				Device device = obj.GetComponent<Device>();
				device.nameDevice.text = APIRequest.instance.dataListDevice.devices[i].device_model;
                device.deviceID = APIRequest.instance.dataListDevice.devices[i].device_id;
				// The device whose id matches the stored profile id is the current one: it gets
				// that label and its delete button is hidden.
				if (APIRequest.instance.dataListDevice.devices[i].device_id == DataManager.Instance.jalnenixKeyProfile.deviceId){
					device.deviceCurrent.text = "Thiết bị hiện tại";
                    device.ButtonDelete.gameObject.SetActive(false);
				}else{
					device.deviceCurrent.text = "Thiết bị đã đăng nhập";
					device.ButtonDelete.onClick.AddListener(()=>{
                        ShowConfirmDeletePopup(device.deviceID);
					});
				}
				obj.SetActive(true);
				devices.Add(device);
			}
		}
        WaitingCycle.HideCycle();
	}

    private void ShowConfirmDeletePopup(string deviceID)
    {
        // Only one pending id is held; a second click before confirming replaces it.
        deviceIDRemove = deviceID;
        confirmPopup.SetActive(true);
    }

	#endregion

	#region  Public functions

	public void InitPanel()
    {
        gameObject.SetActive(true);
        confirmPopup.SetActive(false);
        if (APIRequest.instance.userInfo.info.phone_validated == 1)
        {
            verifyPhonePopup.SetActive(false);
        }
        else
        {
            verifyPhonePopup.SetActive(true);
        }
    }

    public void OnClickYes()
    {
        // The delete request is sent only if the pending id still belongs to a listed device.
        if (devices.Exists(x => deviceIDRemove.Equals(x.deviceID)))
        {
            CallDeleteDevice();
        }
        confirmPopup.SetActive(false);
    }

    public void OnClickNo()
    {
        confirmPopup.SetActive(false);
    }

	public void OnClickDestroyPanel()
	{
		Destroy(this.gameObject);
	}

    public void OnClickCancelVerifyPhone()
    {
        HideAllPanel();
    }

    public void OnClickVerifyPhone()
    {
        HideAllPanel();
        mainController?.ShowUpdatePhoneNumbersPanel(true);
    }

    private void HideAllPanel()
    {
        verifyPhonePopup.SetActive(false);
        gameObject.SetActive(false);
    }

    private void CallDeleteDevice()
    {
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiDeleteDevice(deviceIDRemove, CallbackDeleteDevice));
    }


    private void CallbackDeleteDevice(bool callback, string message)
    {
        if (callback)
        {
            Destroy(devices.SingleOrDefault(x => deviceIDRemove.Equals(x.deviceID)).gameObject);
        }
        else
        {
            // A network error comes with no message, so the generic one is shown.
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), string.IsNullOrEmpty(message) ? LeanLocalization.GetTranslationText("message/unknownError") : message,
                LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () => { });
        }
        // The waiting indicator is hidden on both outcomes.
        WaitingCycle.HideCycle();
    }

	#endregion

}
