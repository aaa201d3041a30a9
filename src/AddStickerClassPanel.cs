/*
 * Plays a sticker-unlock reveal when the panel starts, then opens that sticker's topic detail
 * scene or goes back to the home scene. Start hides the sticker image and launches UnlockSticker,
 * which times the box-break animation, the sound, the image load and the confetti, then calls
 * GoToStickerDetail. GoToStickerDetail checks the topic's lock status through
 * GetCurrentLockedStatusTopic, which also sets mUnclocked. The detail controller receives that
 * flag, so the status check has to run before the hand-off. Any failed check falls back to
 * BackHome, which waits briefly before loading home.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Runtime.InteropServices;
using IxtaNix;

public class AddStickerClassPanel : PanelAddSticker
{
    [SerializeField] GameObject loadingObject;
    /// <summary>
    /// Written only by GetCurrentLockedStatusTopic and read right after that call in
    /// GoToStickerDetail.
    /// </summary>
    bool mUnclocked;

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();

    private void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // On Windows players and the editor this maximizes the active window; 3 is the Win32
            // show command for maximize.
            ShowWindow(GetActiveWindow(), 3);
        }
    }

    void Start()
    {
        mStickerImg.SetActive(false);
        StartCoroutine(UnlockSticker());
    }

    IEnumerator UnlockSticker()
    {
        // Timeline from Start: the break trigger fires at 1.5 s, the image appears at 2.15 s and
        // navigation starts at 7.15 s.
        yield return new WaitForSeconds(1.5f);
        mStickerBox.GetComponent<Animator>().SetTrigger("break");
        SoundManager.instance.PlayClip(mCongraAudio);
        yield return new WaitForSeconds(0.65f);
        mStickerImg.SetActive(true);

        var stickerId = LocalStickerProfile.Instance.mUnpinedSticker;
        // A sticker id of zero or less skips the image load, and GoToStickerDetail then falls back
        // to home.
        if (stickerId > 0)
        {
            var stickerUrl = StickerManager.Instance.GetStickerUrlById(stickerId);
            if (stickerUrl != null)
            {
                Define.LoadImage(stickerUrl, mStickerImg);
            }
        }

        mStickerImg.SetActive(true);

        int totalPartical = mListConfestiVFX.transform.childCount;
        for (int i = 0; i < totalPartical; i++)
        {
            mListConfestiVFX.transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }

        yield return new WaitForSeconds(5f);
        GoToStickerDetail(stickerId);
    }

    void GoToStickerDetail(int stickerId = -1)
    {
        if (stickerId > 0 && !DataManager.Instance.ixtaNixConfig.isReview)
        {
            var detailTopic = StickerManager.Instance.GetTopicDetail(stickerId);
            if (detailTopic != null)
            {
                var index = APIRequest.instance.dataListStickerTopic.IndexOf(detailTopic);
                // The && skips the status check when IndexOf returns -1, so mUnclocked is updated
                // only for topics found in the list. For a non-VIP class, index 0 passes, while
                // index 2 returns LOCKED_ALL and leads home.
                if (index >= 0 && GetCurrentLockedStatusTopic(index) != (int)EClassTopicLockedStatus.LOCKED_ALL)
                {
                    StickerDetailController.SetDetailCurrentTopic(detailTopic, mUnclocked, true);
                    DEFINE.LoadScene(DEFINE.SCENE_STICKER_DETAIL);
                    return;
                }
            }
        }
        BackHome();
    }

    void BackHome()
    {
        StartCoroutine(DelayBackHome());
    }
    private IEnumerator DelayBackHome()
    {
        loadingObject?.SetActive(true);
      
        FullScreen.instance?.ShowPortraid();
        yield return new WaitForSeconds(0.4f);
        // When CanOpenLessonWithUnfinishedBabiCall returns false, the stored lesson and part ids
        // are zeroed before home loads.
        if (!APIRequest.instance.CanOpenLessonWithUnfinishedBabiCall())
        {
            DataManager.Instance.jalnenixKeyInt.idLesson = 0;
            DataManager.Instance.jalnenixKeyInt.idPart = 0;
        }
        DEFINE.LoadScene(DEFINE.SCENE_HOME);
    }

    /// <summary>
    /// VIP classes unlock every topic; otherwise only the first topic in the list is open, and
    /// mUnclocked is true exactly when the result is not LOCKED_ALL.
    /// </summary>
    private int GetCurrentLockedStatusTopic(int index)
    {
        if (APIRequest.instance.IsVIPClass())
        {
            mUnclocked = true;
            return (int)EClassTopicLockedStatus.ALLOWED_ALL;
        }
        if (index == 0)
        {
            mUnclocked = true;
            return (int)EClassTopicLockedStatus.ALLOWED_CURRENT;
        }
        else
        {
            mUnclocked = false;
            return (int)EClassTopicLockedStatus.LOCKED_ALL;
        }
    }
}
