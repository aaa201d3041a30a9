/*
 * Serves as the pause panel of the game scene. On Start it reads the current step's swap actions
 * from the game manager, pauses playback, and wires its buttons. Continue resumes time, sound and
 * video and removes the panel, while Restart reloads the game scene. Quit either returns to the
 * L1New scene or, when the profile reports a new part point, switches to a swap view with up to
 * two thumbnails. Each thumbnail is looked up by part, gender and flow, then read from a
 * persistent-data cache or downloaded into it first. In the swap view a five-second realtime timer
 * picks the main thumbnail unless the player taps first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class L1New_QuitGamePanel : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake. Start, DownloadThumbs and ShowSwapPanel use it without a null check, so
    /// the scene must contain an L1GameManager.
    /// </summary>
    private L1GameManager gameManager = null;
    /// <summary>
    /// mMain holds the pause buttons and mSwap holds the thumbnail choice; ShowSwapPanel hides the
    /// first and shows the second.
    /// </summary>
    [SerializeField] private GameObject mMain = null;
    [SerializeField] private GameObject mSwap = null;
    [SerializeField] private Button btnQuit = null;
    [SerializeField] private Button btnRestart = null;
    [SerializeField] private Button btnContinue = null;
    [SerializeField] private Button actionMainBtn = null;
    [SerializeField] private Button actionExtraBtn = null;
    [SerializeField] private Button closeBtn = null;
    [SerializeField] private GameObject genderObj = null;
    [SerializeField] private GameObject guiding = null;
    [SerializeField] private List<GameObject> genderList = null;
    [SerializeField] private AudioClip swapClip = null;
    [SerializeField] private AudioSource audioSource = null;
    /// <summary>
    /// Action list of the current step: entry 0 drives the main thumbnail and click, entry 1 drives
    /// the extra ones.
    /// </summary>
    private SwapActionInfo swapActionInfo;
    /// <summary>
    /// Handle to the AutoSwap timer so a tap or quit can stop it before it fires; it stays null
    /// until the swap view is first shown.
    /// </summary>
    private Coroutine autoClickLearn;

    void Awake()
    {
        gameManager = FindObjectOfType<L1GameManager>();
    }

    void Start()
    {
        swapActionInfo = gameManager?.GetCurrentStepAction();
        
        // The fx source is stopped first so the pause sound does not overlap a sound already
        // playing.
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);

        gameManager?.L1NewPauseView();

       btnContinue.onClick.AddListener(delegate { OnClickContinueButton(); });
        btnRestart.onClick.AddListener(delegate { OnClickRestartButton(); });
        // The Quit behaviour is fixed once here, either opening the swap view or leaving to the
        // L1New scene; the profile is not checked again on later clicks.
        if (gameManager.CheckIsNewPartPointFromProfile()) {
            btnQuit.onClick.AddListener(delegate { ShowSwapPanel(); });
        } else {
            btnQuit.onClick.AddListener(delegate { OnClickQuitButton(); });
        }
        
        actionMainBtn.onClick.AddListener(delegate { OnClickMainThumb(); });
        actionExtraBtn.onClick.AddListener(delegate { OnClickExtraThumb(); });
        // In the swap view the close button leaves the game the same way the plain Quit path does.
        closeBtn.onClick.AddListener(delegate { OnClickQuitButton(); });

        // Thumbnails are requested as soon as the panel opens, so the images may already be in
        // place if the swap view is shown.
        DownloadThumbs();
    }

    private void OnClickContinueButton()
    {
        gameManager?.L1NewPauseContinueClick();
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxAndMusic();
        
        gameManager?.PlayCurrentVideo();
        // Time scale is set back to 1 so time-driven play runs again after the pause.
        Time.timeScale = 1f;
        // The OnUnPause event is posted only while an EventDispatcher instance exists.
        if (EventDispatcher.Instance)
        {
            this.PostEvent(EventID.OnUnPause);
        }

        if (gameManager)
        {
            gameManager.OnStepResume();
        }

        // Destroying the panel also runs OnDestroy, which removes every button listener added in
        // Start.
        Destroy(gameObject);
    }

    private void OnClickRestartButton()
    {        
        gameManager?.L1NewPauseRestartClick();
        // A zero scale hides the panel at once while the scene reload is requested.
        transform.localScale = Vector3.zero;
        SoundManager.instance.StopfxSource();
        
        Caching.ClearCache();
        Time.timeScale = 1f;

        Define.loadScene(Define.SCENE_L1_GAME);
        
        Destroy(gameObject);
    }

    private void OnClickQuitButton()
    {
        gameManager?.L1NewClickClose();
        transform.localScale = Vector3.zero;
        SoundManager.instance.StopfxSource();        
        Caching.ClearCache();
        // The scene load happens inside DelayTime, after restoring time and audio, rather than
        // here.
        StartCoroutine(DelayTime());
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
    }

    /// <summary>
    /// Time scale is restored before the wait because WaitForSeconds counts scaled time; at a scale
    /// of 0 the 0.1 s would never pass and the scene would never load.
    /// </summary>
    IEnumerator DelayTime()
    {
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        yield return new WaitForSeconds(0.1f);
        // Both session flags are cleared so the L1New scene starts outside any swap or keep-user
        // session.
        L1New.isOnSwapSession = false;
        L1New.isOnKeepUserSession = false;
        Define.loadScene(Define.SCENE_L1_NEW);
    }

    void OnDestroy()
    {
        btnQuit.onClick.RemoveAllListeners();
        btnRestart.onClick.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();
        actionMainBtn.onClick.RemoveAllListeners();
        actionExtraBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }
    
    private void ShowSwapPanel()
    {
        SoundManager.instance.StopfxSource();
        gameManager?.L1NewSwapPartView();
        // The close button is shown only when the manager reports this is not the first swap.
        closeBtn.gameObject.SetActive(gameManager.IsFirstTimeSwap() == false);
        mMain.SetActive(false);
        mSwap.SetActive(true);
        PlayClip(swapClip);
        StartCoroutine(ShowGuiding());
        PlayAnimSwap();
        // Guarded so that opening the swap view again does not start a second auto-pick timer.
        if (autoClickLearn == null)
        {
            autoClickLearn = StartCoroutine(AutoSwap());
        }
    }

    /// <summary>
    /// Looks up thumbsByFlow.data[part id][gender][flow key].info.imgPart for each thumbnail
    /// button. Nothing loads when the part id is 0 or less, or when the part or gender is missing
    /// from the table.
    /// </summary>
    private void DownloadThumbs()
    {
        int idPart = gameManager.MCurrentPartID;
        if (idPart > 0 && APIRequest.instance.thumbsByFlow.data.ContainsKey(idPart))
        {
            // gender
            string gender = APIRequest.instance.profileUser?.gender_class_info?.gender == 0
                ? L1New.GENDER_PROFILE.FEMALE.ToString()
                : L1New.GENDER_PROFILE.MALE.ToString();
            // A gender of 0 maps to FEMALE. Any other value, or a missing profile (null compared
            // with 0 is false), maps to MALE.
            if (APIRequest.instance.thumbsByFlow.data[idPart].ContainsKey(gender))
            {
                Dictionary<string, PartDetailByFlow> partData = APIRequest.instance.thumbsByFlow.data[idPart][gender];
                string flowType = APIRequest.instance.GetCurrentFlow();
                if (swapActionInfo.action != null && swapActionInfo.action.Count > 0)
                {
                    // A SWAP action shows the thumbnail of its nextFLow; any other type shows the
                    // thumbnail of the current flow. Either key must exist in partData, or the
                    // dictionary indexer throws.
                    if (L1New.ACTION_TYPE_NEXT.SWAP.ToString().Equals(swapActionInfo.action[0].type))
                    {
                        string urlImg = partData[swapActionInfo.action[0].nextFLow].info.imgPart;
                        StartLoadResources(urlImg, actionMainBtn.gameObject);
                    }
                    else
                    {
                        string urlImg = partData[flowType].info.imgPart;
                        StartLoadResources(urlImg, actionMainBtn.gameObject);
                    }

                    // The extra thumbnail is filled only when the step has at least two actions.
                    if (swapActionInfo.action.Count > 1)
                    {
                        if (L1New.ACTION_TYPE_NEXT.SWAP.ToString().Equals(swapActionInfo.action[1].type))
                        {
                            string urlImg = partData[swapActionInfo.action[1].nextFLow].info.imgPart;
                            StartLoadResources(urlImg, actionExtraBtn.gameObject);
                        }
                        else
                        {
                            string urlImg = partData[flowType].info.imgPart;
                            StartLoadResources(urlImg, actionExtraBtn.gameObject);
                        }
                    }
                }
            }
        }
    }

    private string GetURL(string urlImg)
    {
        if (urlImg.Contains("https://"))
        {
            return urlImg;
        }
        if (!urlImg.StartsWith("/"))
        {
            urlImg = $"/{urlImg}";
        }
        return $"{LocalPathUtils.domain}{urlImg}";
    }
    
    /// <summary>
    /// Maps an image reference to its cache file under persistentDataPath/L1New. For example,
    /// domain + "/img/a.png" and "img/a.png" both become persistentDataPath + "/L1New/img/a.png",
    /// so the full and relative forms share one file.
    /// </summary>
    private string GetLocalPath(string urlImg)
    {
        if (urlImg.Contains("https://"))
        {
            string domain = LocalPathUtils.domain;
            if (urlImg.Contains(domain))
            {
                string remainPath = urlImg.Replace(domain, null).Trim();
                if (!remainPath.StartsWith("/"))
                {
                    remainPath = $"/{remainPath}";
                }

                urlImg = remainPath;
            }
        }
        else if (!urlImg.StartsWith("/"))
        {
            urlImg = $"/{urlImg}";
        }

        return $"{Application.persistentDataPath}/L1New{urlImg}";
    }
    
    /// <summary>
    /// An empty or null reference loads nothing. A cached file is shown at once; otherwise the file
    /// is downloaded first.
    /// </summary>
    void StartLoadResources(string urlImg, GameObject pItem)
    {
        if (!string.IsNullOrEmpty(urlImg))
        {
            string localPath = GetLocalPath(urlImg);
            if (File.Exists(localPath))
            {
                LoadImageLocal(localPath, pItem);
            }
            else
            {
                string url = GetURL(urlImg);
                // Forget runs the download without awaiting it, so Start finishes and the sprite
                // is set later, when the file is ready.
                DownloadFile(url, localPath, pItem).Forget();
            }
        }
    }
    
    private async UniTaskVoid DownloadFile(string url, string localPath, GameObject pItem)
    {
        var rs = await DownloadResourceFromURL(url, localPath);
        if (rs)
        {
            LoadImageLocal(localPath, pItem);
        }
    }

    /// <summary>
    /// Streams the response straight into localPath with a 2 second timeout and returns whether it
    /// succeeded. Only a true result makes DownloadFile show the image.
    /// </summary>
    private async UniTask<bool> DownloadResourceFromURL(string url, string localPath)
    {
        UnityWebRequest web = UnityWebRequest.Get(url);
        try
        {
            DownloadHandlerFile dh = new DownloadHandlerFile(localPath)
            {
                removeFileOnAbort = true
            };
            web.downloadHandler = dh;
            web.timeout = 2;

            await web.SendWebRequest();
            if (web.isNetworkError || web.isHttpError)
            {
                return false;
            }

            return true;
        }
        catch (UnityWebRequestException)
        {
            if (File.Exists(localPath)) File.Delete(localPath);
            return false;
        }
        finally
        {
            // Runs on every exit path, including the early returns, so the request is always
            // disposed.
            web.Dispose();
        }
    }

    /// <summary>
    /// Decodes the cached file into a sprite on the button's Image. An empty file is skipped, and
    /// the 8x8 texture is replaced by the image's own size when LoadImage decodes it.
    /// </summary>
    void LoadImageLocal(string localPath, GameObject pItem)
    {
        if (File.Exists(localPath))
        {
            byte[] imageBytes = File.ReadAllBytes(localPath);
            if(imageBytes.Length == 0) return;
            Texture2D texture = new Texture2D(8, 8);
            ImageConversion.LoadImage(texture, imageBytes);
            texture.filterMode = FilterMode.Trilinear;
            // The pivot is at the bottom-left corner and one texture pixel equals one unit.
            Sprite thumbData = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 1f);
            pItem.GetComponent<Image>().sprite = thumbData;
        }
    }

    /// <summary>
    /// Makes the main thumbnail pulse between scale 1 and 1.1 every 0.5 s with no end.
    /// SetUpdate(true) runs the tween on unscaled time, so it still moves while time is paused.
    /// </summary>
    private void PlayAnimSwap()
    {
        ShowGenderAnim();
        actionMainBtn.transform
            .DOScale(1.1f, 0.5f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.InOutQuad)
            .SetUpdate(true);
    }

    private void ShowGenderAnim()
    {
        if (genderObj && genderList != null && genderList.Count > 0)
        {
            // A missing profile counts as index 0. An index outside genderList, or an empty slot,
            // shows nothing.
            int mGender = (int)(APIRequest.instance.profileUser?.gender_class_info?.gender ?? 0);
            if (mGender >= 0 && mGender < genderList.Count)
            {
                if (genderList[mGender])
                {
                    genderList[mGender].SetActive(true);    
                }
            }
        }
    }

    /// <summary>
    /// Resumes time, stops the auto-pick timer and reports action 0's type to the manager before
    /// setting the next flow. With no actions, all three calls get empty strings.
    /// </summary>
    void OnClickMainThumb()
    {
        Time.timeScale = 1f;
        if (autoClickLearn != null)
            StopCoroutine(autoClickLearn);
        
        if (swapActionInfo.action != null && swapActionInfo.action.Count > 0)
        {
            gameManager?.L1NewSwapClick(swapActionInfo.action[0].type);
            gameManager?.L1NewSwapPriorityClick(swapActionInfo.action[0].type);
            gameManager?.SetGameFlow(swapActionInfo.action[0].type, swapActionInfo.action[0].nextFLow);
        }
        else
        {
            gameManager?.L1NewSwapClick("");
            gameManager?.L1NewSwapPriorityClick("");
            gameManager?.SetGameFlow("", "");
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Same as the main choice but uses action 1 and the non-priority call. The auto-pick timer is
    /// not stopped explicitly; it ends with the destroyed object.
    /// </summary>
    void OnClickExtraThumb()
    {
        Time.timeScale = 1f;
        
        if (swapActionInfo.action != null && swapActionInfo.action.Count > 1)
        {
            gameManager?.L1NewSwapClick(swapActionInfo.action[1].type);
            gameManager?.L1NewSwapNonPriorityClick(swapActionInfo.action[1].type);
            gameManager?.SetGameFlow(swapActionInfo.action[1].type, swapActionInfo.action[1].nextFLow);
        }
        else
        {
            gameManager?.L1NewSwapClick("");
            gameManager?.L1NewSwapNonPriorityClick("");
            gameManager?.SetGameFlow("", "");
        }

        Destroy(gameObject);
    }
    
    private void PlayClip(AudioClip audioClip)
    {
        if (audioSource != null && audioClip != null)
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    private IEnumerator ShowGuiding()
    {
        // Realtime wait, so the hint appears after 3 s even while the game is paused.
        yield return new WaitForSecondsRealtime(3);
        guiding.SetActive(true);
    }

    private IEnumerator AutoSwap()
    {
        // Realtime wait, so the main choice is taken after 5 s even with a zero time scale.
        yield return new WaitForSecondsRealtime(5);
        GoToLearnMain();
    }

    private void GoToLearnMain()
    {
        OnClickMainThumb();
        Destroy(gameObject);
    }
}
