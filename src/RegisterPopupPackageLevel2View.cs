/*
 * Registration form for the level-2 package that orders it through the API, sending "PH" when a
 * parent is verified and "HS" otherwise. If the parent gate was already passed, submitting orders
 * with "PH" at once. Otherwise it sends an "HS" order whose result is ignored, then asks for a
 * role. Choosing child orders again with "HS". Choosing parent opens a birth-year field whose
 * listeners check length and, at four characters, order by computed age. A completed order hides
 * the form when shown as a popup and opens the success popup; a failed one shows an error dialog.
 */
using System;
using Home;
using Home.ParentGade;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RegisterPopupPackageLevel2View : RegisterPopupPackage {
    [SerializeField] UserRoleSelectionPopupView userRoleSelectionPopup;
    [SerializeField] GameObject yearObj;
    [SerializeField] TMP_InputField parentYear;
    [SerializeField] GameObject guidingText;
    [SerializeField] GameObject fingerUI;
    [SerializeField] GameObject errorInputLength;

    protected override void OnEnable() {
        base.OnEnable();
        UsingFirebaseAnalytic.instance.Package2CountOpenMHBL();
    }

    /// <summary>
    /// Overrides the base submit step; the gate flag picks between a verified order now and an
    /// unverified order followed by the role chooser.
    /// </summary>
    protected override void RequestAPIRegisterVAS() {
        if (SpecialPackageLevel2.IsCompleteParentGate) {
            SendAPICampVerify(true);
            UsingFirebaseAnalytic.instance.Package2GatePopupForm1GateTracking();
        } else {
            SendAPICampNonVerify();
            if (userRoleSelectionPopup) {
                userRoleSelectionPopup.gameObject.SetActive(true);
                userRoleSelectionPopup.CallbackChooseChildrenRole = new(CallbackRoleChildren);
                userRoleSelectionPopup.CallbackChooseParentRole = new(CallbackRoleParent);
            }

            UsingFirebaseAnalytic.instance.Package2GatePopupForm1NotGateTracking();
        }
    }

    /// <summary>
    /// Empty or unparsable text leaves the year at 0, so the age equals the current year and the
    /// order goes out as "HS". A year 34 below the current one gives 34, inside 21–50, so "PH"; 14
    /// below gives "HS". Abs makes a future year count by its distance.
    /// </summary>
    public void CalculateAgeOfParent() {
        var yearText = 0;
        if (!string.IsNullOrEmpty(parentYear.text)) {
            int.TryParse(parentYear.text, out yearText);
        }

        var time = DateTime.Now;
        var age = Mathf.Abs(time.Year - yearText);
        if (age is >= 21 and <= 50) {
            SendAPICampVerify(true);
        } else {
            SendAPICampVerify(false);
        }

        // The year field is hidden after every order, whatever the age.
        CallbackParentGate();
    }

    public void FocusOnInput() {
        // Only when not already focused does it hide the length error and focus the field.
        if (!parentYear.isFocused) {
            errorInputLength.SetActive(false);
            parentYear.Select();
        }
    }

    /// <summary>
    /// Lost focus, done and canceled all recheck the entry; visible only logs.
    /// </summary>
    void OnKeyboardStatusChanged(TouchScreenKeyboard.Status status) {
        switch (status) {
            case (TouchScreenKeyboard.Status.Visible):
                Debug.Log("Keyboard is visible");
                break;
            case (TouchScreenKeyboard.Status.LostFocus):
                Debug.Log("Keyboard is lost focus");
                SetEnablePressBtn();
                break;
            case (TouchScreenKeyboard.Status.Done):
                Debug.Log("Keyboard is done");
                SetEnablePressBtn();
                break;
            case (TouchScreenKeyboard.Status.Canceled):
                Debug.Log("Keyboard is canceled");
                SetEnablePressBtn();
                break;
        }
    }

    /// <summary>
    /// Empty text shows the guide, 1–3 characters show the length error, and four or more change
    /// nothing here.
    /// </summary>
    void SetEnablePressBtn() {
        if (string.IsNullOrEmpty(parentYear.text)) {
            guidingText.SetActive(true);
        } else {
            if (parentYear.text.Length < 4) {
                errorInputLength.SetActive(true);
            }
        }
    }

    void CallbackRoleParent() {
        UsingFirebaseAnalytic.instance.Package2GatePopupForm2Tracking();
        if (yearObj) {
            yearObj.SetActive(true);
            parentYear.text = "";
            errorInputLength.SetActive(false);
            // These listeners stay attached until OnDisable removes them.
            parentYear.onTouchScreenKeyboardStatusChanged.AddListener(OnKeyboardStatusChanged);
            parentYear.onValueChanged.AddListener(HandleInputTextLength);
        }
    }

    void HandleInputTextLength(string arg0) {
        // Every change that leaves four or more characters calls CalculateAgeOfParent, and so
        // sends another order.
        if (string.IsNullOrEmpty(arg0) || arg0.Length < 4) {
            errorInputLength.SetActive(true);
        } else {
            if (arg0.Length >= 4) {
                errorInputLength.SetActive(false);
                CalculateAgeOfParent();
            }
        }
    }

    void CallbackParentGate() {
        UsingFirebaseAnalytic.instance.Package2GatePopupForm3Tracking();
        if (yearObj) {
            yearObj.SetActive(false);
        }
    }

    /// <summary>
    /// Sent after the unverified order already made on submit.
    /// </summary>
    void CallbackRoleChildren() {
        SendAPICampVerify(false);
    }

    void SendAPICampVerify(bool isVerify) {
        var name = mInputName.text;
        var phone = mInputPhone.text;
        // The returned task is not awaited; the result arrives through the callback.
        APIRequest.instance.order_package_level2_MHBL(name, phone, isVerify ? "PH" : "HS",
            CallbackOrderPackageLevel2).Forget();
    }

    void CallbackOrderPackageLevel2(bool isCompleted, string msg) {
        if (isCompleted) {
            // isPopup and packageMHBLController come from the base class.
            if (isPopup) {
                gameObject.SetActive(false);
            }
 
            packageMHBLController.OpenPopupSuccessRegisterPackageLevel2();
        } else {
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                PopupManager.DialogType.OkDialog,
                null, () => {
                    // Closing the error dialog calls the base class reset with true.
                    ResetvariablesBool(true);
                });
        }
    }

    void SendAPICampNonVerify() {
        string name = mInputName.text;
        string phone = mInputPhone.text;
        APIRequest.instance.order_package_level2_MHBL(name, phone, "HS", CallbackOrderPackageLevel2NonVerify)
            .Forget();
    }

    /// <summary>
    /// The result of the unverified order is ignored.
    /// </summary>
    void CallbackOrderPackageLevel2NonVerify(bool isCompleted, string msg) { }

    /// <summary>
    /// Removes the year-field listeners added when the parent role is chosen.
    /// </summary>
    void OnDisable() {
        parentYear.onTouchScreenKeyboardStatusChanged.RemoveListener(OnKeyboardStatusChanged);
        parentYear.onValueChanged.RemoveListener(HandleInputTextLength);
    }
}
