/*
 * Extends the shared pause panel for L1 lessons with a second view that offers to switch the
 * lesson flow. Awake finds the game's StatusManagerWhilePlayingGame. Start reads the current
 * step's actions from it, tells it the pause view opened, wires every button and starts loading
 * the two swap thumbnails. Continue, restart and skip hand off to the manager and destroy the
 * popup. Quit either ends the lesson or, when the manager reports a new part point, opens the swap
 * view, which pulses the main thumbnail, shows a hint after 3 s and picks the main option itself
 * after 5 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Cysharp.Threading.Tasks;
using DG.Tweening;

namespace IxtaNix
{
    public class L1New_QuitGamePopup : PanelQuit
    {
        [SerializeField] private GameObject mMain;
        [SerializeField] private GameObject mSwap;
        [SerializeField] private Button btnSkip;
        [SerializeField] private Button actionMainBtn;
        [SerializeField] private Button actionExtraBtn;
        [SerializeField] private Button closeBtn;
        [SerializeField] private GameObject genderObj;
        [SerializeField] private GameObject guiding;
        [SerializeField] private List<GameObject> genderList;
        [SerializeField] private AudioClip swapClip;
        [SerializeField] private AudioSource audioSource;

        private StatusManagerWhilePlayingGame gameManager;
        private SwapActionInfo swapActionInfo;
        Coroutine autoClickLearn = null;

        private void Awake()
        {
            gameManager = FindObjectOfType<StatusManagerWhilePlayingGame>();
        }

        /// <summary>
        /// Declared with new, this hides PanelQuit's Start, and it does not call the base version.
        /// </summary>
        private new void Start()
        {
            // This is read once; the button handlers and DownloadThumbs all use this snapshot of
            // the current step's actions.
            swapActionInfo = gameManager?.GetCurrentStepAction();

            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);

            gameManager?.L1NewPauseView();

            btnContinue.onClick.AddListener(() => {
                OnClickContinueButton();
            });
            btnRestart.onClick.AddListener(() => {
                OnClickRestartButton();
            });

            btnSkip.onClick.AddListener(() => {
                OnClickSkipButton();
            });

            // The quit button's behavior is fixed here. With a new part point it opens the swap
            // view instead of quitting, and the swap view's close button, when shown, calls the
            // real quit.
            if (gameManager.CheckIsNewPartPointFromProfile())
            {
                btnQuit.onClick.AddListener(() => {
                    ShowSwapPanel();
                });
            }
            else
            {
                btnQuit.onClick.AddListener(() => {
                    OnClickQuitButton();
                });
            }

            actionMainBtn.onClick.AddListener(() =>
            {
                OnClickMainThumb();
            });

            actionExtraBtn.onClick.AddListener(() =>
            {
                OnClickExtraThumb();
            });

            closeBtn.onClick.AddListener(() =>
            {
                OnClickQuitButton();
            });

            DownloadThumbs();
        }

        private void OnClickContinueButton()
        {
            gameManager?.L1NewPauseContinueClick();
            gameManager.OnContinueAction();
            Destroy(gameObject);
        }

        private void OnClickRestartButton()
        {
            gameManager?.L1NewPauseRestartClick();
            gameManager.OnRestartAction();
            Destroy(gameObject);
        }

        private void OnClickQuitButton()
        {
            if (autoClickLearn != null)
            {
                StopCoroutine(autoClickLearn);
            }
            gameManager?.L1NewClickClose();
            gameManager.OnQuitAction();
            Destroy(gameObject);
        }

        private void OnClickSkipButton()
        {
            gameManager?.OnSkipPartL1NewAction();
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // The listeners were added as lambdas in Start and are cleared here when the popup is
            // destroyed.
            btnQuit.onClick.RemoveAllListeners();
            btnRestart.onClick.RemoveAllListeners();
            btnContinue.onClick.RemoveAllListeners();
            btnSkip.onClick.RemoveAllListeners();
            actionMainBtn.onClick.RemoveAllListeners();
            actionExtraBtn.onClick.RemoveAllListeners();
            closeBtn.onClick.RemoveAllListeners();
        }

        private void ShowSwapPanel()
        {
            SoundManager.instance.StopfxSource();
            gameManager?.L1NewSwapPartView();
            // On the first swap the close button is hidden, so the learner must pick a thumbnail
            // or wait for the 5 s auto-pick.
            if (gameManager.IsFirstTimeSwap())
            {
                closeBtn.gameObject.SetActive(false);
            }
            else
            {
                closeBtn.gameObject.SetActive(true);
            }

            mMain.SetActive(false);
            mSwap.SetActive(true);
            PlayClip(swapClip);
            StartCoroutine(ShowGuiding());
            PlayAnimSwap();
            // The null check keeps a repeated ShowSwapPanel from starting a second auto-pick
            // timer.
            if (autoClickLearn == null)
            {
                autoClickLearn = StartCoroutine(AutoSwap());
            }
        }

        private void DownloadThumbs()
        {
            int curPart = gameManager.MCurrentPartID;
            if (curPart > 0 && APIRequest.instance.thumbsByFlow.data.ContainsKey(curPart))   // Đã tồn tại api part 
            {
                // Thumbs are keyed by part, then gender text, then flow name. A profile gender of
                // 0 maps to FEMALE; any other value, or a missing profile, maps to MALE.
                string gender = APIRequest.instance.profileUser?.gender_class_info?.gender == 0 ? L1New.GENDER_PROFILE.FEMALE.ToString() : L1New.GENDER_PROFILE.MALE.ToString();
                if (APIRequest.instance.thumbsByFlow.data[curPart].ContainsKey(gender))
                {
                    Dictionary<string, PartDetailByFlow> thumbs = APIRequest.instance.thumbsByFlow.data[curPart][gender];
                    string currentFLow = APIRequest.instance.GetCurrentFlow();
                    // The main button shows the target of action[0] and the extra button that of
                    // action[1]. A SWAP action uses the thumbnail of its nextFLow, and any other
                    // type uses the current flow's thumbnail. With only one action, only the main
                    // image is loaded.
                    if (swapActionInfo.action != null && swapActionInfo.action.Count > 0)
                    {
                        if (L1New.ACTION_TYPE_NEXT.SWAP.ToString().Equals(swapActionInfo.action[0].type))
                        {
                            StartLoadResources(thumbs[swapActionInfo.action[0].nextFLow].info.imgPart, actionMainBtn.gameObject);
                        }
                        else
                        {
                            StartLoadResources(thumbs[currentFLow].info.imgPart, actionMainBtn.gameObject);
                        }

                        if (swapActionInfo.action.Count > 1)
                        {
                            if (L1New.ACTION_TYPE_NEXT.SWAP.ToString().Equals(swapActionInfo.action[1].type))
                            {
                                StartLoadResources(thumbs[swapActionInfo.action[1].nextFLow].info.imgPart, actionExtraBtn.gameObject);
                            }
                            else
                            {
                                StartLoadResources(thumbs[currentFLow].info.imgPart, actionExtraBtn.gameObject);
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
            else
            {
                if (!urlImg.StartsWith("/"))
                {
                    urlImg = "/" + urlImg;
                }
                return string.Format("{0}{1}", LocalPathUtils.domain, urlImg);
            }
        }

        private string GetLocalPath(string urlImg)
        {
            if (urlImg.Contains("https://"))
            {
                var domain = LocalPathUtils.domain;                
                if (urlImg.Contains(domain))
                {
                    // Removing the domain turns a full URL into the same relative path a bare path
                    // gives, so both forms share one cache file. For example, domain + /img/a.png
                    // and img/a.png both map to persistentDataPath/L1New/img/a.png.
                    urlImg = urlImg.Replace(domain, null).Trim();
                    if (!urlImg.StartsWith("/"))
                    {
                        urlImg = "/" + urlImg;
                    }
                }
            }
            else if (!urlImg.StartsWith("/"))
            {
                urlImg = "/" + urlImg;
            }

            return string.Format("{0}/{1}{2}", Application.persistentDataPath, "L1New", urlImg);
        }

        private void StartLoadResources(string urlImg, GameObject pItem)
        {
            if (!string.IsNullOrEmpty(urlImg))
            {
                var newPath = GetLocalPath(urlImg);
                // A cached file is used as it is; only a missing file triggers a download into
                // that same path.
                if (File.Exists(newPath))
                {
                    LoadImageLocal(newPath, pItem);
                }
                else
                {
                    var urlDown = GetURL(urlImg);
                    DownloadFile(urlDown, newPath, pItem).Forget();
                }
            }
        }

        async UniTaskVoid DownloadFile(string url, string localPath, GameObject pItem)
        {
            if (await DownloadResourceFromURL(url, localPath))
            {
                LoadImageLocal(localPath, pItem);
            }
        }

        async UniTask<bool> DownloadResourceFromURL(string url, string localPath)
        {
            var _request = UnityWebRequest.Get(url);
            using (_request)
            {
                // The handler writes straight to the cache path, and removeFileOnAbort drops the
                // partial file if the request is aborted.
                var fileHandle = new DownloadHandlerFile(localPath) { removeFileOnAbort = true };
                _request.downloadHandler = fileHandle;
                // The timeout is in seconds, so a slow server gives up after 2 s and the button
                // keeps its current image.
                _request.timeout = 2;
                try
                {
                    // UniTask throws UnityWebRequestException on network or HTTP errors. The catch
                    // swallows it, so the flags below decide the result.
                    await _request.SendWebRequest();
                }
                catch (UnityWebRequestException)
                {
                }
                if (_request.isNetworkError || _request.isHttpError)
                {
                    // Deleting a failed file keeps StartLoadResources from treating a broken
                    // download as cached next time.
                    if (File.Exists(localPath))
                    {
                        File.Delete(localPath);
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        void LoadImageLocal(string localPath, GameObject pItem)
        {
            if (File.Exists(localPath))
            {
                var fileData = File.ReadAllBytes(localPath);
                if (fileData.Length > 0)
                {
                    // The 8x8 size is only a starting size; LoadImage resizes the texture to the
                    // decoded image's dimensions.
                    var t = new Texture2D(8, 8);
                    t.LoadImage(fileData);
                    t.filterMode = FilterMode.Trilinear;
                    Sprite _sprite = Sprite.Create(t, new Rect(0.0f, 0.0f, t.width, t.height), Vector2.zero);
                    pItem.GetComponent<Image>().sprite = _sprite;
                }
            }
        }

        private void PlayAnimSwap()
        {
            ShowGenderAnim();
            // SetUpdate(true) runs the pulse on unscaled time, so it animates even when the time
            // scale is 0. Likewise, the guiding and auto-pick waits use WaitForSecondsRealtime.
            actionMainBtn.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(true);
        }

        private void ShowGenderAnim()
        {
            if (genderObj)
            {
                if (genderList != null && genderList.Count > 0)
                {
                    // The profile's gender indexes genderList; a missing value gives -1 and
                    // nothing is shown.
                    int genderSelected = (int?)(APIRequest.instance.profileUser?.gender_class_info?.gender) ?? -1;
                    if (genderSelected >= 0 && genderSelected < genderList.Count && genderList[genderSelected])
                    {
                        genderList[genderSelected].SetActive(true);
                    }
                }
            }
        }

        private void OnClickMainThumb()
        {
            // The time scale is reset to 1 before the manager applies the choice. Action[0] is
            // reported as the priority option; with no actions, empty type and flow strings are
            // passed.
            Time.timeScale = 1;
            if (autoClickLearn != null)
            {
                StopCoroutine(autoClickLearn);
            }

            if (swapActionInfo.action != null && swapActionInfo.action.Count > 0)
            {
                gameManager?.L1NewSwapClick(swapActionInfo.action[0].type);
                gameManager?.L1NewSwapPriorityClick(swapActionInfo.action[0].type);
                gameManager?.SetGameFlow(swapActionInfo.action[0].type, swapActionInfo.action[0].nextFLow);
            }
            else {
                gameManager?.L1NewSwapClick("");
                gameManager?.L1NewSwapPriorityClick("");
                gameManager?.SetGameFlow("", "");
            }
            Destroy(gameObject);
        }

        private void OnClickExtraThumb()
        {
            Time.timeScale = 1;
            // Action[1] is reported as the non-priority option; with fewer than two actions, empty
            // strings are passed instead.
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

        void PlayClip(AudioClip audioClip)
        {
            if (audioSource != null && audioClip != null)
            {
                audioSource.clip = audioClip;
                audioSource.Play();
            }
        }

        IEnumerator ShowGuiding()
        {
            yield return new WaitForSecondsRealtime(3f);
            guiding.SetActive(true);
        }

        IEnumerator AutoSwap()
        {
            yield return new WaitForSecondsRealtime(5f);
            GoToLearnMain();
        }

        void GoToLearnMain()
        {
            // This takes the same path as a click on the main thumbnail, which stops the timer and
            // destroys the popup.
            OnClickMainThumb();
            Destroy(gameObject);
        }

    }
}
