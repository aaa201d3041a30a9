/*
 * Drives the benefit popup. On Start it records a view and writes the shown and register flags to
 * PlayerPrefs. Closing resets the shared source and the math-popup flag. Registering routes to the
 * English home lock panel or to the math parent gate, depending on the active scene. Both buttons
 * destroy the popup afterwards.
 */
using Benefit;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BenefitPopupController : MonoBehaviour
{
    public BenefitClass.BENEFIT_SOURCE_SCENE source;

    private void Start()
    {
        TrackingView();
    }

    public void OnClose()
    {
        BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.None;
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        Destroy(gameObject);
    }

    void TrackingView()
    {
        BenefitClass.typeBackground = BenefitClass.BENEFIT_TYPE_BACKGROUND.NONE;
        string key = string.Empty;
        // Only the Categories, Math and LiveClass sources pick a key; any other source leaves it
        // empty for the save below.
        switch (BenefitClass.source)
        {
            case BenefitClass.BENEFIT_SOUCRE.Categories:
                key = BenefitClass.KEY_SHOW_CATEGORIES_BENEFIT;
                break;
            case BenefitClass.BENEFIT_SOUCRE.Math:
                key = BenefitClass.KEY_SHOW_MATH_BENEFIT;
                break;
            case BenefitClass.BENEFIT_SOUCRE.LiveClass:
                key = BenefitClass.KEY_SHOW_LIVECLASS_BENEFIT;
                break;
        }
        BenefitClass.TrackingBenifit_View();
        PlayerPrefs.SetString(key, DataInfo.YES);

        PlayerPrefs.SetString(BenefitClass.REGISTER_FORM_V3_SUCCESS_BENEFIT, DataInfo.NO);

        // When registration succeeded through the benefit alone, today's date is saved as the
        // popup's shown time, in the current culture's short date format.
        if (PlayerPrefs.GetString(BenefitClass.KEY_REGISTER_SUCCESS_ONLY_BENEFIT, DataInfo.NO).Equals(DataInfo.YES))
        {
            string hide = DateTime.Now.ToShortDateString();
            PlayerPrefs.SetString(BenefitClass.KEY_TIME_SHOW_POPUP_BENEFIT, hide);
        }
    }

    public void OnRegister()
    {
        BenefitClass.TrackingBenifit_Click();
        BenefitClass.sourceSceen = source;

        // The two scene checks are independent; when neither matches, the method just clears the
        // math flag and destroys the popup.
        if (Define.isSceneHomeEnglish())
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            GameObject panelLock = HomeManager.instance.PanelParentLock;
            Instantiate(panelLock, HomeManager.instance.canvas2.transform).GetComponent<PanelBoMe>().indexChild = 14;
        }

        if (Define.isSceneHomeMath())
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;

            DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;

            DataManager.Instance.jalnenixState.parentGateMathSceneMove = PARENT_GATE_MATH_SCENE_MOVE.BENEFIT;
            MathManager.instance.PostEventShowParentGate(true);
        }

        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        Destroy(gameObject);
    }

}
