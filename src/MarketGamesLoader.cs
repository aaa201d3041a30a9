/*
 * Runs the market-games loading screen. Start launches a fake fill of the progress bar and,
 * alongside it, LoadMarketGames, which fetches the game list, downloads each package and starts
 * the lobby. When LoadMarketGames finishes it sets isStartGetResourcesGame, which Update turns
 * into one doneLoading run: that run stops the fake fill, fills the bar, hides the panel and shows
 * the remaining-play counter unless the class is VIP. Update also rewrites the percentage label
 * each frame, and opens a lost-connection popup after 30 s of failed checks while the panel shows.
 * On Windows the window is maximized 0.1 s after Awake.
 */
using Cysharp.Threading.Tasks;
using IxtaNix;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class MarketGamesLoader : MonoBehaviour
{
    public PanelLoadingGameController panelLoading;

    [SerializeField]
    GameObject SuggestLearningClassPrefab;

    [SerializeField]
    GameObject OutOfNumberGamePrefab;

    [SerializeField]
    GameObject PanelLoadingQuit;

    [SerializeField]    
    GameObject _playTotal;

    [SerializeField]
    TextMeshProUGUI _numPlay;

    [SerializeField]
    private Transform GameRoot;

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();

    void DelayFullScreen()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // 3 is SW_MAXIMIZE for the Win32 ShowWindow call on the active window.
            ShowWindow(GetActiveWindow(), 3);
        }
    }

    private void Awake()
    {
        // Invoked by name, so renaming DelayFullScreen silently stops the maximize.
        Invoke("DelayFullScreen", 0.1f);
    }

    void Start()
    {
        timerNetworkError = 0.0f;
        timerLoading = 0.0f;
        timerLoad99 = 0.0f;

        // The handle is kept so doneLoading can stop the fake fill.
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
        LoadMarketGames().Forget();
    }

    /// <summary>
    /// The stall games on the supermarket's list are downloaded, each once into its version's
    /// folder, and their bundle paths handed to the lobby, which then starts; the bar completes
    /// once it has. A failed list leaves the lobby with no stall games.
    /// </summary>
    private async UniTaskVoid LoadMarketGames()
    {
        List<string> paths = new List<string>();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_MARKET_GAMES, new WWWForm()))
        {
            // A failed send's exception is swallowed so that the error flags below decide the
            // outcome.
            try { await www.SendWebRequest(); } catch (UnityWebRequestException) { }
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_MARKET_GAMES);
            }
            else
            {
                // Downloads run one after another, each awaited. Only those reporting true reach
                // the lobby, so one failed game is dropped without stopping the rest.
                foreach (MarketGameInfo game in JsonConvert.DeserializeObject<MarketGameList>(www.downloadHandler.text).data)
                {
                    string localPath = LocalPathUtils.GetMarketGamesData(game.version, game.id.ToString());
                    if (await Downloader.Instance.DownloadFile(LocalPathUtils.domain + game.pack_file_window, localPath, new CancellationTokenSource(), null, game.id, true))
                    {
                        paths.Add(localPath);
                    }
                }
            }
        }
        // The lobby is looked up only after every download has finished, so it gets the whole list
        // at once.
        SupermarketLobyGame lobby = FindObjectOfType<SupermarketLobyGame>();
        lobby.InitBundlePathList(paths);
        lobby.InitGame(0).Forget();
        // Update consumes and clears this flag on its next frame, so doneLoading starts once per
        // set.
        isStartGetResourcesGame = true;
    }

    private void OnDestroy()
    {
        // With the reference cleared, ShowLoading does nothing after this object is destroyed.
        PanelLoadingQuit = null;
    }

    public Transform getCanvasPopup()
    {
        return GameRoot;
    }

    public void ActiveLoadingQuit()
    {
        ShowLoading(true);
    }

    public void ShowLoading(bool isShow)
    {
        // Unity's bool test is false for a missing or destroyed panel.
        if (PanelLoadingQuit)
        { 
            PanelLoadingQuit.SetActive(isShow);
        }

    }

    public bool isStartGetResourcesGame = false;
    protected bool isLoadding1Lan = false;
    protected Coroutine cortinFakeLoading;
    protected Coroutine coroutineContinueWaiting;

    protected bool isSlowNetworkSpeed = false;
    protected bool isStopDownload = false;
    
    protected float timerNetworkError = 0.0f;
    protected float timerLoading = 0.0f;
    protected float timerLoad99 = 0.0f;

    private void Update()
    {
        // CheckConnect to Internet
        if (CheckInternetConnection.CheckConnectionNow() == false && panelLoading.gameObject.activeSelf == true)
        {
            // Only failed checks with the panel shown add time, and any other frame resets it, so
            // an outage must last 30 s unbroken. Resetting after the popup lets it reappear after
            // each further 30 s.
            timerNetworkError += Time.deltaTime;
            if (timerNetworkError >= 30.0f)
            {
                timerNetworkError = 0.0f;
                ShowMessageLostInternetConnection();
            }
        }
        else
        {
            timerNetworkError = 0.0f;
        }

        if (isStartGetResourcesGame)
        {
            isStartGetResourcesGame = false;
            StartCoroutine(doneLoading());
        }

        // Takes the floor of value × 100, so 0.995 reads 99%; doneLoading's tween to 1.0 is what
        // brings the label to 100%.
        panelLoading.textLoading.text = "Loading..." + ((int)UnityEngine.Mathf.Floor(panelLoading._slider.value * 100)).ToString() + "%";
    }

    void UpdateNumPlay()
    {
        string stringNumPlay = CategoriesData.GetCategoryNumberString();
        _numPlay.text = stringNumPlay;
    }

    protected IEnumerator FakeLoading(bool isSlowNetworkSpeed)
    {
        if (panelLoading)
        {
            // Start passes false, so this stepped branch is the one it uses.
            if (isSlowNetworkSpeed == false)
            {
                float tmpFakeSlider = 0.0f;
                while (tmpFakeSlider < 0.99f)
                {
                    // Ends the fill once this object is inactive in the hierarchy.
                    if (this.gameObject.activeInHierarchy == false)
                    {
                        yield break;
                    }
                    // Three 0.1 steps bring the bar to about 0.3, then 0.01 steps follow. Each
                    // step waits for its 2.5 s tween, so reaching 0.99 takes about 72 steps,
                    // roughly three minutes, unless doneLoading stops it first.
                    if(tmpFakeSlider < 0.3f)
                    {
                        tmpFakeSlider += 0.1f;
                    }
                    else
                    {
                        tmpFakeSlider += 0.01f;
                    }

                    Tween sliderTween = panelLoading._slider.DOValue(tmpFakeSlider, 2.5f);

                    panelLoading.FillFake.GetComponent<Image>().DOFillAmount(tmpFakeSlider, 2.5f);

                    yield return sliderTween.WaitForCompletion();
                }
            }
            else
            {
                float tmpFakeSlider = panelLoading._slider.value;
                while (tmpFakeSlider < 0.99f)
                {
                    if (this.gameObject.activeInHierarchy == false)
                    {
                        yield break;
                    }
                    tmpFakeSlider += 0.004f;

                    panelLoading._slider.DOValue(tmpFakeSlider, 2.5f);

                    panelLoading.FillFake.GetComponent<Image>().DOFillAmount(tmpFakeSlider, 2.5f);
                }
            }
        }
        yield break;
    }

    IEnumerator doneLoading()
    {
        yield return new WaitForSeconds(0.3f);
        if (cortinFakeLoading != null)
        {
            // Kills the fake tweens on the slider and fill so they don't keep pulling the values
            // back while the bars tween to full.
            DOTween.Kill(panelLoading._slider);
            DOTween.Kill(panelLoading.FillFake.GetComponent<Image>());

            StopCoroutine(cortinFakeLoading);

            panelLoading._slider.DOValue(1.0f, 1.0f).OnComplete(() =>
            {
            });

            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1.0f, 1.0f);
            panelLoading.textLoading.text = "Loading..." + ((int)(panelLoading._slider.value * 100)).ToString() + "%";
        }
        else
        {
            panelLoading._slider.DOValue(1.0f, 1.0f).OnComplete(() =>
            {
            });

            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1.0f, 1.0f);
        }

        // One second of fill plus half a second at full, then the panel hides.
        yield return new WaitForSeconds(1.5f);

        panelLoading.gameObject.SetActive(false);

        SetActiveNumPlay(true);
    }

    public void SetActiveNumPlay(bool isActive)
    {
        // VIP classes always hide the counter, whatever isActive is.
        if (Define.isVipClass())
        {
            _playTotal.SetActive(false);
            return;
        }

        _playTotal?.SetActive(isActive);
        if (isActive)
        {
            UpdateNumPlay();
        }
    }

    public void ShowSuggestLearningClassPopup()
    {
        Instantiate(SuggestLearningClassPrefab, GameRoot.transform);
    }

    public void ShowOutOfNumberGameCategory()
    {
        Instantiate(OutOfNumberGamePrefab, GameRoot.transform);
    }

    public GameObject PanelPopUpPanelThongBao;

    void ShowMessageLostInternetConnection()
    {
        // Needs an object tagged PopupRoot in the scene. The popup is moved last among its
        // siblings so it draws on top.
        GameObject popup = Instantiate(PanelPopUpPanelThongBao, UnityEngine.GameObject.FindGameObjectWithTag("PopupRoot").transform);
        popup.transform.SetAsLastSibling();
        PanelPopUpThongBaoUnLock popupPrefab = popup.GetComponent<PanelPopUpThongBaoUnLock>();
        popupPrefab.ShowPopupDisconnectNetwork();
        // Fallback text for when the popup leaves its first line blank after
        // ShowPopupDisconnectNetwork.
        if (popupPrefab.textPopUp1.text.Trim().Equals(string.Empty))
        {
            popupPrefab.textPopUp1.text = "Download failed.";
        }
    }
}

/// <summary>The supermarket's stall games, as its list (API_MARKET_GAMES) gives them.</summary>
public class MarketGameList
{
    public List<MarketGameInfo> data;
}

/// <summary>A stall game: its exercise id, its bundle's version and the PC bundle's path on the static host.</summary>
public class MarketGameInfo
{
    public int id;
    public string version;
    public string pack_file_window;
}
