/*
 * On tap, shows a waiting indicator on the level panel's popup canvas, then half a second later
 * stores id as the selected unit and loads the home scene.
 */
using UnityEngine;
using TMPro;

public class ItemLevel : MonoBehaviour
{
    public TMP_Text textTitle;
    public TMP_Text textContent;
    public int id;

    public void OnClickItemLevel()
    {
        WaitingCycle.WaitingForResponse(FindObjectOfType<PanelLevel>().getCanvasPopup());
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixKeyInt.unitIdSelected = id;
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }
}
