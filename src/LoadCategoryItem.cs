/*
 * Starts a category game. Platform id 9999 loads the SupperMarketGame scene directly; otherwise
 * the game info is requested from APIRequest, and on success with data and a URL the id and URL
 * are stored on APIRequest before the category game scene loads after DEFINE.TIME_LOADING.
 */
using IxtaNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadCategoryItem : MonoBehaviour
{
    public GameObject PopUp;
    public CanvasScaler Canvas;

    public void LoadItem(int exerciseID, int platformId = -1)
    {
        if (platformId == 9999)
        {
            SceneManager.LoadSceneAsync("SupperMarketGame");
            return;
        }

        if (APIRequest.instance != null)
            StartCoroutine(APIRequest.instance.ApiGetGameInfo(exerciseID,
                CallbackApiGetGameInfo));
    }

    void CallbackApiGetGameInfo(bool callback, int exerciseID, string url)
    {
        if (callback)
        {
            // A success with no cached entry or an empty URL only logs and stops, leaving the
            // stored id and URL as they were.
            if (APIRequest.instance.dicData[exerciseID.ToString()] == null || string.IsNullOrEmpty(url))
            {
                Debug.Log("[Category] Getting data failed.");
                return;
            }

            APIRequest.instance.CategoryExerciseID = exerciseID;
            APIRequest.instance.CategoryURL = url;

            LoadGame();
        }
        else
        {
            DoPopUp();
        }
    }

    void LoadGame()
    {
        SoundManager.instance.PauseIsPlayMusicBackGround(true);

        TaskUtil.Delay(this, () =>
        {
            DEFINE.LoadScene(DEFINE.SCENE_CATEGORY_GAME);
        }, DEFINE.TIME_LOADING);
    }

    void DoPopUp()
    {
    }
}
