/*
 * Each time it is enabled, marks the V3 register form as done in PlayerPrefs and hides itself five
 * seconds later through Invoke. OnEnter activates it only when a parent panel is given.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RegisterSuccessCtrl : MonoBehaviour
{
    public TextMeshProUGUI mTextInfor;

    RegisterPanelCtrl mParentPanle;

    void OnEnable()
    {
        InitData();
    }

    private void InitData()
    {
        PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.YES);

        Invoke("OnClose", 5);
    }

    public void OnEnter(RegisterPanelCtrl parrent)
    {
        mParentPanle = parrent;

        if (mParentPanle)
        {
            gameObject.SetActive(true);
        }
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }


}
