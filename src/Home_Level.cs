/*
 * Handles a tap on a level button. It shows a waiting indicator on the level panel's canvas, then
 * half a second later stores id and levelId in PlayerPrefs and DataManager and loads the home
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Home_Level : MonoBehaviour
{
    public int id;
    public Text txtNameLevel;
    public int levelId;
    public TMP_Text numberVoca, numberSten;
    public TMP_Text numberVocaInDetail, numberStenInDetail;

    public void OnClickButtonLevel()
    {
        WaitingCycle.WaitingForResponse(FindObjectOfType<PanelLevel>().getCanvas());
        TaskUtil.Delay(this, () =>
        {
            PlayerPrefs.SetInt("LevelId", id);
            PlayerPrefs.SetInt("level", levelId);
            DataManager.Instance.jalnenixKeyInt.level = levelId;
            DataManager.Instance.jalnenixKeyInt.idLevel = id;
            PlayerPrefs.SetString("TextLevel", levelId.ToString());
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }
}
