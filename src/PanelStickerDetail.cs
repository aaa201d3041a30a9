/*
 * Shows one sticker topic. If mIsUnlocked is set, it creates an ItemSticker for each sticker of
 * the topic whose id matches, then fetches saved positions from the user-setting service to place
 * them; otherwise it shows a lock panel with up to six shadowed previews and localized
 * unlock-level text. Each ItemSticker calls OnStickerInitDone with its sprite, which adds a
 * clickable thumbnail and registers the sprite with StickerManager. Picking a thumbnail checks the
 * weekly and daily limits kept in PlayerPrefs and then opens either the unlock popup or a limit
 * popup; OnGoToLession saves the choice and loads the home scene. OnClickBack uploads item
 * positions keyed by sticker id, destroys the panel and calls PanelSticker.OnEnter. Start reads
 * id, mIsUnlocked, mTopicName, mTotalSticker and mUnlockLvl, so these must be set before Start
 * runs.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using Lean.Localization;
using Newtonsoft.Json;
using ReferralSocial;
using TMPro;

public class PanelStickerDetail : MonoBehaviour
{
    /// <summary>
    /// Used only to fill the unlock-level texts on the lock panel.
    /// </summary>
    public int mUnlockLvl = 1;
    //use for list sticker
    public GameObject ListItemStickerParent;
    public GameObject StickerDetailPrefab;

    public int id;
    public string mTopicName;

    public GameObject mListStickerContent;
    public GameObject mstickerListView;



    /* Popup */
    public GameObject mUnlockStickerPopup;
    public GameObject mDailyLimitPopup;
    public GameObject mWeeklyLimitPopup;
    public GameObject mNewStickerPanel;
    public GameObject mNewStickerImg;
    public GameObject mTopicNameTxt;
    /// <summary>
    /// -1 means no sticker is chosen. It is set when the unlock popup opens, cleared by
    /// CloseChooseStickerPopup, and passed to SaveChooseSticker and analytics in OnGoToLession.
    /// </summary>
    int mChoosedStickerId = -1;

    /* Locked Sence */
    public bool mIsUnlocked;
    public GameObject mLockPanel;
    public GameObject mListShadowStickers;
    public GameObject mlockBg;
    public TextMeshProUGUI mLockTopicName;
    public TextMeshProUGUI mLockTopicDetail;
    public TextMeshProUGUI mLevelUnlockTxt;
    public TextMeshProUGUI mLevelUnlockDetailTxt;
    public Material mShadowMat;
    public ParticleSystem mConfestiVFX;

    public AudioClip mlockedAudio;

    public int mTotalSticker;
    public int mUnlockedSticker;

    [SerializeField] private GameObject cameraShare;
    [SerializeField] private GameObject logoShare;
    [SerializeField] private GameObject qrShare;
    void Start()
    {
        UsingFirebaseAnalytic.instance.EnterStickerDetail(id);
        // Only one of the two views is built, so a locked topic never creates ItemSticker objects
        // and never fetches positions.
        if (mIsUnlocked)
        {
            InitStickers();
            mLockPanel.SetActive(false);
        }
        else
        {
            mLockPanel.SetActive(true);
            InitLockedSence();
        }

        // show share
        cameraShare.SetActive(Referral.IS_ON_SHARE_STICKER && Define.isUserVip());

        // set default source for trakcing
        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.View_Sticker_Details;
        Referral.Tracking_Referral_Sticker_View();
    }

    public void OnClickLockedBtn()
    {
        // The locked sound plays only in the Vietnamese version; elsewhere the click does nothing.
        if (Define.isVietNamVersion())
        {
            SoundManager.instance.PlayClip(mlockedAudio);
        }
    }
    private void InitStickers()
    {
        mTopicNameTxt.GetComponent<TextMeshProUGUI>().text = mTopicName;
        mNewStickerPanel.SetActive(false);
        mNewStickerImg.SetActive(false);
        mUnlockStickerPopup.SetActive(false);
        mDailyLimitPopup.SetActive(false);
        mWeeklyLimitPopup.SetActive(false);

        // If no topic matches id, no items are created, but GetPosSticker still runs over an empty
        // parent.
        for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
        {
            if (APIRequest.instance.dataListStickerTopic[i].id == id)
            {
                if (APIRequest.instance.dataListStickerTopic[i].stickers != null)
                {
                    for (int j = 0; j < APIRequest.instance.dataListStickerTopic[i].stickers.Count; j++)
                    {
                        // CallbackApiGetPosSticker and OnClickBack later walk the children of
                        // ListItemStickerParent by index and read ItemSticker from each, so this
                        // parent should hold only these items.
                        var itemSticker = Instantiate(StickerDetailPrefab, ListItemStickerParent.transform);
                        var itemStickerScr = itemSticker.GetComponent<ItemSticker>();
                        itemStickerScr.urlImg = APIRequest.instance.dataListStickerTopic[i].stickers[j].filePath;
                        itemStickerScr.urlAudio = APIRequest.instance.dataListStickerTopic[i].stickers[j].voicePath;
                        itemStickerScr.idLesson = APIRequest.instance.dataListStickerTopic[i].stickers[j].lessonId;
                        itemStickerScr.id = APIRequest.instance.dataListStickerTopic[i].stickers[j].id;
                        itemStickerScr.topicId = APIRequest.instance.dataListStickerTopic[i].stickers[j].topicId;
                        // A "x,y" string that serves as the fallback position when no valid saved
                        // position exists.
                        itemStickerScr.postionSticker = APIRequest.instance.dataListStickerTopic[i].stickers[j].defaultPos;

                        // Every item gets this callback, and its unlocked argument is copied onto
                        // the thumbnail that OnStickerInitDone creates.
                        itemStickerScr.RegisterInitCallback(OnStickerInitDone);
                        int stickerId = APIRequest.instance.dataListStickerTopic[i].stickers[j].id;
                        if (LocalStickerProfile.Instance.IsStickerUnlocked(stickerId))
                        {
                            itemStickerScr.SetUnlockState(true);
                            // Only an unlocked sticker can be the pinned one. The item is handed
                            // to UnpinedStickerCtrl, whose target position is set later in
                            // CallbackApiGetPosSticker.
                            if (stickerId == LocalStickerProfile.Instance.mUnpinedSticker)
                            {
                                itemStickerScr.SetPinedState(true);
                                // kiem tran ne khi xuat hien hieu ung
                                mNewStickerImg.GetComponent<UnpinedStickerCtrl>().ActivePinFearture(itemSticker.GetComponent<ItemSticker>());
                            }
                        }
                        else
                        {
                            itemStickerScr.SetUnlockState(false);
                        }
                    }
                }
            }
        }
        // Positions are requested only after every item exists, so the callback can place all
        // children in one pass.
        GetPosSticker();
    }
    
    private void InitLockedSence()
    {
        // The lock background copies this panel's own Image sprite, which means the panel needs an
        // Image component.
        mlockBg.GetComponent<Image>().sprite = gameObject.GetComponent<Image>().sprite;
        for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
        {
            if (APIRequest.instance.dataListStickerTopic[i].id == id)
            {
                if (APIRequest.instance.dataListStickerTopic[i].stickers != null)
                {
                    for (int j = 0; j < APIRequest.instance.dataListStickerTopic[i].stickers.Count; j++)
                    {
                        // Only the first six stickers are previewed, and the mListShadowStickers
                        // children are filled in order. Example: a topic with 4 stickers fills
                        // children 0 to 3 and leaves the rest as they were.
                        if (j < 6)
                        {
                            var unlockSticker = mListShadowStickers.transform.GetChild(j).gameObject;
                            Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].stickers[j].filePath, unlockSticker);
                            unlockSticker.GetComponent<Image>().material = mShadowMat;
                        }
                    }
                }
            }
        }


        // Names longer than 7 characters are cut to 7 and get "..." appended; for example, a
        // 10-character name becomes its first 7 characters plus "...". Shorter names are kept
        // whole.
        string trimedKanji = mTopicName;
        if (mTopicName.Length > 7)
        {
            trimedKanji = mTopicName.Substring(0, 7);
            trimedKanji += "...";
        }

        mLockTopicName.text = trimedKanji;
        // A locked topic always shows zero unlocked stickers out of mTotalSticker.
        mLockTopicDetail.text = "0/" + mTotalSticker.ToString() + " stickers >>";

        // The translated strings are format patterns whose placeholder receives mUnlockLvl; for
        // example, level 5 fills both texts with 5.
        string progreString = LeanLocalization.GetTranslationText("sticker/stickerLvl");
        progreString = string.Format(progreString, mUnlockLvl);
        mLevelUnlockTxt.text = progreString;

        string unLockDetail = LeanLocalization.GetTranslationText("sticker/unlockStickerAt");
        unLockDetail = string.Format(unLockDetail, mUnlockLvl);
        mLevelUnlockDetailTxt.text = unLockDetail;
    }

    /// <summary>
    /// Seconds accumulated while this panel updates. It scales with Time.timeScale and is bucketed
    /// into a duration range for analytics on exit.
    /// </summary>
    private float mLifeTime = 0.0f;
    void Update()
    {
        mLifeTime += Time.deltaTime;
    }

    public GameObject mImgStickPref;
    public void OnStickerInitDone(Sprite s, int stickerId, bool unlocked)
    {
        // The thumbnail goes under mListStickerContent, and clicking it routes to
        // OnUserChooseSticker with the sticker id and sprite.
        GameObject imgStickGO = Instantiate(mImgStickPref, mListStickerContent.transform);
        StickerImgCtrl stimgCt = imgStickGO.GetComponent<StickerImgCtrl>();
        stimgCt.mId = stickerId;
        stimgCt.mTopicId = id;
        stimgCt.mIsUnlocked = unlocked;
        stimgCt.RegisterClickCB(OnUserChooseSticker);

        imgStickGO.GetComponent<Image>().sprite = s;
        StickerManager.Instance.AddSticker(s, stickerId, id);

        // -1 means there is no unpinned sticker. Only the matching sticker's callback opens the
        // new-sticker panel.
        if (LocalStickerProfile.Instance.mUnpinedSticker != -1)
        {
            if (LocalStickerProfile.Instance.mUnpinedSticker == stickerId)
            {
                mNewStickerPanel.SetActive(true);
                mNewStickerImg.SetActive(true);
                mNewStickerImg.GetComponent<Image>().sprite = StickerManager.Instance.GetStickerDefById(LocalStickerProfile.Instance.mUnpinedSticker).mSprite;
            }
        }
    }




    /// <summary>
    /// Any other type changes nothing. The sound plays only when a popup is being shown, not when
    /// it is hidden.
    /// </summary>
    public void OnSetVisibleLimitPopup(eStickerLimitPopupType type, bool isActive)
    {
        if (type == eStickerLimitPopupType.E_Daily)
        {
            mDailyLimitPopup.SetActive(isActive);
            if (isActive)
                SoundManager.instance.PlayFxSound(SoundManager.instance.STICKER_DAILY_LIMIT);

        }
        else if (type == eStickerLimitPopupType.E_Weekly)
        {
            mWeeklyLimitPopup.SetActive(isActive);
            if (isActive)
                SoundManager.instance.PlayFxSound(SoundManager.instance.STICKER_WEEKLY_LIMIT);
        }
    }

    public void HideAllLimitPopup()
    {
        mWeeklyLimitPopup.SetActive(false);
        mDailyLimitPopup.SetActive(false);
    }


    public void OnUserChooseSticker(int id, Sprite s)
    {
        DateTime today = DateTime.Now;
        // The weekly counter resets only on the first pick made on a Monday. If the app is not
        // used on a Monday, the week carries over; the weekStarted flag is cleared on other days.
        if (today.DayOfWeek == DayOfWeek.Monday && PlayerPrefs.GetInt(JalnenixDataKeyInt.weekStarted.ToString(), 0) == 0){
            PlayerPrefs.SetInt(JalnenixDataKeyInt.weekStarted.ToString(), 1);
            PlayerPrefs.SetInt(JalnenixDataKeyInt.WeeklyStickerCount.ToString(), 0);
        }
        else if (today.DayOfWeek != DayOfWeek.Monday)
            PlayerPrefs.SetInt(JalnenixDataKeyInt.weekStarted.ToString(), 0);

        // This method only reads and resets the counters; it never increments them. Example: a
        // weekly count of 8 shows the weekly popup; 7 with a daily count of 2 shows the daily
        // popup; 7 with 1 opens the unlock popup.
        int WeeklyStickerCount = PlayerPrefs.GetInt(JalnenixDataKeyInt.WeeklyStickerCount.ToString(), 0);
        if (WeeklyStickerCount < 8)
        {
            today = DateTime.Now.Date;
            int day = today.DayOfYear;
            // StickerCheckDay holds the day of the year of the last reset. The first pick on a
            // different day zeroes the daily count, and the default of -1 forces a reset on first
            // use.
            int checkDay = PlayerPrefs.GetInt(JalnenixDataKeyInt.StickerCheckDay.ToString(), -1);
            if (day != checkDay)
            {
                PlayerPrefs.SetInt(JalnenixDataKeyInt.StickerCheckDay.ToString(), day);
                PlayerPrefs.SetInt(JalnenixDataKeyInt.numOfUnlockSticker.ToString(), 0);
            }
            if (PlayerPrefs.GetInt(JalnenixDataKeyInt.numOfUnlockSticker.ToString(), 0) < 2)
            {
                mUnlockStickerPopup.SetActive(true);
                // The popup's first child must contain a child named "stickerImg" that has an
                // Image.
                var _stickerImg = mUnlockStickerPopup.transform.GetChild(0).Find("stickerImg").GetComponent<Image>();
                _stickerImg.sprite = s;
                mChoosedStickerId = id;
            }
            else
            {
                OnSetVisibleLimitPopup(eStickerLimitPopupType.E_Daily, true);
                // Confetti plays with both limit popups, but not with the unlock popup.
                mConfestiVFX.Play();
            }

        }
        else
        {
            OnSetVisibleLimitPopup(eStickerLimitPopupType.E_Weekly, true);
            mConfestiVFX.Play();
        }
    }

    //use share
    public void OnTakeScrenShot()
    {
        //set source of share
        Referral.sourceSticker = SOURCE_REFERRAL_STICKER.Screenshot_Sticker;
        Referral.Tracking_Referral_Sticker_Click();
        Referral.sourceAll = SOURCE_REFERRAL_ALL.Screenshot;
        Referral.Tracking_Referral_All_Click();
        // The share flags are set before OnShare so that the screenshot is recorded as a sticker
        // share.
        Referral.isStartingShare = true;
        Referral.sourceShare = SHARE_SOURCE.STICKER;
        // show,hide object
        PanelSticker.instance.OnShowBack(false);
        // For the capture, the QR code and logo are shown and the camera button and sticker list
        // are hidden. The delayed block restores this layout 0.5 s later.
        qrShare.SetActive(true);
        logoShare.SetActive(true);
        cameraShare.SetActive(false);
        mstickerListView.SetActive(false);


        PanelSticker.instance.OnShare();

        TaskUtil.Delay(this, () =>
        {
            PanelSticker.instance.OnShowBack(true);
            logoShare.SetActive(false);
            cameraShare.SetActive(true);
            mstickerListView.SetActive(true);
            qrShare.SetActive(false);
        }, 0.5f);
    }
    public void OnGoToLession()
    {
        //prepare for next lesson
        var lv = APIRequest.instance.GetIdNextLv();
        // The next level is written to PlayerPrefs and to DataManager so that the home scene
        // starts it.
        PlayerPrefs.SetInt(JalnenixDataKeyInt.LevelId.ToString(), lv.idLv);
        PlayerPrefs.SetInt(JalnenixDataKeyInt.level.ToString(), lv.level);

        DataManager.Instance.jalnenixKeyInt.level = lv.level;
        DataManager.Instance.jalnenixKeyInt.idLevel = lv.idLv;

        //tracking info
        float minute = mLifeTime / 60.0f;
        // Minutes come from mLifeTime. Example: 250 s is about 4.17 min and gives "3-5"; under 180
        // s gives "-3"; 300 s or more gives "+5".
        string durationRange = "-3";
        if (minute < 3)
        {
            durationRange = "-3";
        }
        else if (minute < 5)
        {
            durationRange = "3-5";
        }
        else
        {
            durationRange = "+5";
        }
        LocalStickerProfile.Instance.mIsEnterLastLession = true;
        LocalStickerProfile.Instance.SaveChooseSticker(mChoosedStickerId);

        UsingFirebaseAnalytic.instance.StickerGotoLession(mChoosedStickerId);
        PlayerPrefs.SetString(JalnenixDataKeyString.TextLevel.ToString(), lv.level.ToString());

        UsingFirebaseAnalytic.instance.ExitStickerDetail(id, durationRange, "goto_lession");
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = true;
        Define.loadScene(Define.SCENE_HOME);
    }

    public void CloseChooseStickerPopup()
    {
        // Analytics receives the chosen id before it is reset to -1.
        mUnlockStickerPopup.SetActive(false);
        UsingFirebaseAnalytic.instance.CancleChooseSticker(mChoosedStickerId);
        mChoosedStickerId = -1;
    }

    public void OnClickBack()
    {
        //save sticker animation position
        Dictionary<int, float[]> dicPos = new Dictionary<int, float[]>();
        dicPos.Clear();
        for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
        {
            float[] pos = new float[3] { ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x, ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y, 0 };
            if (!dicPos.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id))
            {
                dicPos.Add(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id, pos);
            }
        }

        // Serialized as a JSON object mapping id to [x, y, 0]; CallbackApiGetPosSticker reads
        // indexes 0 and 1 back.
        string jsonPos = JsonConvert.SerializeObject(dicPos);
        // With items present, the panel is destroyed in the upload callback; with none, it is
        // destroyed at once. In both cases PanelSticker.OnEnter runs next.
        if (dicPos.Count > 0)
        {
            StartCoroutine(APIRequest.instance.ApiUpdateUserSetting(
                Tet2024EventManager.KEY_SAVE_STICKER_CYROTO,
                id.ToString(),
                jsonPos,
                CallbackApiUpdateUserSetting));
        }
        else
        {
            Destroy(gameObject);
            FindObjectOfType<PanelSticker>().OnEnter();
        }

        //tracking info
        float minute = mLifeTime / 60.0f;
        string durationRange = "-3";
        if (minute < 3)
        {
            durationRange = "-3";
        }
        else if (minute < 5)
        {
            durationRange = "3-5";
        }
        else
        {
            durationRange = "+5";
        }
        // The exit event is sent immediately and does not wait for the upload callback.
        UsingFirebaseAnalytic.instance.ExitStickerDetail(id, durationRange, "exit");
    }

    void GetPosSticker()
    {
        // Uses the same key and topic id as the upload in OnClickBack, so saved positions
        // round-trip per topic.
        StartCoroutine(APIRequest.instance.ApiGetUserSetting(Tet2024EventManager.KEY_SAVE_STICKER_CYROTO, id.ToString(), CallbackApiGetPosSticker));
    }
   
    void CallbackApiGetPosSticker(bool callback)
    {
        // If the request fails, nothing is moved and the items keep their prefab positions.
        if (callback)
        {
            
            // A result code of "1" means saved data came back; with any other code, every item
            // falls back to its default position.
            if (APIRequest.instance.dataGetUserSeting.resultCode == "1")
            {
                for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
                {
                    if (APIRequest.instance.dataGetUserSeting.data.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()))
                    {
                        // A saved position is applied only if |x| ≤ 600 and |y| ≤ 300. For
                        // example, (650, 20) is rejected and the item takes its defaultPos
                        // instead.
                        if (Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0])
                            <= 600
                            && Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]) <= 300)
                        {
                            ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0],
                            APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]);
                        }
                        else
                        {
                            var posSticker = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                            string[] strPos;
                            if (posSticker != null)
                            {
                                // defaultPos is split on ',' and its first two parts are parsed as
                                // x and y, so "120,-40" becomes (120, -40). A null defaultPos
                                // leaves the item where it is.
                                strPos = posSticker.Split(',');
                                ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                                new Vector2(float.Parse(strPos[0]), float.Parse(strPos[1]));
                            }
                        }
                    }
                    else
                    {
                        var posSticker = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                        string[] strPos;
                        if (posSticker != null)
                        {
                            strPos = posSticker.Split(',');
                            ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                            new Vector2(float.Parse(strPos[0]), float.Parse(strPos[1]));
                        }
                    }

                    var id = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id;
                    // The pinned sticker's screen point is taken after the item has been moved, so
                    // the UnpinedStickerCtrl target matches its final place.
                    if (id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        Vector3 pos = Camera.main.WorldToScreenPoint(ListItemStickerParent.transform.GetChild(i).gameObject.transform.position);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = pos;
                    }


                    
                    
                }
            }
            else
            {
                for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
                {
                    var posSticker = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker;
                    if (posSticker != null)
                    {
                        string[] strPos = posSticker.Split(',');
                        ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(float.Parse(strPos[0]), float.Parse(strPos[1]));
                    }

                    var id = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id;
                    if (id == LocalStickerProfile.Instance.mUnpinedSticker)
                    {
                        Vector3 pos = Camera.main.WorldToScreenPoint(ListItemStickerParent.transform.GetChild(i).gameObject.transform.position);
                        mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = pos;
                    }
                }
            }
        }
    }
    public void CallbackApiUpdateUserSetting(bool callback)
    {
        // The panel is destroyed whether or not the upload succeeded, so a failed save never
        // blocks leaving.
        Destroy(gameObject);
        FindObjectOfType<PanelSticker>().OnEnter();
    }

}
