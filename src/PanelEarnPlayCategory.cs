/*
 * Shows a sprite picked by the count of completed category lessons. OnLearn finds the first
 * unfinished level in the user profile and stores it in PlayerPrefs and DataManager. It then looks
 * up that level's display id in the home data, tells any open game loaders to quit, sets the
 * category-learning flags, loads the home scene and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PanelEarnPlayCategory : MonoBehaviour
{[SerializeField] private Image iconNum;
    [SerializeField] private List<Sprite> iconNumSprite;
    public void OnClose()
    {
        Destroy(gameObject);
    }
    private void Start()
    {
        InitData();
    }

    private void InitData()
    {
        // The index is the count minus one, so a count of 1 shows the first sprite. The count must
        // lie between 1 and the number of sprites.
        iconNum.sprite = iconNumSprite[DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson - 1];
        iconNum.SetNativeSize();
    }
    public void OnLearn()
    {
        // 24 is kept when profile data is missing or no level is found unfinished.
        var idLevel = 24;
        if(APIRequest.instance.profileUser.data != null)
        foreach (var levelInfos in APIRequest.instance.profileUser.data.levelInfos)
        {
            if (!levelInfos.Value.isFinishedLevel)
            {
                // The first unfinished entry met in enumeration order wins, with its key parsed as
                // an int.
                idLevel = int.Parse(levelInfos.Key);
                Debug.Log("Level fined: " + idLevel);
                break;
            }
        }
        PlayerPrefs.SetInt("LevelId", idLevel);
        DataManager.Instance.jalnenixKeyInt.idLevel = idLevel;
        DataManager.Instance.jalnenixKeyInt.level = Define.getLevelByLevelId(idLevel);
        var LevelId = 1;
        if (idLevel != -1)
        {
            if (APIRequest.instance?.dataHome?.data?.Count > 0)
            {
                foreach (var tempLevi in APIRequest.instance.dataHome.data)
                {
                    // When several entries match, the last one sets LevelId. With no match,
                    // LevelId stays 1.
                    if (tempLevi.id == idLevel)
                    {
                        LevelId = tempLevi.levelId;
                    }
                }
            }
        }

        var marketGamesLoader = FindObjectOfType<MarketGamesLoader>();
        marketGamesLoader?.ActiveLoadingQuit();
        LocalStickerProfile.Instance.mIsEnterLastLession = true;
        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = true;
        PlayerPrefs.SetString("TextLevel", LevelId.ToString());
        var supermarketLoader = FindObjectOfType<SupermarketLobyGame>();
        supermarketLoader?.ForceQuitToLearn();
        Define.loadScene(Define.SCENE_HOME);
        OnClose();
    }
}
