/*
 * Runs the sticker-collection screen. On start it shows a loading overlay and requests the topic
 * list through APIRequest; on success it creates one TopicSticker per topic under
 * TopicStickerParent, giving each the player's profile level and the topic's unlock level.
 * InitData then either opens the topic holding the sticker stored in
 * LocalStickerProfile.mUnpinedSticker or logs entry to the list, and for non-VIP users it may
 * schedule a delayed banner. At the same time, a UniTask fetches saved holiday-sticker settings
 * into the Tet 2024 detail panel. Tab buttons switch between the normal topic list and the Tet
 * topic, and BackToHome resets flags before loading the home scene. The static instance is set in
 * Awake and cleared in OnDestroy, and other panels reach this screen through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using Newtonsoft.Json;
using ReferralSocial;

public class PanelSticker : MonoBehaviour
{
    /// <summary>
    /// Other panels, such as PanelStickerDetail, reach this screen through this field, so it is
    /// null before Awake runs and after this panel is destroyed.
    /// </summary>
    public static PanelSticker instance;
    public GameObject mStickerTopicPref;
    public GameObject TopicStickerParent;
    /// <summary>
    /// Filled in API order by CallbackListStickerTopic. InitData and the tab buttons walk it to
    /// open topics or show and hide them, and OnDestroy sets it to null.
    /// </summary>
    private List<TopicSticker> topicList = new List<TopicSticker>();

    public GameObject BannerSticker;

    public GameObject Canvas2;
    public GameObject Canvas;
    public GameObject Loading;
    public GameObject PanelStickerDetail;
    public GameObject popupLockStickers;
    public GameObject popupLockStickersFlashSale;
    public GameObject popupLockStickersFlashSalePackage;
    public GameObject PanelVipAccessFlashSale;
    public GameObject PanelVipAccessNonVip;
    
    public GameObject stickerParentGate;

    public GameObject stickerBtn;
    public GameObject achievementBtn;
    public GameObject tetHolidayBtn;
    /// <summary>
    /// SetBtnColor paints the selected tab button with activeColor and the other tab button with
    /// inactiveColor.
    /// </summary>
    [SerializeField] private Color activeColor;
    [SerializeField] private Color inactiveColor;
    [SerializeField] private Tet2024DetailPanel tet2024DetailPanel;
    [SerializeField] private Tet2024TopicSticker tet2024Topic;
    public GameObject backBtn;

    #region THAIBOX
    [Header("Non Vip")]
    [SerializeField] private GameObject objNonVipGateMHBL;
    #endregion

    #region REFERRAL
    [Header("Referral")]
    [SerializeField] private GameObject objReferral;
    [SerializeField] private UnityEngine.UI.ProceduralImage.ProceduralImage rawImgScreenshot;
    [SerializeField] private AudioClip clipCamera;
    #endregion


    /// <summary>
    /// Win32 imports from user32.dll. Awake calls ShowWindow and GetActiveWindow only on a Windows
    /// player or in the Windows editor, because the DLL exists only on Windows.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern System.IntPtr FindWindow
    (string className, string windowName);
    void Awake()
    {
        instance = this;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowWindow(GetActiveWindow(), 3);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The overlay stays up until the topic request finishes: a failure hides it at once in
        // CallbackListStickerTopic, and a success hides it 0.5 s after InitData starts.
        EnableLoading(true);

        CallApiListStickerTopic(CallbackListStickerTopic);
        // Forget runs the UniTask without awaiting it, so it runs alongside the coroutine request;
        // its result only goes to tet2024DetailPanel.
        GetPosStickerHoliday2025().Forget();
    }

    public void OnShowBack(bool _isShow)
    {
        // PanelStickerDetail hides the back button while a screenshot is being shared and shows it
        // again 0.5 s later.
        backBtn?.SetActive(_isShow);
    }

    public void OnShare()
    {
        // This replaces the fx source's current clip with the camera sound before playing it.
        // Referral.TakeScreenshot then receives the image holder and the referral object.
        SoundManager.instance.fxSource.clip = clipCamera;
        SoundManager.instance.fxSource.Play();

        Referral.TakeScreenshot(rawImgScreenshot, objReferral);
    }
    public void OnResetReferral()
    {
        // Drops the sprite left in rawImgScreenshot by the last shared screenshot.
        rawImgScreenshot.sprite = null;
    }

    public void CallApiListStickerTopic(Action<bool> callback)
    {
        // The coroutine runs on this MonoBehaviour, so destroying the panel stops it. When the
        // callback gets true, it reads the topics from APIRequest.dataListStickerTopic.
        StartCoroutine(APIRequest.instance.ApiGetStickerTopic(callback));
    }

    public void EnableLoading(bool isEnable)
    {
        Loading.SetActive(isEnable);
    }

    public void CallbackListStickerTopic(bool callback)
    {
        if (callback)
        {
            // The profile level is the key of the last finished level in an unbroken run, because
            // the loop stops at the first unfinished entry. Example: if "1" and "2" are finished,
            // "3" is not and "4" is finished, the level is 2. It stays 0 when there is no profile
            // data or the first entry is unfinished. Keys must parse as int.
            int mProfileLevel = 0;
            if (APIRequest.instance.profileUser.data != null)
            {
                foreach (var item in APIRequest.instance.profileUser.data.levelInfos)
                {
                    if (item.Value.isFinishedLevel)
                    {
                        mProfileLevel = int.Parse(item.Key);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
            {
                // If an instance has no TopicSticker, it stays in the hierarchy but is not
                // configured or added to topicList.
                TopicSticker topicSticker = Instantiate(mStickerTopicPref, TopicStickerParent.transform).GetComponent<TopicSticker>();
                if (topicSticker != null)
                {
                    topicList.Add(topicSticker);
                    topicSticker.SetProfileLevel(mProfileLevel);
                    topicSticker.SetUnlockLvl(APIRequest.instance.dataListStickerTopic[i].levelUnlock);
                    topicSticker.idTopic = APIRequest.instance.dataListStickerTopic[i].id;
                    topicSticker.nameTopic = APIRequest.instance.dataListStickerTopic[i].name;
                    topicSticker.urlBgTopicDetail = APIRequest.instance.dataListStickerTopic[i].background;

                    Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].background, null);
                    topicSticker.gameObject.SetActive(true);
                    // A non-empty icon2 takes precedence over icon as the image loaded onto the
                    // topic object.
                    if (string.IsNullOrEmpty(APIRequest.instance.dataListStickerTopic[i].icon2))
                    {
                        Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].icon, topicSticker.gameObject);
                    }
                    else
                    {
                        Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].icon2, topicSticker.gameObject);
                    }
                }
            }

            // Runs only after the list succeeded; a failed request just hides the loading overlay.
            InitData();
        }
        else
        {
            EnableLoading(false);
        }
    }
    private void InitData()
    {
        // The special sticker sound plays only when the VIP-day flag is set and the trial-complete
        // pref equals 1.
        if(DataManager.Instance.jalnenixKeyBool.checkVipDay && PlayerPrefs.GetInt(JalnenixDataKeyInt.CompleteUnitTrial.ToString()) == 1)
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.SIEU_TAP_STICKER);
        }
   
        
        // When the sticker button was not the way in, this opens the topic that contains the
        // unpinned sticker. If GetStickerTopicByStickerId returns -1, a topic opens only if one
        // actually has id -1. Every topic with a matching id gets OnClickTopic(true).
        if (!DataManager.Instance.jalnenixKeyBool.isClickButtonSticker)
        {
            if (topicList.Count > 0)
            {
                for (int i = 0; i < topicList.Count; i++)
                {
                    int topicId = GetStickerTopicByStickerId(LocalStickerProfile.Instance.mUnpinedSticker);
                    if (topicList[i].idTopic == topicId)
                    {
                        topicList[i].OnClickTopic(true);
                        if (!Define.isUserVip())
                        {
                            SoundManager.instance.PauseIsPlayMusicBackGround(true);
                            if (!Define.isThailanVersion() && !Define.isIndoVersion())
                            {
                                // The handle is not stored here, unlike in the else branch, so
                                // StopCorotineShowLock only affects the banner started from that
                                // branch.
                                StartCoroutine(DelayShowBannerSticker());
                            }
                        }
                    }
                }
            }
        }
        else
        {
            UsingFirebaseAnalytic.instance.EnterStickerList();
            if (!Define.isUserVip())
            {
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
                if (!Define.isThailanVersion() && !Define.isIndoVersion())
                {
                    corotineSticker = StartCoroutine(DelayShowBannerSticker());
                }
            }
        }

        // Loading is hidden after a 0.5 s delay, which gives the topics set up above a moment to
        // settle before the overlay disappears.
        TaskUtil.Delay(this, () =>
        {
            EnableLoading(false);
        }, 0.5f);
    }

    /// <summary>
    /// Waits 3 s and only then checks the flash sale, the ignore flag, the math config and MHBL
    /// registration. A flag set during the wait therefore still suppresses the banner, which is
    /// created under Canvas2.
    /// </summary>
    IEnumerator DelayShowBannerSticker()
    {
        yield return new WaitForSeconds(3);
        if (!FlashSale.isFlashSale() && !DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull)
        {
            if(DataManager.Instance.jalnenixMathConfig.isOffEnglishForVipMath())
                yield break;
            if(NonVipInstall.IsRegisteredMHBL())
                yield break;
            Instantiate(BannerSticker, Canvas2.transform);
        }
    }

    /// <summary>
    /// Holds the banner coroutine from the isClickButtonSticker branch. StopCorotineShowLock stops
    /// it and nulls the field, so a second call does nothing.
    /// </summary>
    Coroutine corotineSticker;
    public void StopCorotineShowLock()
    {
        if(corotineSticker != null)
        {
            StopCoroutine(corotineSticker);
            corotineSticker = null;
        }
    }

    public void OnEnter()
    {
        // Unity's Destroy takes effect only at the end of the frame, so the unload is delayed by
        // 0.5 s to let a just-destroyed detail panel be released. Caching.ClearCache empties
        // Unity's cache of downloaded asset bundles.
        Invoke(nameof(TryToFreeResource), 0.5f);
        FullScreen.instance.ShowLandScapeLeft(true);
    }

    /// <summary>
    /// Linear search through topics and their stickers. The first topic containing the id wins, and
    /// it returns -1 when no topic has it or every sticker list is null or empty.
    /// </summary>
    private int GetStickerTopicByStickerId(int stickerId)
    {
        foreach (var topic in APIRequest.instance.dataListStickerTopic)
        {
            if (topic != null && topic.stickers != null && topic.stickers.Count > 0)
            {
                foreach (var sticker in topic.stickers)
                {
                    if (sticker.id == stickerId)
                    {
                        return topic.id;
                    }
                }
            }
        }

        return -1;
    }
    
    public void TryToFreeResource()
    {
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
    }

    public void BackToHome()
    {
        // The flags are cleared right away, while the home data reset, channel reset and scene
        // load wait 0.5 s behind the waiting indicator on Canvas2.
        DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        DataManager.Instance.jalnenixKeyBool.isIgnoreShowStickerFull = false;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.ResetDataHome();
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }

    #region THAIBOX
    /// <summary>
    /// Show popup parentGate non Vip
    /// </summary>
    public void CheckShowParentGateNonVip()
    {
        // The popup is parented under Canvas2 and its scale is forced to one.
        GameObject NonVipGatePopup = Instantiate(objNonVipGateMHBL, Canvas2.transform);
        NonVipGatePopup.transform.localScale = Vector3.one;
    }
    #endregion

    void OnDestroy()
    {
        // Nulling instance makes any later PanelSticker.instance access from the detail panel see
        // null.
        topicList.Clear();
        topicList = null;
        instance = null;
    }

    #region edit_new_thaibox
    public void OnClickStickerBtn()
    {
        // Index 1 marks the sticker tab and 3 marks the Tet tab. Any other index leaves both
        // colors unchanged, and achievementBtn is never recolored.
        SetBtnColor(1);
        ShowNormalStickerCollection();
    }
    
    public void OnClickAchievementBtn()
    {
    }
    public void OnClickTetHolidayBtn()
    {
        // The Tet tab does nothing until every Tet 2024 event is unlocked, so colors and
        // visibility stay as they were.
        if (!Tet2024EventManager.IsUnlockedAll())
        {
            return;
        }

        SetBtnColor(3);
        ShowTet2024Sticker();
    }
    
    private void SetBtnColor(int index = 0)
    {
        switch (index)
        {
            case 1:
            {
                stickerBtn.GetComponent<Image>().color = activeColor;
                tetHolidayBtn.GetComponent<Image>().color = inactiveColor;
                break;
            }
            case 3:
            {
                stickerBtn.GetComponent<Image>().color = inactiveColor;
                tetHolidayBtn.GetComponent<Image>().color = activeColor;
                break;
            }
        }
    }

    /// <summary>
    /// This view and ShowTet2024Sticker are mutually exclusive: one shows all normal topics and
    /// hides the Tet topic, the other does the reverse. The Unity object test skips an unassigned
    /// or destroyed tet2024Topic.
    /// </summary>
    private void ShowNormalStickerCollection()
    {
        if (topicList.Count > 0)
        {
            foreach (var topic in topicList)
            {
                topic.gameObject.SetActive(true);
            }
        }

        if (tet2024Topic)
            tet2024Topic.gameObject.SetActive(false);
    }

    private void ShowTet2024Sticker()
    {
        if (topicList.Count > 0)
        {
            foreach (var topic in topicList)
            {
                topic.gameObject.SetActive(false);
            }
        }

        if (tet2024Topic)
            tet2024Topic.gameObject.SetActive(true);
    }

    public void ShowTet2024DetailPanel()
    {
        // The detail panel opens only when all Tet events are unlocked and the panel reference is
        // assigned.
        if (Tet2024EventManager.IsUnlockedAll() && tet2024DetailPanel)
        {
            tet2024DetailPanel.gameObject.SetActive(true);
        }
    }
    
    private async UniTaskVoid GetPosStickerHoliday2025()
    {
        // Requests the holiday-2025 position setting for the current profile and token. A null or
        // empty result leaves DataSetting unchanged; otherwise the JSON is deserialized into
        // DataGetUserSeting.
        var result = await APIRequest.instance.GetUserSettings(
            DataManager.Instance.jalnenixKeyProfile.profileid,
            DataManager.Instance.jalnenixKeyProfile.token,
            Tet2024EventManager.KEY_GET_POSITION_STICKER_HOLIDAY_2025,
            "1"
            );

        if (!String.IsNullOrEmpty(result))
        {
            tet2024DetailPanel.DataSetting = JsonConvert.DeserializeObject<DataGetUserSeting>(result);
        }
    }
    #endregion
}
