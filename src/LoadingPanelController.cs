using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxtaNix;
using DG.Tweening;
using System;
using System.Runtime.InteropServices;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using UnityEngine.UI;

public class LoadingPanelController : MonoBehaviour
{
    public StatusManagerWhilePlayingGame                gameplayController;
    public IxtaNix.PanelLoadingGameController     panelLoading;
    public GameObject                                   loadingCirclePrefab;
    public bool                                         isStartGetResourcesGame = false;

    protected bool                                      isLoadding1Lan = false;
    protected Coroutine                                 cortinFakeLoading = null;
    protected Coroutine                                 coroutineContinueWaiting = null;
    protected bool                                      isSlowNetworkSpeed = false;
    protected bool                                      isStopDownload = false;

    protected float                                     timerNetworkError;
    protected float                                     timerLoading;
    protected float                                     timerLoad99;

    private int mCurrentPartID = -1;

    #region Methods
    // * // --------------------------------------------------------------------------
    //# Unity Method
    // * // --------------------------------------------------------------------------

    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();


    void Start()
    {
        // Calls user32.dll, so this only works on Windows; 3 is passed as the show command for the
        // active window.
#if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
        ShowWindow(GetActiveWindow(), 3);
#endif
        mCurrentPartID = DataManager.Instance.getIdPart();
        // Find returns null when the current part id is absent, which makes this line throw.
        if (LessonAndPartIdentity.partIdentity.Find((a) => a.partIdentity == mCurrentPartID).statusDoneResources) {
            StartCoroutine(doneLoading());
            return;
        }
        this.timerNetworkError = 0;
        this.timerLoading = 0;
        this.timerLoad99 = 0;
        // The fake bar starts only when resources are not yet done; the early return skips the
        // timer resets.
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
    }
    
    #region Driver Prepare;
    private DataGameMapper currentDownloadGames = null;
    public void SetCurrentDownloadGames(DataGameMapper dataGameMapper) {
        this.currentDownloadGames = dataGameMapper;
    }
    #endregion

    private void OnDisable()
    {
        if (panelLoading)
        {
            panelLoading.gameObject.SetActive(false);
        }
    }



    private void Update()
    {
        if (!CheckInternetConnection.CheckConnectionNow() && panelLoading.gameObject.activeSelf)
        {
            timerNetworkError += Time.deltaTime;
            // Counts only while the panel is visible and offline; each 30 s offline the warning and
            // failure callback fire once and the timer restarts.
            if (timerNetworkError >= 30f) //Nếu trong 30s không có mạng
            {
                timerNetworkError = 0;
                ShowMessageLostInternetConnection();
                if (gameplayController)
                {
                    gameplayController.OnDownloadFail_NoInternet(timerLoading);
                }
            }
        }
        else
        {
            timerNetworkError = 0;
        }
        // Load timing starts only after the mapper is set, fetching has begun and CheckTotalFiles
        // passes.
        if (currentDownloadGames != null && isStartGetResourcesGame && currentDownloadGames.CheckTotalFiles()) // Check if currentDownloadGames != null before checking done loading;
        {
            timerLoading += Time.deltaTime;

            if (currentDownloadGames.IsDownloading())
            {
                // Switches to the slow bar at most once, and only after more than 50 s of loading.
                if (!isSlowNetworkSpeed && timerLoading > 50f && currentDownloadGames.IsSlowNetwork())
                {
                    isSlowNetworkSpeed = true;
                    Debug.Log("Chuyen sang fake loading mang cham!!!");
                    StopCoroutine(cortinFakeLoading);
                    cortinFakeLoading = StartCoroutine(FakeLoading(true));
                }
                // isStopDownload keeps the repeated-error warning to one report.
                if (!isStopDownload && currentDownloadGames.IsErrorDownloadingManyTimes())
                {
                    isStopDownload = true;
                    ShowMessageLostInternetConnection();
                    if (gameplayController)
                    {
                        gameplayController.OnDownloadFail_NoInternet(timerLoading);
                    }
                }

                // Once the bar reaches 99% it may wait up to 60 s before the quit-or-wait dialog;
                // timerLoad99 then exceeds 60, so the dialog opens only once.
                if (panelLoading._slider.value >= 0.99)
                {
                    if (timerLoad99 <= 60)
                    {
                        timerLoad99 += Time.deltaTime;

                        if (timerLoad99 >= 60)
                        {
                            ShowPanelQuitOrContinueWaiting();
                        }
                    }
                }
            }
            else
            {
                if (coroutineContinueWaiting != null)
                {
                    StopCoroutine(coroutineContinueWaiting);
                }
                // Load time is logged only for a first load outside native builds and live
                // classes; the flag is then cleared for the next load.
                if (!AuditLoadGamePart.reloadOrLearnAgain && !DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS && !gameplayController._isLiveClass)
                {
                    UsingFirebaseAnalytic.instance.PartLoadDone(DataManager.Instance.jalnenixKeyString.part_Code,timerLoading.ToString());
                }
                AuditLoadGamePart.reloadOrLearnAgain = false;
                isSlowNetworkSpeed = false;
                // Do when done loading
                isStartGetResourcesGame = false; // Done loading now!

                // isLoadding1Lan stops doneLoading from starting again while Update keeps running.
                if (!isLoadding1Lan)
                {
                    isLoadding1Lan = true;
                    StartCoroutine(doneLoading());
                }
            }

        }

        // Floors the slider to a whole percent, e.g. 0.987 shows "Loading...98%".
        panelLoading.textLoading.text = "Loading..." + ((int)Math.Floor(panelLoading._slider.value*100)).ToString() + "%";
    }

    /// <summary>
    /// The loop waits for each step's tween to finish before issuing the next one.
    /// </summary>
    protected IEnumerator FakeLoading(bool isSlowNetworkSpeed)
    {
        if (panelLoading)
        {
            if (!isSlowNetworkSpeed)
            {
                float value = 0;
                while (value<0.99f)
                {
                    if (!gameObject.activeInHierarchy)
                    {
                        yield break;
                    }

                    // Normal mode steps by 0.1 to 0.3, then 0.01 up to 0.99; slow mode steps 0.004
                    // from the current value.
                    if (value < .3f)
                    {
                        value += .1f;
                    }
                    else
                    {
                        value += .01f;
                    }

                    Tween stepTween = panelLoading._slider.DOValue(value, 2.5f);
                    panelLoading.FillFake.GetComponent<Image>().DOFillAmount(value, 2.5f);
                    yield return stepTween.WaitForCompletion();
                }
            }
            else
            {
                float value = panelLoading._slider.value;
                while (value < 0.99f)
                {
                    if (!gameObject.activeInHierarchy)
                    {
                        yield break;
                    }

                    value += .004f;
                   

                    Tween stepTween = panelLoading._slider.DOValue(value, 2.5f);
                    panelLoading.FillFake.GetComponent<Image>().DOFillAmount(value, 2.5f);
                    yield return stepTween.WaitForCompletion();
                }
            }
        }
        yield break;
    }

    public void OnListGameLoadingDone()
    {
        panelLoading._slider.DOValue(1f, 0.5f).OnComplete(() =>
        {

        });
        panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1f, 0.5f);
        // Text reads the slider before the 0.5 s tween moves it, so it shows the old value.
        panelLoading.textLoading.text = "Loading..." + ((int)(panelLoading._slider.value*100)).ToString() + "%";
    }

    IEnumerator doneLoading()
    {
        yield return new WaitForSeconds(0.3f);

        // When the fake bar was running its tweens are killed first so they cannot overwrite the
        // 0.95 target.
        if (cortinFakeLoading != null)
        {
            DOTween.Kill(panelLoading._slider);
            DOTween.Kill(panelLoading.FillFake.GetComponent<Image>());
            StopCoroutine(cortinFakeLoading);

            panelLoading._slider.DOValue(0.95f, 1f).OnComplete(() =>
            {

            });
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(0.95f, 1f);
            panelLoading.textLoading.text = "Loading..." + ((int)(panelLoading._slider.value * 100)).ToString() + "%";
        }
        else
        {
            panelLoading._slider.DOValue(1f, 1f).OnComplete(() =>
            {

            });
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1f, 1f);
        }


        // The 1.3 s wait lets the 1 s bar tween finish before games start.
        yield return new WaitForSeconds(1.3f);

        // Both of the first two part codes send the same log report with code "10".
        if (DataManager.Instance.jalnenixKeyString.part_Code == "L1U01B01P01")
        {
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), DataManager.Instance.getIdPart().ToString(), "", "10"));
        }
        else if (DataManager.Instance.jalnenixKeyString.part_Code == "L1U01B01P02")
        {
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), DataManager.Instance.getIdPart().ToString(), "", "10"));
        }

        // Setting this flag hands control to the gameplay controller to create the games.
        gameplayController._StartInstantiateGames = true;
    }

    public void ShowMessageLostInternetConnection()
    {
        this.PostEvent(IxtaNix.EventID.SHOW_NETWORK_DISCONNECT, true);
    }

    private void ShowPanelQuitOrContinueWaiting()
    {
        string titleNetwork = LeanLocalization.GetTranslationText("common/notification", null, true);
        string contentNetwork = LeanLocalization.GetTranslationText("message/retryConnection", null, true);
        string negativeNetwork = LeanLocalization.GetTranslationText("common/close", null, true);
        string positiveNetwork = LeanLocalization.GetTranslationText("common/wait", null, true);

        // Close records the cancel, stops fetching and loads the home scene; wait starts a 120 s
        // timer.
        PopupManager.PopUpDialog(titleNetwork, contentNetwork, "", negativeNetwork, positiveNetwork, PopupManager.DialogType.YesNoDialog, gameplayController.canvas_2, () =>
        {
            var eventValue = new Dictionary<string, string>
            {
                {"PartId", DataManager.Instance.getIdPart().ToString()},
                {"DownloadTime", FindObjectOfType<StatusManagerWhilePlayingGame>().getTimeDownload().ToString()}
            };
            UsingFirebaseAnalytic.instance.TriggerCancelDownloadPartWhileLoading(eventValue);
            isStartGetResourcesGame = false;
            Define.loadScene(Define.SCENE_HOME);
            if (gameplayController)
            {
                gameplayController.OnDownloadReachTimeout(timerLoading, true);
            }
        }, () =>
        {
            coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
            gameplayController.OnDownloadReachTimeout(timerLoading, false);
        });
    }

    private IEnumerator WaitMoreTimesToLoadResource()
    {
        // If still here after 120 s, the lost-connection message and final failure are raised.
        yield return new WaitForSeconds(120);
        ShowMessageLostInternetConnection();
        if (gameplayController)
        {
            gameplayController.OnDownloadFailLastTry();
        }
    }

    private void OnDestroy()
    {
        if (cortinFakeLoading != null)
        {
            StopCoroutine(cortinFakeLoading);
        }

        if (coroutineContinueWaiting != null)
        {
            StopCoroutine(coroutineContinueWaiting);
        }
        // Also stops doneLoading, FakeLoading and the wait timer started without stored handles.
        StopAllCoroutines();
    }
    #endregion
}
