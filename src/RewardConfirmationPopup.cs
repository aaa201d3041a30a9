/*
 * Confirmation step of the registration flow. OnEnter plays a voice clip, stores the parent panel,
 * shows the popup, hides the errors and clears both fields. OnRegister shows one error per empty
 * field; only when both fields have text does it hide itself, open RegisterSuccessCtrl with the
 * stored parent and send a success event. OnClose sends a denied event. Each frame, Update shifts
 * mMainObj up while a field is focused and resets it to zero otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardConfirmationPopup : MonoBehaviour
{
    public InputField mInputFild1 ;
    public InputField mInputFild2 ;

    private string mAB_Key;

    private RegisterPanelCtrl mParentPanle;
    public GameObject mErrorText;
    public GameObject mCountDownTxt;
    public GameObject mSucessPopup;

    public RegisterPanelCtrl mStaticRegisterPanel;

    public GameObject mMainObj;
    
    List<InputField> mInputFieldsInSection;

    public AudioClip mConfirmVoice;
    void Start()
    {
        // Error children are matched by index: child 0 for the first field, child 1 for the
        // second.
        for (int i = mErrorText.transform.childCount - 1; i >= 0; i--)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }

        mInputFieldsInSection = new List<InputField>();
        mInputFieldsInSection.Add(mInputFild1);
        mInputFieldsInSection.Add(mInputFild2);
        
    }

    private string mName;
    private string mPhoneNumbers;
    private string mAddres;

    public void SetData(string name, string phone, string address)
    {
        mName = name;
        mPhoneNumbers = phone;
        mAddres = address;
    }
    
    public void OnEnter(RegisterPanelCtrl parrent)
    {
        // Sound Eff
        SoundManager.instance.PlayClip(mConfirmVoice);
        // The stored parent is passed on to the success popup in OnRegister.
        mParentPanle = parrent;
        gameObject.SetActive(true);

        for (int i = mErrorText.transform.childCount - 1; i >= 0; i--)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }

        mInputFild1.text = "";
        mInputFild2.text = "";
    }


    public void OnClose()
    {
        gameObject.SetActive(false);
        
        UsingFirebaseAnalytic.instance.SendTrackingEvent("COD_confirm2_Denied");
    }



    public void OnRegister()
    {
        for (int i = mErrorText.transform.childCount - 1; i >= 0; i--)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }

        string mGetText1 = mInputFild1.text;
        string mGetText2 = mInputFild2.text;
        bool mIsOK = true;
        // Only an empty string counts as missing, so whitespace-only input passes.
        if (mGetText1 == "")
        {
            mErrorText.transform.GetChild(0).gameObject.SetActive(true);
            mIsOK = false;
        }

        if (mGetText2 == "")
        {
            mErrorText.transform.GetChild(1).gameObject.SetActive(true);
            mIsOK = false;
        }
        
        if(mIsOK) {
            gameObject.SetActive(false);
            mSucessPopup.GetComponent<RegisterSuccessCtrl>().OnEnter(mParentPanle);
            UsingFirebaseAnalytic.instance.SendTrackingEvent("COD_confirm2_success");
        }
    }


    private void CallBackBuyPackage(bool callback)
    {
    }
    
    private void Update () 
    {
        var focusInput = false;
        var moveHeight = 0f;
        
	    if (mInputFild1.isFocused)
	    {
	        focusInput = true;
	        moveHeight = 800f;
	    }
	    
	    // Checked second, so the second field's offset wins if both report focus.
	    if (mInputFild2.isFocused)
	    {
	        focusInput = true;
	        moveHeight = 750f;
	    }
	    
	    if (focusInput)
	    {
	        mIsFocused = true;
	        var tmpKeyboardHeight = GetKeyboardHeight();
            
	        // Keyboard height minus the field offset, clamped at 0 and scaled by Screen.width/750,
	        // e.g. 1000 - 800 = 200, times 1500/750 gives 400. With GetKeyboardHeight returning 0
	        // as shown, the result is always 0.
	        var moveValue = tmpKeyboardHeight - moveHeight;
	        moveValue = Mathf.Clamp(moveValue, 0, moveValue);
	        moveValue = moveValue * (Screen.width / 750f);

	        var p = mMainObj.GetComponent<RectTransform>().anchoredPosition;
	        p.y = moveValue;
            
	        mMainObj.GetComponent<RectTransform>().anchoredPosition = p;
	    }
	    else
	    {
	        mMainObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	    }
    }

    /// <summary>
    /// Returns 0 for every call, so the shift in Update is always 0.
    /// </summary>
    public int GetKeyboardHeight()
    {
        return 0;
    }
    
    private bool mIsFocused = false;
}
