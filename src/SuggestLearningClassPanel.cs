/*
 * On Study Now, copies the unfinished lesson returned by APIRequest into the home lesson and
 * progress state, then returns to the home scene; Close only destroys the popup. GoToHome shows a
 * waiting indicator, switches to portrait, unloads the supermarket bundle when leaving that scene
 * and waits 250 ms before loading.
 */
using UnityEngine;
using IxtaNix;
using Cysharp.Threading.Tasks;
public class SuggestLearningClassPanel : MonoBehaviour
{
    void Start()
    {
    }

    public void OnClickStudyNow()
    {
        var unfinishedLesson = APIRequest.instance.GetUnfinishedLesson();
        if (unfinishedLesson != null)
        {
            // Clearing the record first keeps stale fields from an earlier lesson out of what is
            // filled below.
            DataManager.Instance._homeLessonCurrent.Reset();

            DataManager.Instance._homeLessonCurrent._id = unfinishedLesson.id;
            DataManager.Instance._homeLessonCurrent._idUnit = unfinishedLesson.unitId;
            DataManager.Instance._homeLessonCurrent._urlImg = unfinishedLesson.imgLearned;
            DataManager.Instance._homeLessonCurrent._nameVi = unfinishedLesson.nameVi;
            DataManager.Instance._homeLessonCurrent._nameEn = unfinishedLesson.name;
            DataManager.Instance._homeLessonCurrent._score = APIRequest.instance.GetLessonPointClass(unfinishedLesson.id.ToString());
            DataManager.Instance._homeLessonCurrent._descriptions = unfinishedLesson.description;
            // Image path under the local folder, named by lesson id.
            DataManager.Instance._homeLessonCurrent._path = DEFINE.PATH_LOCAL + "/" + unfinishedLesson.id + ".png";

            // Progress restarts at zero for lesson, part and step within the lesson's unit.
            DataManager.Instance.jalnenixKeyBool.isLessonComplete = false;
            DataManager.Instance.jalnenixKeyInt.idLesson = 0;
            DataManager.Instance.jalnenixKeyInt.idPart = 0;
            DataManager.Instance.jalnenixKeyInt.idStep = 0;
            DataManager.Instance.jalnenixKeyInt.idUnit = unfinishedLesson.unitId;
            DataManager.Instance.ixtaNixConfig.sourceLesson = SOURCE_LESSON_FROM.STICKER;

            if (DataManager.Instance._homePartData != null)
            {
                DataManager.Instance._homePartData.Reset();
            }
            DataManager.Instance.ixtaNixConfig.sourceDataFrom = SOURCE_DATA_FROM.CHOOSE_STICKER;
        }
        // Runs whether or not a lesson was found; without one, home opens with the previous lesson
        // data.
        GoToHome().Forget();
    }
    private async UniTaskVoid GoToHome()
    {
        WaitingCycle.WaitingForResponse();
        FullScreen.instance.ShowPortraid();
        if (DEFINE.getNameScene().Equals(DEFINE.SCENE_SUPER_MARKET))
        {
            FindObjectOfType<SupermarketLobyGame>()?.UnLoadBundle();
        }
        // ignoreTimeScale is false, so this delay advances with scaled time on the Update loop.
        await UniTask.Delay(250, false, PlayerLoopTiming.Update);
        DEFINE._currentMenu = BottomMenu.HOME;
        DEFINE.LoadScene(DEFINE.SCENE_HOME);
    }
    /// <summary>
    /// Closing leaves all lesson data untouched.
    /// </summary>
    public void OnClickClose()
    {
        DestroyPopup();
    }

    private void DestroyPopup()
    {
        Destroy(gameObject);
    }
}
