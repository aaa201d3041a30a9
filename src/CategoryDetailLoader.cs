/*
 * Loading screen for a category exercise: it starts the file download and drives the progress
 * text. It also watches for lost or slow connections. On Windows players and the editor it first
 * maximizes the active window. When the download reports success, it waits briefly and then
 * triggers the controller's game creation; the controller then destroys this component. Lost
 * connection for 30 s, a refused retry, or 120 s of extra waiting sends the user back through the
 * controller's unload or to the story detail scene.
 */
using Cysharp.Threading.Tasks;
using Lean.Localization;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using static PopupManager;


public class CategoryDetailLoader : LoadingPanelController
{
    public CategoryDetailController DetailController;
    [DllImport("user32.dll")]
    static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")]
    static extern System.IntPtr GetActiveWindow();

    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // 3 is the Win32 ShowWindow command that maximizes the window.
            ShowWindow(GetActiveWindow(), 3);
        }

        DownloadAsset(APIRequest.instance.CategoryExerciseID, APIRequest.instance.CategoryURL).Forget();
        timerNetworkError = 0;
        timerLoading = 0;
        timerLoad99 = 0;
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
    }

    private void Update()
    {
        if (panelLoading)
        {
            //Handle NetWork Error
            if (!CheckInternetConnection.CheckConnectionNow() && panelLoading.gameObject.activeSelf == true)
            {
                timerNetworkError += Time.deltaTime;
                if (timerNetworkError >= 30)
                {
                    timerNetworkError = 0;
                    ShowMessageLostInternetConnection();
                }
            }
            else
            {
                timerNetworkError = 0;
            }

            //Slow or Very Slow NetWork
            if (isStartGetResourcesGame)
            {
                timerLoading += Time.deltaTime;
                // After 50 s the fake progress coroutine is restarted in slow mode, once per
                // loader.
                if (!isSlowNetworkSpeed && timerLoading > 50)
                {
                    isSlowNetworkSpeed = true;
                    StopCoroutine(cortinFakeLoading);
                    cortinFakeLoading = StartCoroutine(FakeLoading(true));
                }

                // Counts time spent at 99% or more and shows the dialog once the total passes 60
                // s. After that the `<= 60` check fails, so the dialog is not repeated.
                if (panelLoading._slider.value >= 0.99 && timerLoad99 <= 60)
                {
                    timerLoad99 += Time.deltaTime;
                    if (timerLoad99 >= 60)
                    {
                        ShowPanelQuitOrContinueWaiting();
                    }
                }
            }

            panelLoading.textLoading.text = "Loading..."
                + ((int)Mathf.Floor(panelLoading._slider.value * 100)).ToString() + "%";
        }
    }

    /// <summary>
    /// Packaged exercises download to the bare item path; video-only exercises get ".mp4" appended.
    /// The download uses the controller's shared token, so cancelling there stops it.
    /// </summary>
    private async UniTaskVoid DownloadAsset(int exerciseID, string url)
    {
        string localPath = LocalPathUtils.GetCategoryDetailItemData(exerciseID.ToString());
        CancellationTokenSource ctsToken = DetailController.CancellationTokenSource;
        int assetId = 0;
        Data currentData = APIRequest.instance.dicData[exerciseID.ToString()];

        if (string.IsNullOrEmpty(currentData.pack_file_window))
            localPath += (string.IsNullOrEmpty(currentData.pack_file_window)) ? ".mp4" : "";

        Downloader.Instance.DownloadFile(LocalPathUtils.domain + url, localPath, ctsToken, FinishedDownloading, assetId, true).Forget();
    }

    /// <summary>
    /// Only a successful download continues; a failed one leaves the loading screen to the network
    /// timers.
    /// </summary>
    void FinishedDownloading(bool result, string fileLocalPath, int assetID)
    {
        if (result == true)
        {
            StartCoroutine(FinishedLoading2());
        }
    }

    IEnumerator FinishedLoading2()
    {
        // Waits 1.3 s before setting the trigger that starts `CreateListPartGame` on the
        // controller.
        yield return new WaitForSeconds(1.3f);

        try
        {
            if (DetailController != null)
            {
                DetailController._StartInstantiateGames = true;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    private void ShowMessageLostInternetConnection()
    {
        // The popup is placed under the object tagged PopupRoot and moved to the last sibling so
        // it draws on top.
        GameObject canvasPop = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
        canvasPop.transform.SetAsLastSibling();

        PanelPopUpThongBaoUnLock panelThongBao = canvasPop.GetComponent<PanelPopUpThongBaoUnLock>();

        panelThongBao.ShowPopupDisconnectNetwork();
        // Falls back to a fixed message when the popup text came out blank.
        if (panelThongBao.textPopUp1.text.Trim().Equals(string.Empty))
        {
            panelThongBao.textPopUp1.text = "Download failed.";
        }

        DetailController.UnloadCategoryDetail();
    }

    private void ShowPanelQuitOrContinueWaiting()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/retryConnection"),
                "", LeanLocalization.GetTranslationText("common/close"), LeanLocalization.GetTranslationText("common/wait"), DialogType.YesNoDialog,
                gameplayController.canvas_2, new dialogAnswer(delegate              //OnclickNoButton
                {
                    // Refusing to wait stops the loading timers, cancels the download and leaves
                    // for the story detail scene.
                    isStartGetResourcesGame = false;
                    DetailController.UseCancellationTokenSource();
                    IxtaNix.DEFINE.LoadScene(IxtaNix.DEFINE.SCENE_CATEGORY_STORY_DETAIL);
                }),
                new dialogAnswer(delegate                                     //OnClickClose
                {
                    // Choosing to wait gives 120 more seconds before the lost-connection message
                    // and unload.
                    coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
                }));

    }

    IEnumerator WaitMoreTimesToLoadResource()
    {
        yield return new WaitForSeconds(120);
        ShowMessageLostInternetConnection();
    }


}
