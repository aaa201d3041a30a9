/*
 * Runs a popup that plays a downloaded video several times, with a fallback image layout when no
 * video is available, and times the menu and feedback cards around each pass. Start shows the
 * loading overlay and picks the fallback path when the shared download state is the enum default;
 * otherwise it sets the URL, hooks VideoPlayer events and loads feedback sprites. After
 * preparation the popup plays and schedules its own destruction after the clip length times the
 * loop count, while Update counts that time down on screen. The close and register buttons sort
 * elapsed seconds into analytics buckets before leaving.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class PopupVideoController : MonoBehaviour
{
    [SerializeField]
    private GameObject menu;
    [SerializeField]
    private GameObject bgVideo;
    [SerializeField]
    private GameObject video;
    [SerializeField]
    private GameObject loading;
    [SerializeField]
    private GameObject imgDefault;
    [SerializeField]
    private RectTransform rectMenu;
    [SerializeField]
    private RectTransform rectBgVideo;
    [SerializeField]
    private RectTransform rectVideo;
    [SerializeField]
    private RectTransform rectFeedBack;
    [SerializeField]
    private RectTransform title;
    [SerializeField]
    private TextMeshProUGUI txtCountDown;
    [SerializeField]
    private List<RectTransform> feedBacks;
    [SerializeField]
    private VideoPlayer videoPlayer;

    /// <summary>
    /// Seconds left on the countdown; it stays zero until EndVideoAuto sets it, which keeps Update
    /// idle.
    /// </summary>
    private float videoDurations;
    /// <summary>
    /// Total planned seconds; videoTimeReal minus videoDurations gives the elapsed time used by
    /// both tracking methods.
    /// </summary>
    private float videoTimeReal;
    /// <summary>
    /// Counts loopPointReached events so replays stop after Spin.SpinGift.TIME_LOOP_VIDEO of them.
    /// </summary>
    private int countCompleted;

    // Start is called before the first frame update
    void Start()
    {
        ShowLoading(true);
        // The enum's default value selects the static image layout instead of the player.
        if (Spin.SpinGift.stateDownload == default(Spin.STATE_DOWNLOAD))
        {
            ReadDataDefault();
        }
        else
        {
            ReadDataNormal();
        }
    }

    private void ReadDataDefault()
    {
        loading.SetActive(false);
        imgDefault.SetActive(true);
        video.SetActive(false);

        // Zero-duration tweens place the menu and background at once, at the same X values
        // ShowMenu(true) animates to.
        rectMenu.DOAnchorPosX(-256, 0);
        rectBgVideo.DOAnchorPosX(-115, 0);
        imgDefault.GetComponent<RectTransform>().DOAnchorPosX(-115, 0);

        txtCountDown.gameObject.SetActive(false);

        CheckShowFeedBack();
        CheckDisableFeedBack();
    }

    private void ReadDataNormal()
    {
        ReadDataVideo();
        ReadDataFeedBack().Forget();
    }

    private void ReadDataVideo()
    {
        InitData();
    }

    private async UniTaskVoid ReadDataFeedBack()
    {
        // Waits one second, then loads Feedback_1.png, Feedback_2.png and so on in order, one
        // entry per feedBacks item, awaiting each load before the next.
        await UniTask.Delay(1000);

        for (int i = 0; i < feedBacks.Count; i++)
        {
            await JalnenixTask.TaskLoadImage(
            $"{Spin.SpinGift.FEEDBACK_PATH}/Feedback_{(i + 1)}.png", i + 1,
            sp =>
            {
                feedBacks[i].GetComponent<Image>().sprite = sp;
            },
            () =>
            {
                // A failed image load does nothing, so that card keeps its current sprite.
                return;
            }
        );
        }
    }

    private void InitData()
    {
        videoPlayer.url = Spin.SpinGift.VIDEO_PATH;

        // Pulses the title between full and 0.95 scale, one second each way, with no end.
        title.DOScale(new Vector3(.95f, .95f, .95f), 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        TrackingView();

        StartVideo();

        videoPlayer.Prepare();

        videoPlayer.prepareCompleted += OnVideoPrepared;
        videoPlayer.loopPointReached += OnMovieFinished;
        videoPlayer.errorReceived += OnVideoError;
    }

    void OnMovieFinished(VideoPlayer player)
    {
        // With TIME_LOOP_VIDEO = 2, counts 1 and 2 replay the clip; on count 3 the method returns
        // and playback stops.
        countCompleted++;
        if (countCompleted > Spin.SpinGift.TIME_LOOP_VIDEO)
            return;
        
        videoPlayer.Play();
        
        // StartVideo schedules the menu to return after 6 s, and CompleteVideoLoop then slides it
        // out at once, so each replay starts with the menu hidden.
        StartVideo();
        CompleteVideoLoop();
    }

    void OnVideoPrepared(VideoPlayer player)
    {
        // After a half-second delay the loading overlay is hidden and the clip length is stored,
        // truncated to whole seconds, before playback starts.
        TaskUtil.Delay(this, () =>
        {
            ShowLoading(false);

            Spin.SpinGift.stateVideo = Spin.STATE_VIDEO.SUCCESS;
            Spin.SpinGift.VIDEO_TIME_DEFAULT = (int)videoPlayer.length;

            videoPlayer.Play();
            EndVideoAuto();
        }, .5f);
    }

    void OnVideoError(VideoPlayer source, string message)
    {
        // On error the fallback layout is shown and StartDownloadTotal is called on the
        // PopupVideoDownloadForce component of DataManager.Instance.
        TaskUtil.Delay(this, () =>
        {
            ShowLoading(false);

            Spin.SpinGift.stateVideo = Spin.STATE_VIDEO.FAILED;

            ReadDataDefault();
            DataManager.Instance.GetComponent<Spin.PopupVideoDownloadForce>().StartDownloadTotal();
        }, .5f);
    }

    private void StartVideo()
    {
        // Hides every card before the reveal timers are scheduled again.
        for (int i = 0; i < feedBacks.Count; i++)
        {
            feedBacks[i].gameObject.SetActive(false);
        }

        CheckShowMenu();
        CheckShowFeedBack();
        CheckDisableFeedBack();
    }

    private void CompleteVideoLoop()
    {
        for (int i = 0; i < feedBacks.Count; i++)
        {
            feedBacks[i].gameObject.SetActive(false);
        }

        ShowMenu(false);
    }

    private void EndVideoAuto()
    {
        // For a 20 s clip and TIME_LOOP_VIDEO = 2 both fields become 40, and the object is
        // destroyed 40 s later.
        videoDurations = Spin.SpinGift.VIDEO_TIME_DEFAULT * Spin.SpinGift.TIME_LOOP_VIDEO;
        videoTimeReal = Spin.SpinGift.VIDEO_TIME_DEFAULT * Spin.SpinGift.TIME_LOOP_VIDEO;

        TaskUtil.Delay(this, () =>
        {
            Destroy(gameObject);
        }, (int)videoDurations);
    }
    private void Update()
    {
        if (videoDurations <= 0)
            return;

        videoDurations -= Time.deltaTime;
        // Shows the remaining time truncated to whole seconds, so 12.7 displays as 12.
        txtCountDown.text = "Tiếp tục sau " + ((int)videoDurations).ToString() + " s";
    }

    private void TrackingView()
    {
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopupVideo;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupVideo);
        NonVipInstall.typePopupNormal = NonVipInstall.TYPE_POPUP_NORMAL.PopupVideo;

        // The view event is sent only when neither MHBLClass flag is on.
        if (!MHBLClass.IS_ON_MHBL_VER2 && !MHBLClass.IS_ON_MHBL_NORMAL_VER3)
        {
            Spin.SpinGift.TrackingNormal_PopUp_View();
        }
    }

    private void TrackingClose()
    {
        if (Spin.SpinGift.stateVideo == Spin.STATE_VIDEO.FAILED)
        {
            Spin.SpinGift.closeVideo = Spin.VIDEO_CLOSE.Close_Default;
        }
        else
        {
            // Elapsed time is truncated and bucketed: 0–3 s, 4–6 s, 7–15 s, 16 s and up. With 40 s
            // total and 31.2 s left, elapsed is 8.8, truncated to 8, giving Close_15s. Before
            // playback both fields are zero, so elapsed is 0 and Close_3s is chosen unless the
            // state is FAILED.
            if ((int)(videoTimeReal - videoDurations) <= 3)
            {
                Spin.SpinGift.closeVideo = Spin.VIDEO_CLOSE.Close_3s;
            }
            else if ((int)(videoTimeReal - videoDurations) >= 4 && ((int)(videoTimeReal - videoDurations) <= 6))
            {
                Spin.SpinGift.closeVideo = Spin.VIDEO_CLOSE.Close_6s;
            }
            else if ((int)(videoTimeReal - videoDurations) >= 7 && ((int)(videoTimeReal - videoDurations) <= 15))
            {
                Spin.SpinGift.closeVideo = Spin.VIDEO_CLOSE.Close_15s;
            }
            else if ((int)(videoTimeReal - videoDurations) >= 16)
            {
                Spin.SpinGift.closeVideo = Spin.VIDEO_CLOSE.Close_From15s;
            }
        }
        Spin.SpinGift.TrackingPopupVideo_Close();
    }
    private void TrackingRegister()
    {
        // Uses the same buckets as TrackingClose but writes clickVideo.
        if (Spin.SpinGift.stateVideo == Spin.STATE_VIDEO.FAILED)
        {
            Spin.SpinGift.clickVideo = Spin.VIDEO_CLICK.Click_Default;
        }
        else
        {
            if ((int)(videoTimeReal - videoDurations) <= 3)
            {
                Spin.SpinGift.clickVideo = Spin.VIDEO_CLICK.Click_3s;
            }
            else if ((int)(videoTimeReal - videoDurations) >= 4 && ((int)(videoTimeReal - videoDurations) <= 6))
            {
                Spin.SpinGift.clickVideo = Spin.VIDEO_CLICK.Click_6s;
            }
            else if ((int)(videoTimeReal - videoDurations) >= 7 && ((int)(videoTimeReal - videoDurations) <= 15))
            {
                Spin.SpinGift.clickVideo = Spin.VIDEO_CLICK.Click_15s;
            }
            else if ((int)(videoTimeReal - videoDurations) >= 16)
            {
                Spin.SpinGift.clickVideo = Spin.VIDEO_CLICK.Click_From15s;
            }
        }
        Spin.SpinGift.TrackingPopupVideo_Click();
    }

    public void OnCloseMenu()
    {
        TrackingClose();
        Destroy(gameObject);
    }

    public void OnRegisterMenu()
    {
        TrackingRegister();
        // Zero scale hides the popup but keeps the object alive for the delayed MoveMHBL call; the
        // waiting indicator gets a null parent when HomeManager.instance is null.
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(HomeManager.instance?.canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            MHBLClass.MoveMHBL();
        }, .5f);
    }

    private void CheckShowMenu()
    {
        // Brings the menu in 6 s after each StartVideo.
        TaskUtil.Delay(this, () =>
        {
            ShowMenu(true);
        }, 6f);
    }

    private void CheckShowFeedBack()
    {
        // Reveals cards one, two and three at 3, 6 and 9 s, each becoming rectFeedBack, so
        // feedBacks needs at least three entries.
        TaskUtil.Delay(this, () =>
        {
            feedBacks[0].gameObject.SetActive(true);
            rectFeedBack = feedBacks[0];
            ShowFeedback(true);
        }, 3f);

        TaskUtil.Delay(this, () =>
        {
            feedBacks[1].gameObject.SetActive(true);
            rectFeedBack = feedBacks[1];
            ShowFeedback(true);
        }, 6f);

        TaskUtil.Delay(this, () =>
        {
            feedBacks[2].gameObject.SetActive(true);
            rectFeedBack = feedBacks[2];
            ShowFeedback(true);
        }, 9f);
    }

    private void CheckDisableFeedBack()
    {
        // Each hide shrinks whatever rectFeedBack points to then: card one at 5.5 s and card two
        // at 8.5 s, while card three stays shown.
        TaskUtil.Delay(this, () =>
        {
            ShowFeedback(false);
        }, 5.5f);

        TaskUtil.Delay(this, () =>
        {
            ShowFeedback(false);
        }, 8.5f);
    }

    private void ShowMenu(bool isShow)
    {
        if (isShow)
        {
            // The menu slides to -256, and a quarter second later the background and video shift
            // left; the hide branch moves the menu out to 350 and restores 0 and -51.
            rectMenu.DOAnchorPosX(-256, .5f);
            TaskUtil.Delay(this, () =>
            {
                rectBgVideo.DOAnchorPosX(-115, .25f);
                rectVideo.DOAnchorPosX(-165, .25f);
            }, .25f);

            return;
        }

        rectMenu.DOAnchorPosX(350, .5f);
        rectBgVideo.DOAnchorPosX(0, .25f);
        rectVideo.DOAnchorPosX(-51, .25f);
    }

    private void ShowFeedback(bool isShow)
    {
        if (isShow)
        {
            // Sets the start scale first, so every tween runs fully from 0 to 1 or from 1 to 0,
            // whatever its earlier state.
            rectFeedBack.transform.localScale = Vector2.zero;
            rectFeedBack.DOScale(Vector2.one, 0.25f);
            return;
        }

        rectFeedBack.transform.localScale = Vector2.one;
        rectFeedBack.DOScale(Vector2.zero, 0.25f);
    }

    private void ShowLoading(bool isShow)
    {
        loading.SetActive(isShow);
    }
}
