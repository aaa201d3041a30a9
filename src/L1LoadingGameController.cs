/*
 * Drives the loading screen while game resources download, checking connectivity and the download
 * mapper each frame. When the network is slow or downloads keep failing, it switches to a slower
 * fake progress animation, offers a wait-or-quit dialog, or shows a disconnect popup and reloads
 * the L1 scene. Start links the panel to the gameplay manager and begins the normal fake progress.
 * Tracking needs both SetCurrentDownloadGames and isStartGetResourcesGame set. isStopDownload is
 * shared by the offline timer and the repeated-error check, so those two paths request the
 * disconnect popup only once between them.
 */
using Firebase.Analytics;
using Lean.Localization;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class L1LoadingGameController : MonoBehaviour
{
    public L1GameManager gameplayController;
    public L1PanelLoading panelLoading;
    public GameObject loadingCirclePrefab;
    public GameObject PanelPopUpPanelThongBao;

    public bool isStartGetResourcesGame;

    /// <summary>
    /// Makes sure PlayDoneLoading is called only once, because nothing ever resets this flag.
    /// </summary>
    protected bool isLoadding1Lan;
    protected Coroutine coroutineContinueWaiting;

    // Biến dùng để check game load yếu/ko kết nối internet
    protected bool isSlowNetworkSpeed;
    protected bool isStopDownload;
    protected float timerNetworkError;
    protected float timerLoading;
    /// <summary>
    /// Seconds the slider has sat at or above 0.99 while still downloading. The "&lt;= 60" check in
    /// Update stops the counting soon after the dialog is raised.
    /// </summary>
    protected float timerLoad99;

    private int mCurrentPartID = -1;

    DataGameMapper currentDownloadGames;

    private void OnDestroy()
    {
        if (coroutineContinueWaiting != null){
            StopCoroutine(coroutineContinueWaiting);
        }
        // StopAllCoroutines also covers the wait coroutine, so the explicit stop above changes
        // nothing.
        StopAllCoroutines();
    }

    private void OnDisable()
    {
        if (panelLoading)
        {
            panelLoading.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        SetManager();
        timerNetworkError = 0;
        timerLoading = 0;
        timerLoad99 = 0;
        panelLoading.PlayFakeLoading(false);
    }

    public void SetCurrentDownloadGames(DataGameMapper dataGameMapper){
        currentDownloadGames = dataGameMapper;
    }


    void Update()
    {
        // The timer counts continuous offline time while the panel is shown; once past 30 s the
        // popup and scene reload are requested a single time.
        if (!CheckInternetConnection.CheckConnectionNow() && panelLoading.gameObject.activeSelf){
            timerNetworkError += Time.deltaTime;
            if (timerNetworkError >= 30f && !isStopDownload){
                isStopDownload = true;
                ShowMessageLostInternetConnection();
            }
        }
        else{
            timerNetworkError = 0;
        }

        // timerLoading counts only while all three conditions hold. For example, once it passes 50
        // s and the mapper reports a slow network, the panel restarts its fake progress in slow
        // mode.
        if (currentDownloadGames != null && isStartGetResourcesGame && currentDownloadGames.CheckTotalFiles()){
            
            timerLoading += Time.deltaTime;
            // Bắt đầu get resource của game
            if (currentDownloadGames.IsDownloading()){
                // Nếu ko phải mạng yếu, còn load chậm hơn 50s => mạng yếu
                if (!isSlowNetworkSpeed && timerLoading > 50 && currentDownloadGames.IsSlowNetwork()){
                    isSlowNetworkSpeed = true;
                    // With true, the panel's fake loading resumes from the current slider value
                    // and advances in 0.004 steps instead of 0.1 or 0.01.
                    panelLoading.PlayFakeLoading(true);
                }
                // Nếu tải lỗi nhiều lần => ngưng tải => hiện thông báo mời người dùng vào sảnh
                if (!isStopDownload && currentDownloadGames.IsErrorDownloadingManyTimes()){
                    isStopDownload = true;
                    ShowMessageLostInternetConnection();
                }

                // Bắt đầu ẩn hiện panel hỏi người dùng có bỏ lượt hay chờ thêm
                if (panelLoading._slider.value >= 0.99f && timerLoad99 <= 60){
                    timerLoad99 += Time.deltaTime;
                    if (timerLoad99 >= 60){
                        ShowPanelQuitOrContinueWaiting();
                    }
                }
            }
            else{
                // Stopping the wait coroutine here keeps its 120 s timer from raising the
                // disconnect popup after the download has already finished.
                if (coroutineContinueWaiting != null){
                    StopCoroutine(coroutineContinueWaiting);
                }

                isSlowNetworkSpeed = false;
                //  Tải xong, start hiển thị
                isStartGetResourcesGame = false;
                if (!isLoadding1Lan){
                    isLoadding1Lan = true;
                    panelLoading.PlayDoneLoading();
                }
            }
        }

        panelLoading.ShowTextPercentLoading();
    }

    public void ShowMessageLostInternetConnection(){
        // The popup is parented under the object tagged "PopupRoot" and moved to the last sibling
        // so it draws on top. The L1 scene load is requested right after it.
        var panelNotification = Instantiate(PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
        panelNotification.transform.SetAsLastSibling();
        panelNotification.GetComponent<PanelPopUpThongBaoUnLock>().ShowPopupDisconnectNetwork();
        Define.loadScene(Define.SCENE_L1_NEW);
    }

    void ShowPanelQuitOrContinueWaiting(){
        // The first callback clears the download flag and reloads the scene. The second gives the
        // download one more grace period through WaitMoreTimesToLoadResource.
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                LeanLocalization.GetTranslationText("message/retryConnection"), "",
                                LeanLocalization.GetTranslationText("common/close"), LeanLocalization.GetTranslationText("common/wait"),
                                PopupManager.DialogType.YesNoDialog, gameplayController.canvas_2, () => {
                                    isStartGetResourcesGame = false;
                                    Define.loadScene(Define.SCENE_L1_NEW);
                                }, () => {
                                    coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
                                });
    }

    IEnumerator WaitMoreTimesToLoadResource(){

        // If the download does not finish within these 120 s, the disconnect popup and scene
        // reload follow.
        yield return new WaitForSeconds(120);
        ShowMessageLostInternetConnection();
    }


    public void OnListGameLoadDone()
    {
        panelLoading.OnListGameLoadDone();
    }

    void SetManager()
    {
        panelLoading.GetGameplayController(gameplayController);
    }
}
