/*
 * Shows a detail popup that holds a parent panel and key; opening register hides it and passes
 * both to a register popup, tagged "detailPopup".
 */
using UnityEngine;

public class DetailPopupCtrl : MonoBehaviour
{
    public GameObject mRegisterPopup;
    private string mAB_Key;
    private RegisterPanelCtrl mParentPanle;
    public void OnEnter(RegisterPanelCtrl parrent, string abKey)
    {
        mParentPanle = parrent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnOpenRegister()
    {
        gameObject.SetActive(false);
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(mParentPanle, mAB_Key, "detailPopup");
    }
}
