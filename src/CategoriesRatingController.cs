/*
 * Runs the result screen after a category exercise. It starts a timer that leaves the scene, posts
 * the exercise's points to the server, plays the star and character effects, and marks the game
 * state as completed. The scene chosen after the timer depends on the category type that
 * LoadGameData or LoadSongData stored in shared state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using IxtaNix;


public class CategoriesRatingController : PartResultController
{
    private Coroutine nextSceneCoroutine;
    void Start()
    {
        Init();
    }

    void Init()
    {
        nextSceneCoroutine = StartCoroutine(LoadNextScene());
        UpPointToServer();
        StartCoroutine(PlayCharacter());
        NumberStar = DataManager.Instance.jalnenixKeyInt.numberStar;
        // The new container takes PointSinhPhaoHoaGiay as a child, so destroying the container in
        // OnDestroy removes that object too.
        PhaoHoaGiay = new GameObject("PhaoHoaGiay");
        PointSinhPhaoHoaGiay.SetParent(PhaoHoaGiay.transform);
        SoundManager.instance.fxSource.PlayOneShot(star_box_bg);
        AnimationStar.GetComponent<starFxController>().ea = NumberStar;

        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.COMPLETED;

        // One star shows "Good job!", three show "Excellent!", and any other count, such as 2 or
        // 0, shows "Perfect!".
        if (NumberStar == 1)
        {
            textGoodJob.text = "Good job!";
        }
        else if(NumberStar == 3)
        {
            textGoodJob.text = "Excellent!";
        }
        else
        {
            textGoodJob.text = "Perfect!";
        }
    }

    void UpPointToServer()
    {
        // Missing profile or user ids are sent as "-1".
        string profile_id = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string user_id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        string level_id = Define.GetLevelIdByLevel_Babi(DataManager.Instance.jalnenixKeyInt.level).ToString();
        string sub_exercise_id = APIRequest.instance.CategoryExerciseID.ToString();
        string unit_id = PanelCategoryListGameUnitController.unitID.ToString();
        string point = "";
        try
        {
            point = APIRequest.instance.upPoint.steps[sub_exercise_id].point.ToString();
        }
        catch 
        {
            point = "100";
        }
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        var idStep = APIRequest.instance.CategoryExerciseID;
        // The step is marked completed locally, without duplicates, before the request is sent and
        // regardless of its result; the callback ignores the result.
        if (!CategoryPointData.idStepCompleted.Exists(x => x == idStep)) CategoryPointData.idStepCompleted.Add(idStep);
        StartCoroutine(APIRequest.instance.ApiCategoryUpPoint(profile_id, user_id, sub_exercise_id, point, unit_id, level_id, token, UpPointCallback));
    }

    void UpPointCallback(bool result)
    {
  
    }

    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(9f);
        ShowLoading(true);
        yield return new WaitForSeconds(0.5f);
        // The enum's zero value goes to the story detail scene. Any other type rotates the screen
        // to portrait and waits half a second before loading the categories scene.
        if (DataManager.Instance.jalnenixState.typeCategoryGameOn == default(TYPE_CATEGORY_GAME_ON))
        {        
            DEFINE.LoadScene(DEFINE.SCENE_CATEGORY_STORY_DETAIL);
        }
        else
        {        
            FullScreen.instance.ShowPortraid();
            yield return new WaitForSeconds(0.5f);
            DEFINE.LoadScene(DEFINE.SCENE_CATEGORIES);
        }
    }

    void OnDestroy()
    {
        Destroy(PhaoHoaGiay);
    }
}
