/*
 * Drives the math sticker topic screen. On start it shows the loading overlay and requests the
 * topic list, then builds one TopicStickerMath per topic with the player's unlock level. Unless
 * the sticker button flag is set, the topic holding the unpinned sticker opens automatically.
 * ShowTopicDetail fills PanelStickerDetailMath and keeps the overlay up until the topic background
 * has a sprite. The remaining methods open the VIP gate or the MHBL scene, go back home, and
 * restore landscape orientation when the detail panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelStickerMath : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. RegisterMHBLMathFromPopup reaches GoToMHBL through it.
    /// </summary>
    public static PanelStickerMath instance;

    [SerializeField]
    private GameObject Canvas2;

    [SerializeField]
    private GameObject Canvas;

    [SerializeField]
    private GameObject Loading;

    [SerializeField]
    private GameObject mStickerTopicPrefab;

    [SerializeField]
    private GameObject topicStickerParent;

    [SerializeField]
    private GameObject PanelStickerDetail;

    [SerializeField]
    private GameObject registerMHBLPrefab;

    [SerializeField]
    private GameObject freeUserGateMHBL;

    /// <summary>
    /// CallbackListStickerTopic fills this only with instances that have a TopicStickerMath.
    /// </summary>
    List<TopicStickerMath> topicList = new();
    private DataListStickerTopic currentStickerTopic;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern System.IntPtr GetActiveWindow();

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// The loading overlay stays on until InitData, or until the topic request reports a
    /// failure.
    /// </summary>
    void Start()
    {
        EnableLoading(true);
        StartCoroutine(APIRequest.instance.ApiGetStickerTopicMath(CallbackListStickerTopic));
    }

    private void OnDestroy()
    {
        topicList.Clear();
        topicList = null;
    }

    public Transform GetCanvasPopupTransform()
    {
        return Canvas2.transform;
    }

    public void EnableLoading(bool isEnable = false)
    {
        Loading.SetActive(isEnable);
    }

    /// <summary>
    /// On success the unlock level is the larger of the next math level and the user's starting
    /// level; for example, next level 3 with starting level 5 gives 5. Each topic gets its list
    /// index, its data and that level. On failure only the overlay is hidden, and no topics are
    /// built.
    /// </summary>
    private void CallbackListStickerTopic(bool callback)
    {
        if (callback)
        {
            int playerLvl = APIRequest.instance.GetNextLvMathInfomation().level;
            int minStickerTopicAvailable = APIRequest.instance.userInfo.users[0].starting_level;
            playerLvl = Mathf.Max(playerLvl, minStickerTopicAvailable);
            for (int i = 0; i < APIRequest.instance.listStickerTopicsMath.Count; i++)
            {
                var stickerTopicData = APIRequest.instance.listStickerTopicsMath[i];
                var topic = Instantiate(mStickerTopicPrefab, topicStickerParent.transform).GetComponent<TopicStickerMath>();
                if (topic != null)
                {
                    topicList.Add(topic);
                    topic.SetIndex(i);
                    topic.GetTopicData(stickerTopicData);
                    topic.SetProfileUnlockLevel(playerLvl);
                }
            }
            InitData();
        }
        else
        {
            EnableLoading(false);
        }
    }

    /// <summary>
    /// Skipped when isClickButtonSticker is set. If the unpinned sticker is in no topic, the lookup
    /// returns -1. The overlay is hidden half a second later in every case.
    /// </summary>
    private void InitData()
    {
        if (!DataManager.Instance.jalnenixKeyBool.isClickButtonSticker)
        {
            if (topicList.Count > 0)
            {
                for (int i = 0; i < topicList.Count; i++)
                {
                    int topicId = GetStickerTopicByStickerId(LocalStickerProfile.Instance.mUnpinedSticker);
                    if (topicList[i].GetTopicId() == topicId)
                    {
                        topicList[i].OnClickTopic(true);
                    }
                }
            }
        }

        TaskUtil.Delay(this, () =>
        {
            EnableLoading(false);
        }, 0.5f);
    }

    /// <summary>
    /// Detail fields are assigned before ShowDetailOfTopic because it reads id, mIsUnlocked and
    /// mTopicName to build the board.
    /// </summary>
    public void ShowTopicDetail(DataListStickerTopic currentTopic, bool isUnlock, int total, int numberUnlock)
    {
        currentStickerTopic = currentTopic;
        SoundManager.instance.PlayFxSound("roadmap_onclick");
        EnableLoading(true);
        var panelDetail = PanelStickerDetail.GetComponent<PanelStickerDetailMath>();
        if (panelDetail != null)
        {
            panelDetail.id = currentStickerTopic.id;
            panelDetail.mIsUnlocked = isUnlock;
            panelDetail.mTopicName = currentStickerTopic.name;
            panelDetail.mTotalSticker = total;
            panelDetail.mUnlockedSticker = numberUnlock;
            panelDetail.mUnlockLvl = currentStickerTopic.levelUnlock;
            panelDetail.ShowDetailOfTopic();
            StartCoroutine(DelayShowLoading(PanelStickerDetail));
        }
    }

    /// <summary>
    /// Polls every frame after starting the background load. If the Image already holds a sprite
    /// the loop ends at once, and if none ever arrives the overlay stays on.
    /// </summary>
    IEnumerator DelayShowLoading(GameObject obj)
    {
        yield return new WaitForSeconds(0.5f);
        Define.LoadImage(currentStickerTopic.background, obj);
        Image imgSticker = obj.GetComponent<Image>();
        while (imgSticker.sprite == null)
        {
            yield return null;
        }
        EnableLoading(false);
    }

    public void ShowRegisterMHBLPopup()
    {
        Instantiate(registerMHBLPrefab, Canvas2.transform);
    }

    /// <summary>
    /// A free new user outside the registration day gets the gate popup. Otherwise only a VIP
    /// without math VIP and with both remote MHBL flags set goes to the MHBL scene, and anyone else
    /// stays here.
    /// </summary>
    public void GoToMHBL()
    {
        if (RemindLessonsForFreeUser.IsFreeUserMathNew() && !APIRequest.instance.OnTheDayOfSuccessfulRegistrationMath())
        {
            ShowFreeUserGateToMHBL();
            return;
        }

        // for mhbl
        if (Define.isUserVip() && !Define.isUserVipMath() && DataManager.Instance.isRemoteMathMHBLActive() && DataManager.Instance.isShowMHBLMath())
        {
            Define.loadScene(Define.SCENE_MATH_MHBL);
            return;
        }
    }

    void ShowFreeUserGateToMHBL()
    {
        Instantiate(freeUserGateMHBL, Canvas2.transform);
    }

    /// <summary>
    /// The waiting indicator covers the half-second delay. After it, routing fields are reset to
    /// NONE or 0 before the current math level scene loads.
    /// </summary>
    public void OnClickBackToHome()
    {
        WaitingCycle.WaitingForResponse(Canvas2.transform);

        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            DataManager.Instance.jalnenixMathConfig.idLessonMath = 0;
            DataManager.Instance.jalnenixMathConfig.idPartMath = 0;
            DataManager.Instance.jalnenixMathConfig.idUnitMath = 0;
            DataManager.Instance.jalnenixMathConfig.streamToMath = MATH_JALNENIX.STREAM_TO_MATH_SCENE.NONE;
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 0.5f);
    }

    /// <summary>
    /// Returns the first topic containing the id, skipping null topics and empty sticker lists, or
    /// -1 if none does.
    /// </summary>
    private int GetStickerTopicByStickerId(int stickerId)
    {
        foreach (var item in APIRequest.instance.listStickerTopicsMath)
        {
            if (item != null && item.stickers != null && item.stickers.Count > 0)
            {
                foreach (var sticker in item.stickers)
                {
                    if (sticker.id == stickerId)
                    {
                        return item.id;
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// PanelStickerDetailMath calls this when its panel closes.
    /// </summary>
    public void OnEnter()
    {
        FullScreen.instance.ShowLandScapeLeft(true);
    }
}
