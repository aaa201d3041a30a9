/*
 * Runs the next-level popup: Start marks the current level's CanShowNextLv key with -1, and the
 * next-level button writes the next level into PlayerPrefs and DataManager, then reloads home.
 */
using UnityEngine;

public class NextLevelPanel : MonoBehaviour
{
	private void Start()
	{
		int levelPlayerStageShowed = DataManager.Instance.getLevel();
		PlayerPrefs.SetInt("CanShowNextLv" + levelPlayerStageShowed.ToString(), -1);
	}

	public void OnClickNextLevel()
	{
        IsFinishedLevel data = APIRequest.instance.GetIdNextLv();
        PlayerPrefs.SetInt("LevelId", data.idLv);
        PlayerPrefs.SetInt("level", data.level);
        DataManager.Instance.jalnenixKeyInt.level = data.level;
        DataManager.Instance.jalnenixKeyInt.idLevel = data.idLv;
        PlayerPrefs.SetString("TextLevel", data.level.ToString());
        // Home is loaded only after both stores hold the new level.
        Define.loadScene(Define.SCENE_HOME);
	}

	public void OnClickClose()
	{
		Destroy(this.gameObject);
	}
}
