/*
 * Warning popup that pauses background music while it exists and resumes it when destroyed. Its
 * study button jumps to the first part not marked complete, but only in the L1U01B01 trial view.
 * It logs an analytics event in every case.
 */
using UnityEngine;

public class PanelPopUpCanhBaoHocTap : MonoBehaviour
{
    void Start()
    {
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    public void DestroyObject()
    {
        HomeManager.instance.ChangeValueShowWarningKQHT(false);
        Destroy(this.gameObject);
    }

    public void OnClickStudyingNow()
    {
        if (DataManager.Instance.jalnenixKeyBool.isShowTrialLessonNewView && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01"))
        {
            for (int i = 0; i < HomeManager.instance.listPart.Count; i++)
            {
                // Only the first incomplete part is opened; break stops the scan after it.
                if (!HomeManager.instance.listPart[i].ImgComplete.activeSelf)
                {
                    DataManager.Instance.jalnenixKeyBool.isBackPart = false;
                    DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
                    HomeManager.instance.GoToNextPart(i);
                    break;
                }
            }
        }
        UsingFirebaseAnalytic.instance.SendTrackingEvent("clickon_study_warning");
    }

    private void OnDestroy()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
    }
}
